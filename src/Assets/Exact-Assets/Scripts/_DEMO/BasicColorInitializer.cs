/*
 * Builds one BasicColorButton per entry in colorPresetList under buttonRoot and keeps the first
 * one so it can be given focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BasicColorInitializer : MonoBehaviour
{
    public GameObject buttonPrefab;
    public ColorPresetList colorPresetList;
    public Transform buttonRoot;
    public EventSystem eventSystem;
    GameObject firstItem;

    void Awake()
    {
        for (int i = 0; i < colorPresetList.Count; i++)
        {
            var go = Instantiate(buttonPrefab);
            go.transform.SetParent(buttonRoot);
            // Instances are activated explicitly because the prefab may be inactive.
            go.SetActive(true);

            var preset = colorPresetList.Get(i);
            var basicColorButton = go.GetComponent<BasicColorButton>();
            basicColorButton.Initialize(preset);
            if(firstItem == null)
            {
                firstItem = go;
            }
        }
        if(eventSystem != null)
        {
            Utility.SelectButton(firstItem, eventSystem);
        }
    }

    /// <summary>
    /// Unity runs OnEnable right after Awake, so on first activation the first button is selected
    /// twice; later re-enables select it again.
    /// </summary>
    void OnEnable()
    {
        if(eventSystem != null)
        {
            Utility.SelectButton(firstItem, eventSystem);
        }
    }
}
