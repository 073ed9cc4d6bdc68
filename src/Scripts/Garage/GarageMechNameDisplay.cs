/*
 * Writes a mech's name in upper case into every assigned label and into every assigned input field
 * that already holds text; the overloads resolve a profile or a profile index down to the string
 * form.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GarageMechNameDisplay : MonoBehaviour
{
    public Text[] nameDisplay;
    public InputField[] nameInputs;

    public void SetValue(string name)
    {
        foreach (var display in nameDisplay)
        {
            if (display != null)
                display.text = name.ToUpper();
        }

        foreach (var input in nameInputs)
        {
            // Empty input fields are left empty, so only fields that already hold a name get
            // overwritten.
            if (input != null && input.text.Length > 0)
                input.text = name.ToUpper();
        }
    }

    public void SetValue(MechProfile mechProfile)
    {
        // A null profile leaves all displays unchanged.
        if (mechProfile != null)
            SetValue(mechProfile.name);
    }

    public void SetValue(int mechIndex)
    {
        // The index is looked up directly in Profile.Instance.mechProfiles, so it has to be a
        // valid position in that list.
        SetValue(Profile.Instance.mechProfiles[mechIndex]);
    }
}
