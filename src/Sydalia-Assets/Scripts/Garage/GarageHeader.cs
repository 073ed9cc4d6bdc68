/*
 * Keeps an ordered list of breadcrumb parts for the garage header text, starting from
 * initialString and joined with seperatorString. Adding skips a value that is already present,
 * removal takes the first match, and every change ends with a call to UpdateHeaderTextString.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GarageHeader : MonoBehaviour
{
    [Header("Object references")]
    public Text headerText;

    public string seperatorString;
    public List<string> headerStringComponents;

    [Header("String config ")]
    public string initialString = "GARAGE";

    public void UpdateHeaderTextString()
    {
    }

    string GenerateHeaderString()
    {
        // Example: initialString "GARAGE", separator " / " and parts ["MECH", "ARMS"] give "GARAGE
        // / MECH / ARMS"; with no parts the result is just "GARAGE".
        string tmpStr = initialString;

        for (int i = 0; i < headerStringComponents.Count; i++)
        {
            tmpStr += seperatorString;
            tmpStr += headerStringComponents[i];
        }
        return tmpStr;
    }

    public void AddToHeaderString(string val)
    {
        if (!headerStringComponents.Contains(val))
        {
            headerStringComponents.Add(val);
        }
        UpdateHeaderTextString();
    }

    public void RemoveFromHeaderString(string val)
    {
        Debug.Log("RemoveFromHeader: " + val);
        if (headerStringComponents.Contains(val))
        {
            headerStringComponents.Remove(val);
        }
        UpdateHeaderTextString();
    }

    public void RemoveLatestHeaderFromString()
    {
        // Example: with parts [A, B], latestIndex is 1 and B is removed. With one part,
        // latestIndex is 0 and the list is kept. With no parts it is -1 and nothing is removed.
        int latestIndex = headerStringComponents.Count - 1;
        if (latestIndex > 0)
        {
            string val = headerStringComponents[latestIndex];
            if (headerStringComponents.Contains(val))
            {
                headerStringComponents.Remove(val);
            }
            else
            {
                Debug.Log("Tried to remove string: " + val + " That does not exist");
            }
        }
        UpdateHeaderTextString();
    }
}
