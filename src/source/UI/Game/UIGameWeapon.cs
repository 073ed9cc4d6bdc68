/*
 * Displays one weapon's icon and ammo state. Initialize links a WeaponBase and subscribes to its
 * reload tick and finish events, plus its transform event for transformable weapons. It then sets
 * up the icon and ammo text. Reload ticks fill the ammo bar in the reload color and refresh the
 * remaining count, and a finished reload restores the fill color and shows the new count. A
 * transform re-runs icon and ammo setup so the display follows the active mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameWeapon : MonoBehaviour
{
    [Header("Weapon Display")]
    public Image weaponImage;

    [Header("Ammo Display")]
    public GameObject ammoBar;
    public Image ammoBarFill;
    public GameObject ammoTextRoot;
    public Text ammoTextCurrent;

    [Header("Colors")]
    public Color ammoBarFillColor;
    public Color ammoBarFillReloadColor;
    public Color ammoTextEmptyColor;

    [HideInInspector]
    public string shortcutKey;

	WeaponBase weapon            = null;
    WeaponLogic weaponLogic         = null;
    WeaponAmmunition weaponAmmo     = null;
    WeaponLogicTransformable weaponTransformable;

    /// <summary>
    /// Stays false until Initialize finishes; both reload handlers ignore calls made before that.
    /// </summary>
    bool initialized = false;

    public void Initialize(WeaponBase linkedWeapon)
    {
        weapon = linkedWeapon;

        if (weapon != null)
        {
            weaponLogic = weapon.Get<WeaponLogic>();
            if (weaponLogic != null)
            {
                weapon.Get<WeaponLogic>().onCooldownTick += OnReloadUpdate;
                weapon.Get<WeaponLogic>().onCooldownFinish += OnReloadFinish;
            }

            weaponTransformable = weapon.Get<WeaponLogicTransformable>();
            if (weaponTransformable != null)
            {
                weaponTransformable.onTransform += OnWeaponTransform;
            }

            weaponAmmo = weapon.Get<WeaponAmmunition>();
            if (weaponAmmo != null)
            {
                // Set ammo amount immediately
                this.OnReloadFinish(weaponAmmo.Remaining);
            }
        }

        InitializeIcon();
        InitializeAmmo();

        initialized = true;
    }

    /// <summary>
    /// Transformable weapons show the active mode's icon instead of the base weapon's. With no
    /// weapon, the icon, ammo bar and ammo text root are hidden.
    /// </summary>
    void InitializeIcon()
    {
        if (weapon != null)
        {
            if (weaponTransformable != null)
            {
                this.InitializeIcon(weaponTransformable.activeMode);
            }
            else
            {
                this.InitializeIcon(this.weapon);
            }
        }
        else
        {
            this.weaponImage.gameObject.SetActive(false);

            this.ammoBar.SetActive(false);
            this.ammoTextRoot.SetActive(false);
        }
    }

    void InitializeIcon(WeaponBase baseWeapon)
    {
        if (baseWeapon != null && baseWeapon.icon != null)
        {
            weaponImage.sprite = baseWeapon.icon;
            // Sizes the image to the sprite's rect in pixels, so each icon shows at its native
            // size.
            weaponImage.rectTransform.sizeDelta = baseWeapon.icon.rect.size;
            weaponImage.gameObject.SetActive(true);
        }
        else
        {
            weaponImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Needs both an ammo text and a weapon. Infinite ammo hides the count and bar, finite ammo
    /// shows ammoMax, and a weapon without WeaponAmmunition hides the bar and text root. After a
    /// transform it still uses the weaponAmmo captured in Initialize.
    /// </summary>
    void InitializeAmmo()
    {
        // Skip if we do not have an ammo plate to show
        if (this.ammoTextCurrent == null || this.weapon == null)
            return;

        if (this.ammoBarFill != null)
        {
            this.ammoBarFill.color = this.ammoBarFillColor;
        }

        if (this.weaponAmmo != null)
        {
            if (this.weaponAmmo.IsInfinite)
            {
                this.ammoTextCurrent.gameObject.SetActive(false);
                
                this.ammoBar.SetActive(false);
            }
            else
            {
                this.ammoTextCurrent.text = this.weaponAmmo.ammoMax.ToString();
            }
        }
        else
        {
            this.ammoBar.SetActive(false);
            this.ammoTextRoot.SetActive(false);
        }
    }

    void OnWeaponTransform()
    {
        this.InitializeIcon();
        this.InitializeAmmo();
    }

    /// <summary>
    /// progress goes straight into fillAmount, which Unity clamps to 0–1. The count switches to the
    /// empty color once ammoLeft reaches 0.
    /// </summary>
    void OnReloadUpdate(float progress)
    {
        // Ignore during init startup
        if (initialized == false)
            return;

        // Change ammo bar fill
        if (this.ammoBarFill != null)
        {
            this.ammoBarFill.color = this.ammoBarFillReloadColor;
            this.ammoBarFill.fillAmount = progress;
        }

        // Change ammo text
        if (this.weaponAmmo != null)
        {
            this.ammoTextCurrent.text = this.weaponAmmo.ammoLeft.ToString();
            this.ammoTextCurrent.color = weaponAmmo.ammoLeft > 0 ? Color.white : this.ammoTextEmptyColor;
        }
    }

    /// <summary>
    /// A positive count shows the number and resets the fill color; zero or less shows "0".
    /// </summary>
    void OnReloadFinish(int ammo)
    {
        // Ignore during init startup
        if (initialized == false)
            return;

        if (ammo > 0)
        {
            // Update ammo text
            this.ammoTextCurrent.text = ammo.ToString();

            // Update ammo bar fill
            if (this.ammoBarFill != null)
            {
                this.ammoBarFill.color = ammoBarFillColor;
            }
        }
        else
        {
            // Update ammo text
            this.ammoTextCurrent.text = "0";

            // Update ammo bar fill
            if (this.ammoBarFill != null)
            {
                this.ammoTextCurrent.color = this.ammoTextEmptyColor;
            }
        }
    }
}
