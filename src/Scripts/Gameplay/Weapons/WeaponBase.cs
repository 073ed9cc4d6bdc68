/*
 * Root of a weapon: it holds type tags, display data and the list of WeaponComponents. Initialize
 * stores the player root and then initializes each component with this weapon, and Refresh is
 * fanned out to each component. Components reach their siblings through Get, which searches this
 * GameObject.
 */
using UnityEngine;

public class WeaponBase : MonoBehaviour {

    public enum WeaponType {
        Melee, Ranged, Missile, Blocking, Parrying, Trick, Buff, Bash, Null, Reloading, Dodge, TrickToRanged, TrickToMelee
    }

    // Attributes
    public WeaponType mainWeaponType;
    public WeaponType secondaryWeaponType;

    [Header("Display Information")]
    public new string name;
    public Sprite icon;

    [Header("Components")]
    public WeaponComponent[] components;

    [HideInInspector]
    public GameObject playerRoot;

    #region COMPONENT METHODS

    // Helper method, gets a component much faster
    public T Get<T>() {
        // Searches only this GameObject, not its children, and yields null when the component is
        // absent.
        return gameObject.GetComponent<T>();
    }

    public void Refresh() {
        foreach (var component in components) {
            if (component != null) {
                component.Refresh();
            }
        }
    }

    public void Initialize(GameObject rootObject) {
        // Set before the loop so that each component's playerRoot property resolves during its own
        // Initialize.
        playerRoot = rootObject;

        // Null slots in the array are skipped, and components are initialized in array order.
        foreach (var component in components) {
            if (component != null) {
                component.Initialize(this);
            }
        }
    }

    #endregion

    #region INTERFACE

    public void ToggleWeaponActive(bool val) {
        // Deactivating the object also stops Update and any running coroutines on its components.
        gameObject.SetActive(val);
    }

    #endregion
}
