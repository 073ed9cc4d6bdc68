/*
 * Lays out a horizontal row of UI elements built from a list of MixedMedia entries, each of which
 * is either a sprite or a text string. A caller hands over the list with PopulateMixedMedia and
 * then calls DisplayObject. DisplayObject instantiates one prefab per entry plus a spacer after
 * each under targetParent, positions them in a row and forces a layout pass. Clear destroys
 * everything spawned and empties the list before the next use. spawnedObjects is the shared record
 * that positioning and clearing both walk.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MixedMediaDisplay : MonoBehaviour
{
    [SerializeField] private GameObject imagePrefab;
    [SerializeField] private GameObject flexibleTextPrefab;
    [SerializeField] private GameObject spacerObject;
    [SerializeField] private Transform targetParent;

    private float spacing;
    private float minimumSize = 50;
    [SerializeField] private float offsetFromSide = 125;
    public List<GameObject> spawnedObjects;
    public List<MixedMedia> mixedMediaList;

    /// <summary>
    /// mixedMediaList holds the same list reference passed to PopulateMixedMedia, so clearing it
    /// also empties the caller's list. Destroy takes effect at the end of the frame, so the objects
    /// linger briefly after spawnedObjects is emptied.
    /// </summary>
    public void Clear()
    {
        mixedMediaList.Clear();
        for(int i = 0; i < spawnedObjects.Count; i++)
        {
            Destroy(spawnedObjects[i]);
        }

        spawnedObjects.Clear();
    }

    public void DisplayObject()
    {
        //Go through all the mixed media list, spawn accordingly
        for (int i = 0; i < mixedMediaList.Count; i++)
        {
            if(mixedMediaList[i].mediaType == MixedMedia.MediaType.Image)
            {
                CreateImageDisplay(mixedMediaList[i].sprite);
            }
            else if(mixedMediaList[i].mediaType == MixedMedia.MediaType.Text)
            {
                CreateTextDisplay(mixedMediaList[i].text);
            }
            // A spacer follows every entry, including the last one and any entry whose type is
            // neither Image nor Text. So n entries of those two types give 2n spawned objects, all
            // of which are positioned.
            CreateSpacerObject();
        }

        OrganizeSpawnedObjects();

        

        HorizontalLayoutGroup hlg = this.gameObject.GetComponent<HorizontalLayoutGroup>();
        // Forces the canvas and this object's HorizontalLayoutGroup to recompute and apply layout
        // now instead of at the next canvas update.
        Canvas.ForceUpdateCanvases();
        hlg.CalculateLayoutInputHorizontal();
        hlg.CalculateLayoutInputVertical();
        hlg.SetLayoutHorizontal();
        hlg.SetLayoutVertical();

    }

    private void CreateSpacerObject()
    {
        GameObject spawnedSpacer = Instantiate(spacerObject, targetParent);
        spawnedSpacer.SetActive(true);
        spawnedObjects.Add(spawnedSpacer);
    }

    private void CreateImageDisplay(Sprite sprite)
    {
        GameObject spawnedImage = Instantiate(imagePrefab, targetParent);
        spawnedImage.GetComponent<Image>().sprite = sprite;
        spawnedImage.SetActive(true);
        spawnedObjects.Add(spawnedImage);

        
    }

    private void CreateTextDisplay(string text)
    {
        GameObject spawnedText = Instantiate(flexibleTextPrefab, targetParent);
        spawnedText.GetComponent<Text>().text = text;
        spawnedText.SetActive(true);
        spawnedObjects.Add(spawnedText);

        
    }

    /// <summary>
    /// Starts at the negative of the row's full width and steps right by each element's width plus
    /// spacing, so the row ends exactly at x = 0. A width is the text's preferredWidth or
    /// sizeDelta.x, raised to minimumSize (50) when smaller. Example with spacing 0: a text 30
    /// wide, a spacer 20 wide, an image 80 wide and a spacer give widths 50, 50, 80 and 50,
    /// totalling 230. Their positions are -230, -180, -130 and -50.
    /// </summary>
    private void OrganizeSpawnedObjects()
    {
        float totalSizes = GetTotalSizes();

        for (int i = 0; i < spawnedObjects.Count; i++)
        {
            RectTransform rectT = spawnedObjects[i].GetComponent<RectTransform>();
            float currentSize = 0;
            float currentSpacing = spacing;
            if (rectT.GetComponent<Text>() != null)
            {
                if (rectT.GetComponent<Text>().preferredWidth < minimumSize)
                {
                    currentSize = minimumSize;
                }
                else
                {
                    currentSize = rectT.GetComponent<Text>().preferredWidth;
                }

            }
            else if (rectT.GetComponent<Image>() != null)
            {
                if (rectT.sizeDelta.x < minimumSize)
                {
                    currentSize = minimumSize;
                }
                else
                {
                    currentSize = rectT.sizeDelta.x;
                }
            }
            else
            {
                if (rectT.sizeDelta.x < minimumSize)
                {
                    currentSize = minimumSize;
                }
                else
                {
                    currentSize = rectT.sizeDelta.x;
                }
            }

            rectT.anchoredPosition = new Vector2(totalSizes, rectT.anchoredPosition.y);
            rectT.gameObject.name = i.ToString();

            totalSizes += currentSize + currentSpacing;

            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }
    }

    public void PopulateMixedMedia(List<MixedMedia> mixedMediaList)
    {
        this.mixedMediaList = mixedMediaList;
    }

    /// <summary>
    /// Must apply the same width rules as OrganizeSpawnedObjects, since that method starts from
    /// this value. Changing one without the other shifts where the row ends. Returns zero when
    /// nothing is spawned.
    /// </summary>
    private float GetTotalSizes()
    {
        float returnSize = 0f;

        for (int i = 0; i < spawnedObjects.Count; i++)
        {
            RectTransform rectT = spawnedObjects[i].GetComponent<RectTransform>();
         
            if (rectT.GetComponent<Text>() != null)
            {
                if (rectT.GetComponent<Text>().preferredWidth < minimumSize)
                {
                    returnSize -= minimumSize;
                }
                else
                {
                    returnSize -= rectT.GetComponent<Text>().preferredWidth;
                }

            }
            else if (rectT.GetComponent<Image>() != null)
            {
                if (rectT.sizeDelta.x < minimumSize)
                {
                    returnSize -= minimumSize;
                }
                else
                {
                    returnSize -= rectT.sizeDelta.x;
                }
            }
            else
            {
                if (rectT.sizeDelta.x < minimumSize)
                {
                    returnSize -= minimumSize;
                }
                else
                {
                    returnSize -= rectT.sizeDelta.x;
                }
            }

           
            returnSize -= spacing;
        }

        return returnSize;

        
    }
}
