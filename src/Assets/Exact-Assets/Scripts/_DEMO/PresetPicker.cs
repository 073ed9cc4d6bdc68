/*
 * Fans a swatch click out to every preset row so all selection marks are cleared, and exposes the
 * most recently woken picker through _Instance.
 */
using UnityEngine;

public class PresetPicker : MonoBehaviour
{
    [SerializeField] ColorSwatchRow[] presetRows;

    public static PresetPicker _Instance;

    private void Awake()
    {
        _Instance = this;    
    }

    public void OnSwatchClicked()
    {
        for (int i = 0; i < presetRows.Length; i++)
        {
            presetRows[i].OnSwatchClicked();
        }
    }
}
