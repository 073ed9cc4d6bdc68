/*
 * Creates a weapon's on-screen display and gives access to its elements. Initialize instantiates
 * displayPrefab under the player's weapon UI root, then initialises every WeaponUIElement found
 * beneath it. GetElement and the trigger methods look up elements in that display, and they do
 * nothing when there is no display or no matching element.
 */
using UnityEngine;

public class WeaponUI : WeaponComponent
{
    public GameObject displayPrefab;

    GameObject _targetUI;
    protected RectTransform weaponUIRoot;

    public virtual GameObject targetUI { get { return _targetUI; } set { _targetUI = value; } }

    public override void Initialize (WeaponBase baseWeapon)
    {
        base.Initialize (baseWeapon);

        UIGamePlayerWeapons uiPlayerWeapons = playerRoot.GetComponentInChildren<UIGamePlayerWeapons> (true);
        weaponUIRoot = uiPlayerWeapons.weaponUIRoot;

        if (displayPrefab != null) {
            targetUI = Instantiate (displayPrefab) as GameObject;
            targetUI.transform.SetParent (weaponUIRoot, false);
            // As the first sibling, this display draws behind displays added later under the same
            // root.
            targetUI.transform.SetAsFirstSibling ();
        }

        // Without a display the element list is empty, so no element is initialised.
        WeaponUIElement[] elements = targetUI != null ? targetUI.GetComponentsInChildren<WeaponUIElement> () : new WeaponUIElement[0];
        foreach (WeaponUIElement element in elements) {
            element.Initialize (this);
        }
    }

    public T GetElement<T> ()
    {
        return targetUI != null ? targetUI.GetComponentInChildren<T> () : default(T);
    }

    public void Trigger ()
    {
        WeaponUIAnimation animation = GetElement<WeaponUIAnimation> ();
        if (animation != null)
            animation.Trigger ();
    }

    public void TriggerAlt ()
    {
        WeaponUIAnimation animation = GetElement<WeaponUIAnimation> ();
        if (animation != null)
            animation.TriggerAlt ();
    }

    public void TriggerError ()
    {
        WeaponUIAnimation animation = GetElement<WeaponUIAnimation> ();
        if (animation != null)
            animation.TriggerError ();
    }
}
