/*
 * Lets the player cycle through a fixed list of labels and start a test run with the chosen index.
 * While this panel is selected, submit and left/right input are routed to its buttons and the
 * scene's customize input is switched off; deselecting reverses that.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GarageMechTestPanel : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public SceneGarage sceneGarage;
    public Text textDisplay;
    public Button buttonSelect;
    public Button buttonPrev;
    public Button buttonNext;
    public int startingIndex;
    public string[] buttonTexts;

    public PlayerInputUI playerInput;

    private int index;
    private void OnDisable()
    {
        Unsubscribe();
    }

    private void Start()
    {
        // The starting index is wrapped like the cycling: a negative value becomes the last entry,
        // and a value past the end becomes 0, so with 3 labels a start of 5 becomes 0.
        index = startingIndex;
        if (index < 0)
        {
            index = buttonTexts.Length - 1;
        }

        if (index >= buttonTexts.Length)
        {
            index = 0;
        }

        UpdateDisplay();
    }

    public void Prev()
    {
        index--;
        if (index < 0)
        {
            index = buttonTexts.Length - 1;
        }

        UpdateDisplay();
    }

    public void Next()
    {
        index++;
        if (index >= buttonTexts.Length)
        {
            index = 0;
        }

        UpdateDisplay();
    }

    /// <summary>
    /// Input is released before TestMech runs, so this panel's handlers do not react afterwards.
    /// </summary>
    public void Select()
    {
        Unsubscribe();
        sceneGarage.TestMech(index);
    }

    private void UpdateDisplay()
    {
        textDisplay.text = buttonTexts[index];
    }

    private void Subscribe()
    {
        // Removing the handlers first means repeated OnSelect calls never attach the same handler
        // twice.
        Unsubscribe();

        playerInput.onSubmit += buttonSelect.onClick.Invoke;

        playerInput.onMoveLeft += buttonPrev.onClick.Invoke;
        playerInput.onMoveRight += buttonNext.onClick.Invoke;
    }

    private void Unsubscribe()
    {
        playerInput.onSubmit -= buttonSelect.onClick.Invoke;

        playerInput.onMoveLeft -= buttonPrev.onClick.Invoke;
        playerInput.onMoveRight -= buttonNext.onClick.Invoke;
    }
    public void OnSelect(BaseEventData eventData)
    {
        Subscribe();
        SceneGarage.Instance.UnsubscribeCustomize();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        Unsubscribe();
        SceneGarage.Instance.SubscribeCustomize();
    }
}
