/*
 * Builds the option arrays from the resolution list at Awake: every entry's actual value is its
 * index in SortedResolutions, and its display text is that resolution's generated string.
 */
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OptionsTriggerResolution : OptionsTrigger 
{
    void Awake ()
    {
        Resolution[] resolutions = ResolutionController.Instance.SortedResolutions;
        actualValues = new int[resolutions.Length];
        displayValues = new string[resolutions.Length];
        for(int res = 0; res < resolutions.Length; res++)
        {
            actualValues[res] = res;
            displayValues[res] = ResolutionController.Instance.GenerateFullResolutionString(resolutions[res]);
        }
    }
}
