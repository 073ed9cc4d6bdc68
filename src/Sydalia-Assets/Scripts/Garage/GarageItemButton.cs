/*
 * Drives one entry in the garage equipment list. Initialize binds an Equippable, fills in the name
 * and icons and wires the click handler; weapon and body entries are shown and any other type is
 * hidden. A click asks GarageMechEquipEvaluator to equip the item in the slot named by the equip
 * menu's type, then refreshes the menu, the overall stats cache and the mech preview. Hovering
 * over or selecting the entry previews its stats, and moving the pointer away clears them.
 * MarkEquipped redraws the equipped icon and background opacity and runs again on every enable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GarageItemButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler
{
    [Header("Garage")]
    public GarageMechPreview mechPreview;
    public GarageMechEquipEvaluator equipEvaluator;
    public GarageMechEquipMenu equipMenu;

    [Header("User Interface")]
    public Image bg;
    public Image itemIcon;
    public Image itemIconBrand;
    public Text itemName;
    public GameObject equipIcon;
    public ScrollRectSelectableContent scrollRectContent;

    Button button;

    Equippable equippable;

    private void OnEnable()
    {
        MarkEquipped();
    }

    public void Initialize(Equippable equippable)
    {
        this.equippable = equippable;

        transform.localScale = Vector3.one;

        button = GetComponent<Button>();
        // Clearing listeners first keeps a reused entry from calling OnClick more than once per
        // click. Interactable is reset here because MarkEquipped can turn it off for an internal
        // slot.
        button.onClick.RemoveAllListeners();
        button.interactable = true;

        if (equippable is EquippableWeapon)
        {
            InitializeWeapon();
        }
        else if (equippable is EquippableBody)
        {
            InitializeBodyPart();
        }
        else
        {
            gameObject.SetActive(false);
        }
        MarkEquipped();
    }

    void InitializeWeapon()
    {
        gameObject.SetActive(true);
        itemName.gameObject.SetActive(true);
        itemName.text = equippable.displayName.ToUpper();
        if (equippable.displyIconBig != null)
        {
            ApplyIcon(equippable.displyIconBig);
        }
        button.onClick.AddListener(OnClick);
    }

    void InitializeBodyPart()
    {
        gameObject.SetActive(true);
        itemName.gameObject.SetActive(true);
        itemName.text = equippable.displayName.ToUpper();
        if (equippable.displyIconBig != null)
        {
            ApplyIcon(equippable.displyIconBig);
        }
        if (equippable.displyIconSmall != null)
        {
            ApplySubIcon(equippable.displyIconSmall);
        }
        button.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Scales the sprite so its longer side fills the matching side of the icon rect while keeping
    /// its aspect ratio. Example: a 200x100 sprite in a 150x150 rect gives a multiplier of 150/200
    /// = 0.75 and a size of 150x75. A square sprite keeps the multiplier at 1, so it is shown at
    /// its own pixel size.
    /// </summary>
    void ApplyIcon(Sprite iconSprite)
    {
        float sizeMultiplier = 1f;

        if (iconSprite.rect.size.y > iconSprite.rect.size.x)
        {
            sizeMultiplier = itemIcon.rectTransform.sizeDelta.y / iconSprite.rect.size.y;
        }
        else if (iconSprite.rect.size.x > iconSprite.rect.size.y)
        {
            sizeMultiplier = itemIcon.rectTransform.sizeDelta.x / iconSprite.rect.size.x;
        }

        Vector2 newSize = Vector2.zero;
        newSize.x = iconSprite.rect.size.x * sizeMultiplier;
        newSize.y = iconSprite.rect.size.y * sizeMultiplier;

        itemIcon.sprite = iconSprite;
        itemIcon.rectTransform.sizeDelta = newSize;
    }

    void ApplySubIcon(Sprite iconSprite)
    {
        itemIconBrand.sprite = iconSprite;
        itemIconBrand.gameObject.SetActive(true);
    }

    public void MarkEquipped()
    {
        // Starts from the unequipped look, with the icon hidden and the background at half
        // opacity. A null equippable, as on an enable before Initialize, keeps that look.
        equipIcon.SetActive(false);
        bg.color = Utility.AdjustColorOpacity(bg.color, .5f);
        if (equippable != null )
        {
            bool equippedAtLocation = equipEvaluator.IsEquippedAt(equipMenu.menuType, equippable);
            equipIcon.SetActive(equippedAtLocation);
            
            if (equippedAtLocation)
            {
                bg.color = Utility.AdjustColorOpacity(bg.color, 1);
            }
            else
            {
                bg.color = Utility.AdjustColorOpacity(bg.color, .5f);
            }

            // In the internal weapon slot, an unequipped item can only be clicked while the
            // profile's weapons.canEquipInternal is true; equipped items keep the interactable
            // state set by Initialize.
            if(equipMenu.menuType == GarageMechEquipMenu.MenuType.WeaponInternal && !equippedAtLocation)
            {
                button.interactable = equipEvaluator.targetProfile.weapons.canEquipInternal;
            }
        }
        else
        {
            equipIcon.SetActive(false);
            bg.color = Utility.AdjustColorOpacity(bg.color, .5f);
        }
    }

    void OnClick()
    {
        // A menu type not listed here equips nothing, but the refresh steps below still run.
        if (equipMenu.menuType == GarageMechEquipMenu.MenuType.BodyHead)
        {
            equipEvaluator.EquipHead(equippable);
        }
        else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.BodyTorso)
        {
            equipEvaluator.EquipTorso(equippable);
        }
        else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.BodyArms)
        {
            equipEvaluator.EquipArms(equippable);
        }
        else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.BodyLegs)
        {
            equipEvaluator.EquipLegs(equippable);
        }

        else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.WeaponLeft)
        {
            equipEvaluator.EquipLW(equippable);
        }
        else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.WeaponRight)
        {
            equipEvaluator.EquipRW(equippable);
        }
        else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.WeaponShoulder)
        {
            equipEvaluator.EquipSW(equippable);
        }
        else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.WeaponBack)
        {
            equipEvaluator.EquipBW(equippable);
        }
        else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.WeaponInternal)
        {
            equipEvaluator.EquipIW(equippable);
        }

        // These refreshes run after the equip call, so the list, internal slot dots, cached
        // overall stats and preview all show the new loadout.
        equipMenu.UpdateStats(equippable);
        equipMenu.RefreshList();
        equipMenu.RefreshInternalDots();

        equipMenu.statsOverall.CacheStats();
        mechPreview.Refresh();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        equipMenu.UpdateStats(equippable);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Passing null clears the stat preview that hovering showed.
        equipMenu.UpdateStats(null);
    }

    public void OnSelect(BaseEventData eventData)
    {
        equipMenu.UpdateStats(equippable);
        // Also tells the scroll content which entry is selected, which hovering with the pointer
        // does not do.
        scrollRectContent.SetSelected(this.gameObject);
    }

}
