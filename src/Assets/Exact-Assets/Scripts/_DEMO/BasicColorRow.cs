/*
 * Refreshes the row's preset buttons, skipping any that are switched off themselves (activeSelf
 * ignores parent state).
 */
using UnityEngine;

public class BasicColorRow : MonoBehaviour
{
    [Header("Inspector Objects")]
    [SerializeField] BasicColorButton[] basicColorButtons;

    public void Initialize()
    {
        for (int i = 0; i < basicColorButtons.Length; i++)
        {
            if (basicColorButtons[i].gameObject.activeSelf)
            {
                basicColorButtons[i].Initialize();
            }
        }
    }
}
