/*
 * Pages a card through groups of UI objects, showing one group at a time under a header that reads
 * the base text plus the current page and the total. Callers add groups with AddCardSet, step with
 * NextCardSet, PreviousCardSet or ShowCardSet, and tear everything down with ClearObjects.
 * cardSetIndex is the shared cursor: every show step hides all groups, then activates only the
 * group at that index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GarageStatCard : MonoBehaviour {
    /// <summary>
    /// Serializable so card sets appear in the Inspector; it only holds references to objects
    /// created elsewhere.
    /// </summary>
    [System.Serializable]
    public class CardSet
    {
        public List<GameObject> cardSetContents;

        public CardSet()
        {
            cardSetContents = new List<GameObject>();
        }
    }

    /// <summary>
    /// Pages in display order; cardSetIndex points into this list.
    /// </summary>
    public List<CardSet> cardSets;
    public int cardSetIndex;

    public PartHeader header;

    public Transform parentTransform;
    public string baseHeaderText;

	public virtual void Initialize()
    {

    }

    /// <summary>
    /// Destroys every object of every set as well as dropping the sets, so objects handed to
    /// AddCardSet belong to the card and can't be reused after this. Unity's Destroy takes effect
    /// at the end of the frame.
    /// </summary>
    public void ClearObjects()
    {
        for (int i = 0; i < cardSets.Count; i++)
        {
            for (int j = 0; j < cardSets[i].cardSetContents.Count; j++)
            {
                Destroy(cardSets[i].cardSetContents[j].gameObject);
            }
        }
        cardSets.Clear();
    }

    public void AddCardSet(List<GameObject> cardSetContents)
    {
        // An empty list adds no page, so the page count and header stay as they were.
        if (cardSetContents.Count == 0) return;

        CardSet newCardSet = new CardSet();
        // Copies the items so later changes to the caller's list don't touch the stored set.
        foreach (GameObject cardSetItem in cardSetContents)
        {
            newCardSet.cardSetContents.Add(cardSetItem);
        }

        cardSets.Add(newCardSet);

        // Clamping before showing keeps the index valid after sets are cleared and refilled: after
        // ClearObjects, an index of 2 with one new set falls back to 0.
        ClampCardSetIndex();
        ShowCardSet();
    }

    /// <summary>
    /// Replaces the references held by the set at index and changes no object's visibility. The log
    /// reports the requested index and the set count.
    /// </summary>
    public void ModifyCardSet(List<GameObject> cardSetContents, int index)
    {
        Debug.Log("Trying to modify CardSet " + index + " Out of " + cardSets.Count);
        cardSets[index].cardSetContents.Clear();

        foreach (GameObject cardSetItem in cardSetContents)
        {
            cardSets[index].cardSetContents.Add(cardSetItem);
        }
    }

    protected void ClampCardSetIndex()
    {
        if (cardSetIndex >= cardSets.Count)
        {
            cardSetIndex = 0;
        }
    }

    /// <summary>
    /// Wraps forward: with three sets, index 2 becomes 0.
    /// </summary>
    public void NextCardSet()
    {
        cardSetIndex++;
        if (cardSetIndex >= cardSets.Count)
        {
            cardSetIndex = 0;
        }
        ShowCardSet();
        UpdateHeaderText();
    }

    /// <summary>
    /// Wraps backward: with three sets, index 0 becomes 2. With no sets the index becomes -1, and
    /// ShowCardSet only updates the header, which then reads (0/0).
    /// </summary>
    public void PreviousCardSet()
    {
        cardSetIndex--;
        if (cardSetIndex < 0)
        {
            cardSetIndex = cardSets.Count - 1;
        }
        ShowCardSet();
        UpdateHeaderText();
    }

    /// <summary>
    /// Takes the index as given, without wrapping or clamping.
    /// </summary>
    public void ShowCardSet(int index)
    {
        cardSetIndex = index;
        ShowCardSet();
    }

    /// <summary>
    /// The header is refreshed before the early return, so an empty card still shows a count of
    /// zero.
    /// </summary>
    protected void ShowCardSet()
    {
        UpdateHeaderText();
        HideAllCardSets();

        if (cardSets.Count < 1) return;

        for (int i = 0; i < cardSets[cardSetIndex].cardSetContents.Count; i++)
        {
            cardSets[cardSetIndex].cardSetContents[i].gameObject.SetActive(true);
        }
    }

    protected void HideAllCardSets()
    {
        for(int i = 0; i < cardSets.Count; i++)
        {
            for(int j = 0; j < cardSets[i].cardSetContents.Count; j++)
            {
                cardSets[i].cardSetContents[j].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Page numbers are one-based: base text STATS with index 1 of three sets reads STATS (2/3).
    /// </summary>
    protected void UpdateHeaderText()
    {
        string fullHeaderText = baseHeaderText;
        fullHeaderText += " (";
        fullHeaderText += (cardSetIndex + 1).ToString();
        fullHeaderText += "/";
        fullHeaderText += cardSets.Count.ToString();
        fullHeaderText += ")";
        header.Initialize(fullHeaderText);
    }
}
