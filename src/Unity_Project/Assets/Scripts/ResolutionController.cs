using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Singleton kept across scene loads. A second instance destroys its own GameObject.
/// </summary>
public class ResolutionController : MonoBehaviour
{
    public enum DisplayModes
    {
        Windowed,
        Fullscreen,
        Borderless
    }

    public static ResolutionController Instance;

    public Resolution[] SortedResolutions { get; private set; }
    public bool IsChangingDisplay { get; private set; }

    private int pendingWidth;
    private int pendingHeight;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        // Sorted once by width, then height, then refresh rate. Saved resolution indices refer to
        // this order.
        SortResolutions();
    }

    public void Initialize()
    {
        int resolutionIndex = GraphicsSettingsIndex.ResolutionIndex;
        // A negative saved index keeps the current resolution.
        if (resolutionIndex >= 0)
        {
            TryChangeResolution(resolutionIndex);
        }

        // Runs after the resolution change in the same frame, so the pending size is reused
        // instead of the possibly stale Screen size.
        TryChangeDisplayMode((DisplayModes)GraphicsSettingsIndex.FullscreenIndex);
    }

    public string GenerateFullResolutionString(Resolution resolution)
    {
        return resolution.width + " x " + resolution.height + " @ " + resolution.refreshRate + "Hz";
    }

    public void TryChangeResolution(int index)
    {
        // Out-of-range indices are ignored without any change.
        if (index < 0 || index >= SortedResolutions.Length)
        {
            return;
        }

        Resolution resolution = SortedResolutions[index];
        pendingWidth = resolution.width;
        pendingHeight = resolution.height;
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreenMode);
        StartCoroutine(WaitForDisplayChange());
    }

    public void TryChangeDisplayMode(DisplayModes mode)
    {
        FullScreenMode fullScreenMode = FullScreenMode.Windowed;
        if (mode == DisplayModes.Fullscreen)
        {
            fullScreenMode = FullScreenMode.ExclusiveFullScreen;
        }
        else if (mode == DisplayModes.Borderless)
        {
            fullScreenMode = FullScreenMode.FullScreenWindow;
        }

        // A pending size of zero means no resolution change is waiting this frame.
        int width = pendingWidth > 0 ? pendingWidth : Screen.width;
        int height = pendingHeight > 0 ? pendingHeight : Screen.height;
        Screen.SetResolution(width, height, fullScreenMode);
        StartCoroutine(WaitForDisplayChange());
    }

    private void SortResolutions()
    {
        SortedResolutions = Screen.resolutions
            .OrderBy(r => r.width)
            .ThenBy(r => r.height)
            .ThenBy(r => r.refreshRate)
            .ToArray();
    }

    /// <summary>
    /// The pending size is cleared at end of frame. IsChangingDisplay stays true until then.
    /// </summary>
    private IEnumerator WaitForDisplayChange()
    {
        IsChangingDisplay = true;
        yield return new WaitForEndOfFrame();
        pendingWidth = 0;
        pendingHeight = 0;
        IsChangingDisplay = false;
    }
}
