/*
 * Switches between demo menu panels, loads scenes by name and wipes saved preferences.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Handles the other types of button presses that we need in the demo
public class DemoMenu : MonoBehaviour
{
    public GameObject[] menuObjects;
    public Button[] menuButtons;

    /// <summary>
    /// menuObjects and menuButtons are matched by index. The opened panel's button is made
    /// non-interactable and the others are re-enabled; an obj not in the list hides every panel.
    /// </summary>
    public void Open(GameObject obj)
    {
        for (int i = 0; i < menuObjects.Length; i++)
        {
            if (menuObjects[i] != obj)
            {
                menuObjects[i].SetActive(false);
                menuButtons[i].interactable = true;
            }
            else
            {
                menuObjects[i].SetActive(true);
                menuButtons[i].interactable = false;
            }
        }
    }

    public void ShowScene(string sceneName)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
    }

    public void ResetPrefs()
    {
        // Deletes every PlayerPrefs key, including the saved lobby address and port, before
        // loading the title scene.
        PlayerPrefs.DeleteAll();
        UnityEngine.SceneManagement.SceneManager.LoadScene("SceneDemoTitle");
    }
}
