/*
 * Exercises the garage menus: Open starts at the garage scene, on a fresh save unless told
 * otherwise, and the click helpers press UI objects by name or label with a short wait after each.
 * Most tests change a mech, check the live menu and preview, then call Open(false) to restart on
 * the saved data and check the change came back. Mech reads Profile.Instance on every call, so it
 * sees the profile in use at that moment.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GarageTests
{
    static MechProfile Mech(int i) => Profile.Instance.mechProfiles[i];

    static void Open(bool freshSave = true)
    {
        TestGame.Start("SceneGarage", freshSave);
        TestGame.Play("wait 0.5s");
    }

    // Clicks each named object, waiting a moment after each as a player would.
    static void Click(params string[] names)
    {
        foreach (string name in names)
        {
            UIHost.Click(TestGame.Find(name));
            TestGame.Play("wait 0.2s");
        }
    }

    // The button whose label reads this text (list buttons are made from one template and share its name).
    static GameObject Labelled(string label)
    {
        // The label is read from the first Text under each button, with null-conditional access
        // skipping buttons that have none; if two buttons share a label, whichever
        // FindObjectsOfType lists first wins.
        Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.GetComponentInChildren<Text>()?.text == label);
        // A missing label fails here with the label in the message instead of a null reference on
        // the next line.
        Assert.True(button != null, "no button labelled " + label);
        return button.gameObject;
    }

    static void ClickLabelled(params string[] labels)
    {
        foreach (string label in labels)
        {
            UIHost.Click(Labelled(label));
            TestGame.Play("wait 0.2s");
        }
    }

    /// <summary>
    /// Looked up again on every use, so it follows whatever preview object the menu holds at that
    /// moment.
    /// </summary>
    static PlayerBodyParts PreviewBody => Object.FindObjectOfType<DummyMechPreview>().GetComponent<PlayerBodyParts>();

    /// <summary>
    /// A part is identified by the mesh name on its renderer, which the tests compare with the
    /// equippable's prefab name.
    /// </summary>
    static string PartShown(WeaponColor part) => part.GetComponent<SkinnedMeshRenderer>().sharedMesh.name;

    static string Compare(GameObject statRow) => statRow.GetComponent<PartStatDisplay>().compareValue.text;

    [Fact]
    public void BrowsingMechSlotsPreviewsEachSavedMech()
    {
        Open();
        for (int i = 0; i < Profile.Instance.mechProfiles.Count; i++)
        {
            // Hovering alone, without a click, must update the upper-cased name and the head, arms
            // and legs meshes for each slot.
            UIHost.PointerEnter(TestGame.Find("ButtonMech" + (i + 1)));
            TestGame.Play("wait 2");
            Assert.Equal(Mech(i).name.ToUpper(), TestGame.Find("MechNameText").GetComponent<Text>().text);
            Assert.Equal(Mech(i).body.head.equippablePrefab.name, PartShown(PreviewBody.colorHead));
            Assert.Equal(Mech(i).body.arms.equippablePrefab.name, PartShown(PreviewBody.colorArms));
            Assert.Equal(Mech(i).body.legs.equippablePrefab.name, PartShown(PreviewBody.colorLegs));
        }

        Click("ButtonMech1", "ButtonPreviewNext");
        Assert.Equal(Mech(1).name.ToUpper(), TestGame.Find("MechNameText").GetComponent<Text>().text);
        // From the second slot, two Prev clicks step back to the first and then wrap round to
        // Mech(3).
        Click("ButtonPreviewPrev", "ButtonPreviewPrev");
        Assert.Equal(Mech(3).name.ToUpper(), TestGame.Find("MechNameText").GetComponent<Text>().text);
        Assert.Equal(Mech(3).body.torso.equippablePrefab.name, PartShown(PreviewBody.colorTorso));
    }

    [Fact]
    public void EquippingPartsIsSavedAndLoadedBack()
    {
        Open();
        Click("ButtonMech1", "ButtonBodyParts");
        ClickLabelled("HEAVY HEAD");
        Click("EquipTab_WeaponRight");
        ClickLabelled("SHOTGUN");
        Click("EquipTab_WeaponShoulder");
        ClickLabelled("AUTO MISSILES");
        Click("EquipTab_WeaponInternal");
        ClickLabelled("STABILIZER", "AMMO PACK");
        // With STABILIZER and AMMO PACK fitted, BOOST CELL is expected to be disabled.
        Assert.False(Labelled("BOOST CELL").GetComponent<Button>().interactable);
        ClickLabelled("BOOST CELL", "ARMOR PLATING", "BOOST CELL");
        Assert.Equal("Body_Head_Heavy", PartShown(PreviewBody.colorHead));

        Open(false);
        MechProfile mech = Mech(0);
        Assert.Equal(102, mech.body.head.id);
        Assert.Equal(1003, mech.weapons.right.id);
        Assert.Null(mech.weapons.shoulder);
        // Internals are sorted before comparing, so only which three ids were saved matters, not
        // their slot order.
        Assert.Equal(new[] { 4002, 4003, 4004 }, mech.weapons.internals.Select(w => w.id).OrderBy(id => id));
    }

    [Fact]
    public void HoveringAPartShowsItsStatsAndDeltasAgainstTheEquippedOne()
    {
        Open();
        Click("ButtonMech1", "ButtonBodyParts");
        // The expected armour delta comes from the stats calculator run on the saved mech and on a
        // profile built from it with head 102 swapped in, so the test follows any change to the
        // armour formula.
        MechProfile withHeavyHead = new MechProfile(Mech(0));
        withHeavyHead.body.head = Data.Instance.Equippables.Get<EquippableBody>(102);
        float delta = MechStatsCalculator.CalculateStats(withHeavyHead).armorBase - MechStatsCalculator.CalculateStats(Mech(0)).armorBase;

        UIHost.PointerEnter(Labelled("HEAVY HEAD"));
        GarageStatCardOverall overall = Object.FindObjectOfType<GarageStatCardOverall>();
        // The text must be "+" followed by the float's default string, for example a delta of 5
        // gives "+5", shown in green.
        Assert.Equal("+" + delta, Compare(overall.armorDisplay));
        Assert.Equal(Color.green, overall.armorDisplay.GetComponent<PartStatDisplay>().compareValue.color);
        Assert.Contains(Object.FindObjectsOfType<PartStatDisplay>(), s => s.statLabel.text == "NAME: " && s.statValue.text == "HEAVY HEAD");

        UIHost.PointerEnter(Labelled("STANDARD HEAD"));
        Assert.Equal("", Compare(overall.armorDisplay));

        Click("EquipTab_WeaponInternal");
        UIHost.PointerEnter(Labelled("STABILIZER"));
        Assert.StartsWith("+", Compare(overall.stabilityDisplay));
        Assert.Contains(Object.FindObjectsOfType<PartStatDisplay>(), s => s.statLabel.text == "BONUS TYPE " && s.statValue.text == "STABILITY");

        Click("ButtonStatCardNext");
        Assert.Equal(1, overall.cardSetIndex);
        Assert.True(overall.armorDisplay.activeInHierarchy);
    }

    [Fact]
    public void RandomisingGivesValidPartsAndColoursThatAreSaved()
    {
        Open();
        // The torso's primary colour is captured before randomising so the colour button can be
        // shown to change it.
        Color before = Mech(0).body.torsoColor.primary;
        Click("ButtonMech1", "ButtonRandomizeParts", "ButtonRandomizeColors");
        MechProfile mech = Mech(0);
        EquippableList all = Data.Instance.Equippables;
        Assert.True(all.IsValidBody(mech.body.head.id, BodyEquipType.Head) && all.IsValidBody(mech.body.torso.id, BodyEquipType.Torso)
            && all.IsValidBody(mech.body.arms.id, BodyEquipType.Arms) && all.IsValidBody(mech.body.legs.id, BodyEquipType.Legs));
        // Empty weapon slots pass; a fitted one must be valid for its slot type, with both hands
        // checked against Hands.
        Assert.All(new[] { (mech.weapons.left, WeaponEquipType.Hands), (mech.weapons.right, WeaponEquipType.Hands), (mech.weapons.shoulder, WeaponEquipType.Shoulder),
            (mech.weapons.back, WeaponEquipType.Back) }, w => Assert.True(w.Item1 == null || all.IsValidWeapon(w.Item1.id, w.Item2)));
        Assert.Equal(mech.body.legs.equippablePrefab.name, PartShown(PreviewBody.colorLegs));
        Assert.NotEqual(before, mech.body.torsoColor.primary);
        // Saving is checked by comparing the whole mech as a JSON string before and after the
        // reopen, so any field that does not round-trip fails.
        string saved = mech.ToJsonObject().ToString();

        Open(false);
        Assert.Equal(saved, Mech(0).ToJsonObject().ToString());
    }

    [Fact]
    public void RecolouringLandsOnTheMechAndIsSaved()
    {
        Open();
        Click("ButtonMech1", "ButtonColors");
        ClickLabelled("CRIMSON");
        ColorPreset crimson = Object.FindObjectOfType<GarageMechColorMenu>().colorPresetList.basics.First(p => p.name == "CRIMSON");
        Assert.Equal(crimson.legsProfile.primary, Mech(0).body.legsColor.primary);

        // The advanced editor is opened on the head's glow channel and swatch 4 picked, whose own
        // Image colour must become the glow.
        Click("ButtonColorAdvanced", "ColorPartTab_Head", "ColorChannelTab_Glow", "ColorSwatch4");
        Color swatch = TestGame.Find("ColorSwatch4").GetComponent<Image>().color;
        Assert.Equal(swatch, Mech(0).body.headColor.glow);
        TestGame.Play("slide ColorSliderRed 0.25");
        Assert.Equal(0.25f, Mech(0).body.headColor.glow.r);
        // Index 4 of the preview's head colour scheme is expected to hold the glow colour.
        Assert.Equal(Mech(0).body.headColor.glow, PreviewBody.colorHead.colorScheme[4]);

        Open(false);
        // After the reload the red value is compared to three decimal places, not exactly as
        // before saving.
        Assert.Equal(0.25f, Mech(0).body.headColor.glow.r, 3);
        Assert.Equal(crimson.legsProfile.primary, Mech(0).body.legsColor.primary);
    }

    [Fact]
    public void SavingAPaletteStoresItAmongThePlayerCustoms()
    {
        Open();
        Click("ButtonMech1", "ButtonColors");
        ClickLabelled("COBALT");
        // SavePalette3 is the third save slot, so it lands at index 2 of colorPresets and
        // reappears below as CUSTOM 3.
        Click("ButtonSavePalette", "SavePalette3");
        Color primary = Mech(0).body.torsoColor.primary;
        Assert.Equal(primary, Profile.Instance.colorPresets[2].overallProfile.primary);
        Assert.True(TestGame.Find("ColorMenuBasic").activeInHierarchy);

        Open(false);
        Assert.Equal(primary, ColorPreset.LoadFromSaveData(2).overallProfile.primary);
        Click("ButtonMech1", "ButtonColors");
        Assert.Contains(Object.FindObjectsOfType<PartHeader>(), h => h.headerLabel.text == "PLAYER CUSTOMS");
        Assert.Equal(primary, Labelled("CUSTOM 3").GetComponent<BasicColorButton>().colorBlock1.color);
    }

    [Fact]
    public void RenamingAMechSavesTheNewName()
    {
        Open();
        Click("ButtonMech2", "ButtonRename");
        // Typed in mixed case, the name is expected back upper-cased, both in the profile and on
        // screen.
        UIHost.SetText(TestGame.Find("InputRename"), "Vanguard");
        Click("ButtonRenameAccept");
        Assert.Equal("VANGUARD", Mech(1).name);
        Assert.Equal("VANGUARD", TestGame.Find("MechNameText").GetComponent<Text>().text);

        Open(false);
        Assert.Equal("VANGUARD", Mech(1).name);
        Assert.Equal("VANGUARD", TestGame.Find("ButtonMech2Text").GetComponent<Text>().text);
    }

    [Fact]
    public void ChoosingAGestureAndAWinPoseSavesThem()
    {
        Open();
        Click("ButtonMech1", "ButtonGestures");
        UIHost.PointerEnter(TestGame.Find("POINT Gesture Button"));
        Assert.True(Object.FindObjectOfType<DummyMechPreview>().animator.GetCurrentAnimatorStateInfo(0).IsName("gesturePoint"));
        Click("POINT Gesture Button", "ButtonGestureBack", "ButtonWinPoses");
        TestGame.Play("axis 1 PanCameraX 1; wait 0.5s; axis 1 PanCameraX 0");
        Click("VICTORY Gesture Button");
        Assert.Equal("POINT", Mech(0).activeGesture.displayName);
        float angle = Mech(0).activeWinposeYRotation;
        Assert.NotEqual(180f, angle);

        Open(false);
        Assert.Equal(2, Mech(0).activeGesture.id);
        Assert.Equal("VICTORY", Mech(0).activeWinPose.displayName);
        Assert.Equal(angle, Mech(0).activeWinposeYRotation);
        Click("ButtonMech1", "ButtonWinPoses", "ButtonWinPoseResetRotation");
        Assert.Equal(180f, Mech(0).activeWinposeYRotation);
    }

    [Fact]
    public void TestDriveStartsAMatchAgainstACpuAndReturnsToTheGarageOnThatMech()
    {
        Open();
        Click("ButtonMech2", "ButtonTestNext", "ButtonTestStart");
        GameSession session = GameSession.Instance;
        Assert.Equal(GameType.TestRun, session.gameType);
        // Same, not Equal: player 1 of the session must hold the very profile object of the second
        // slot.
        Assert.Same(Mech(1), session.GetMechProfile(1));
        Assert.Equal(ComputerLevel.Hard, session.GetComputerLevel(2));
        Assert.False(session.IsHuman(2));
        TestGame.Until(session.mapScene, 10f);
        Match.UntilPlaying();
        TestGame.Play("press 9999999 OpenMenu; wait 0.5s");
        Click("ButtonQuit", "ButtonQuitConfirm");
        TestGame.Until("SceneGarage", 10f);
        TestGame.Play("wait 0.5s");
        // Quitting the test match must return to the customize menu of the same mech, and Back
        // from there to mech select.
        Assert.True(TestGame.Find("MenuMechCustomize").activeSelf);
        Assert.Equal(Mech(1).name.ToUpper(), TestGame.Find("MechNameText").GetComponent<Text>().text);
        Click("ButtonCustomizeBack");
        Assert.True(TestGame.Find("MenuMechSelect").activeSelf);
    }

    [Fact]
    public void ThePadKeyboardDeletesAndTypesAndCancelKeepsTheName()
    {
        Open();
        TestGame.Play("connect; press 1 UIMoveUp");
        Click("ButtonMech2", "ButtonRename");
        Assert.True(TestGame.Find("RenameKeyboard").activeSelf);
        // Seven UISelect presses, one per letter of STRIKER, must clear the current name, since
        // only ZEN is left after typing.
        for (int i = 0; i < "STRIKER".Length; i++)
        {
            TestGame.Play("press 1 UISelect");
        }
        Click("Z", "E", "N");
        TestGame.Play("press 1 UIStart; wait 0.2s");
        Assert.Equal("ZEN", Mech(1).name);

        Click("ButtonRename");
        // Cancelling after a further keypress must discard the edit and return to the customize
        // menu.
        TestGame.Play("press 1 UISelect; press 1 UICancel; wait 0.2s");
        Assert.Equal("ZEN", Mech(1).name);
        Assert.True(TestGame.Find("MenuMechCustomize").activeSelf);
    }

    [Fact]
    public void ASavedPartOfTheWrongKindOrUnknownFallsBackToTheDefaultBots()
    {
        Open();
        SimpleJSON.JSONClass save = Mech(1).ToJsonObject();
        // Arms get 201, a part id the check below shows is not valid arms, and legs get 999; the
        // edited JSON is then saved under slot 1.
        save["body"]["arms"] = new SimpleJSON.JSONData(201);
        save["body"]["legs"] = new SimpleJSON.JSONData(999);
        SaveDataManager.Save(1, save.ToString());
        Assert.False(Data.Instance.Equippables.IsValidBody(201, BodyEquipType.Arms));

        Open(false);
        MechProfile bot = Data.Instance.MechPresets.defaultBot.ToMechProfile();
        // Both bad parts must come back as the default bot preset's arms and legs.
        Assert.Equal(bot.body.arms, Mech(1).body.arms);
        Assert.Equal(bot.body.legs, Mech(1).body.legs);
    }

    [Fact]
    public void TheLegsEntryOfThePartListOpensTheBodyPartMenuOnTheLegs()
    {
        Open();
        Click("ButtonMech1", "ButtonAllParts");
        UIHost.Click(TestGame.Find("ButtonPartList_Legs"));
        Assert.Equal(GarageMechEquipMenu.MenuType.BodyLegs, Object.FindObjectOfType<GarageMechEquipMenu>().menuType);
        Assert.True(TestGame.Find("ControlsCustomizeBodyPart").activeSelf);
        // ScriptPlayer.Find must return null for the weapon controls while the body part controls
        // are active.
        Assert.Null(ScriptPlayer.Find("ControlsCustomizeWeapon"));
    }
}
