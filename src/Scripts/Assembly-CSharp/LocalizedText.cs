/*
 * Keeps a UI Text showing the localized form of keyword. It can format that with one argument and
 * follow it with raw appended text. Awake takes the Text's initial content as the key when none is
 * set. Every change, and every enable, redraws through Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
    public string keyword;
    public bool ignoreLocalization;
    public Text textComponent;

    private string formatArgument;
    private string unlocalizedString = string.Empty;

    public string text
    {
        get { return Target.text; }
        set
        {
            // Setting text replaces the key and clears the format argument and appended text, so
            // neither carries over.
            keyword = value;
            formatArgument = null;
            unlocalizedString = string.Empty;
            Refresh();
        }
    }

    private Text Target
    {
        get
        {
            if (textComponent == null)
                textComponent = GetComponent<Text>();
            return textComponent;
        }
    }

    void Awake()
    {
        if (string.IsNullOrEmpty(keyword))
            keyword = Target.text;
    }

    void OnEnable()
    {
        Refresh();
    }

    public void Format(string keyword, string argument)
    {
        this.keyword = keyword;
        formatArgument = argument;
        unlocalizedString = string.Empty;
        Refresh();
    }

    public void AddUnlocalizedString(string value)
    {
        unlocalizedString += value;
        Refresh();
    }

    public void Refresh()
    {
        string value = ignoreLocalization ? keyword : L.LString(keyword).value;
        if (formatArgument != null)
            value = string.Format(value, formatArgument);
        Target.text = value + unlocalizedString;
    }
}
