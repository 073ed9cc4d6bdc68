/*
 * Runs the options screen. On Awake it gives the current EventSystem to the focus helpers and the
 * shared input component to every option widget. While enabled, it turns cancel into a click on
 * the back button and page up or down into cycling through tabs. Tab cycling wraps at both ends,
 * clicks the chosen tab's button and leaves only that tab interactable. OpenOptions and
 * CloseOptions swap this object with the objects listed in tempDisable.
 */
using UnityEngine;
using Rewired;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OptionsManager : MonoBehaviour
{
    public PlayerInputUI playerInputUI;
    
    [SerializeField]
    private GameObject[] panels;
    [SerializeField]
    private NavigationTab[] navTabs;
    [SerializeField]
    private Button backButton;
    
    [Header("Misc")]
    [SerializeField]
    private GameObject[] tempDisable;
    
    [Header("Data")]
    [SerializeField]
    private GameplaySettings gmply;

    [SerializeField]
    private FocusOnEnable[] focusChildren;
    [SerializeField]
    private OptionsTrigger[] optionTriggers;
    
    /// <summary>
    /// Index of the current tab. It starts at 0 and is kept across openings.
    /// </summary>
    private int navIndex;

    private bool isNavMode;

    public void Initialize()
    {
        for (int i = 0; i < focusChildren.Length; i++)
        {
            focusChildren[i].eventSystem = EventSystem.current;
        }

        for (int i = 0; i < optionTriggers.Length; i++)
        {
            optionTriggers[i].playerInputUI = playerInputUI;
        }
    }

    void Awake ()
    {
        Initialize();
    }
    
    /// <summary>
    /// Subscriptions follow enable and disable, so input reaches this screen only while it is
    /// active and handlers are not added twice across reopenings.
    /// </summary>
    private void OnEnable()
    {
        Subscribe();
    }
    
    private void OnDisable()
    {
        Unsubscribe();
    }
    
    void Subscribe()
    {
        playerInputUI.onCancel += onBack;
        playerInputUI.onPageUp += OnPrevious;
        playerInputUI.onPageDown += OnNext;
    }

    void Unsubscribe()
    {
        playerInputUI.onCancel -= onBack;
        playerInputUI.onPageUp -= OnPrevious;
        playerInputUI.onPageDown -= OnNext;
    }

    void onBack()
    {
        backButton.onClick.Invoke();
    }
    
    void OnNext()
    {
        // Wraps forward: with 3 tabs, index 2 becomes 3 and resets to 0.
        navIndex++;
        if (navIndex >= navTabs.Length)
            navIndex = 0;

        SelectNavTab();
    }
    
    void OnPrevious()
    {
        // Wraps backward: index 0 becomes -1 and then the last tab.
        navIndex--;
        if (navIndex < 0)
            navIndex = navTabs.Length - 1;

        SelectNavTab();
    }

    void SelectNavTab()
    {
        // Invoking onClick runs the tab's own click handlers, as if the player had clicked it.
        navTabs[navIndex].GetComponent<Button>().onClick.Invoke();

        ToggleNavtabInteraction();
    }

    /// <summary>
    /// Only the current tab stays interactable and shows its pointer, and all others are disabled.
    /// </summary>
    void ToggleNavtabInteraction()
    {
        bool canInteract = false;
        for (int i = 0; i < navTabs.Length; i++)
        {
            if (i == navIndex)
                canInteract = true;
            else
                canInteract = false;
            
            navTabs[i].GetComponent<Button>().interactable = canInteract;
            navTabs[i].TogglePointer(canInteract);
        }
    }
    
    /// <summary>
    /// All listed panels are hidden first and the given one is then shown, so exactly one listed
    /// panel is visible when the argument is one of them.
    /// </summary>
    public void EnablePanel(GameObject panel)
    {
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].SetActive(false);
        }

        panel.SetActive(true);
    }

    public void CloseOptions()
    {
        for (int i = 0; i < tempDisable.Length; i++)
            tempDisable[i].SetActive(true);
        
        // Deactivating this object triggers OnDisable, which unsubscribes the input handlers.
        gameObject.SetActive(false);
    }

    public void OpenOptions()
    {
        for (int i = 0; i < tempDisable.Length; i++)
            tempDisable[i].SetActive(false);
        
        gameObject.SetActive(true);
    }
}
