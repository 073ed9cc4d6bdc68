/*
 * Describes one mech save slot: its slot index, name, body parts and colors, weapons, and the
 * chosen gesture and win pose with its Y rotation. Body and weapon data live in MechProfileBody
 * and MechProfileWeapon, and most of the randomize calls here forward to them. JSON is the save
 * format: ToJsonObject and LoadFromJson write and read the same key set, and SaveDataManager
 * stores the string under the slot index. The key constants are PlayerPrefs base names used by
 * MechProfileLegacy. Construction reads Data.Instance, so that singleton must exist before any
 * profile is created.
 */
using SimpleJSON;
using System;
using UnityEngine;

public class MechProfile
{
    #region Keys
    /// <summary>
    /// These are base names for the legacy PlayerPrefs format, and callers append the slot index to
    /// them, so mechName with slot 2 becomes "mechName2"; internal weapons add a dash and a
    /// position.
    /// </summary>
    public const string mechInitialized = "mechInitialized";
    public const string mechName = "mechName";

    public const string mechBodyHead = "mechBodyHead";
    public const string mechOverallColor = "mechOverallColor";
    public const string mechBodyHeadColor = "mechBodyHeadColor";
    public const string mechBodyTorso = "mechBodyTorso";
    public const string mechBodyTorsoColor = "mechBodyTorsoColor";
    public const string mechBodyArms = "mechBodyArms";
    public const string mechBodyArmsColor = "mechBodyArmsColor";
    public const string mechBodyLegs = "mechBodyLegs";
    public const string mechBodyLegsColor = "mechBodyLegsColor";

    public const string mechWeaponLeft = "mechWeaponLeft";
    public const string mechWeaponLeftColor = "mechWeaponLeftColor";
    public const string mechWeaponRight = "mechWeaponRight";
    public const string mechWeaponRightColor = "mechWeaponRightColor";
    public const string mechWeaponBack = "mechWeaponBack";
    public const string mechWeaponBackColor = "mechWeaponBackColor";
    public const string mechWeaponShoulder = "mechWeaponShoulder";
    public const string mechWeaponShoulderColor = "mechWeaponShoulderColor";
    public const string mechWeaponInternal = "mechWeaponInternal";
    #endregion

    /// <summary>
    /// SaveToJson uses this as the SaveDataManager slot, so two profiles with the same index write
    /// to the same save.
    /// </summary>
    public int index;
    public string name;

    public MechProfileBody body;
    public MechProfileWeapon weapons;
    public GestureList gestureList;
    public WinPoseList winPoseList;
    public Gesture activeGesture;
    public WinPose activeWinPose;
    public float activeWinposeYRotation;

    #region Construction
    public MechProfile(MechProfile copyFrom)
    {
        this.name = copyFrom.name;
        this.body = new MechProfileBody(copyFrom.body);
        this.weapons = new MechProfileWeapon(copyFrom.weapons);

        this.activeGesture = copyFrom.activeGesture;
        this.activeWinPose = copyFrom.activeWinPose;
        this.activeWinposeYRotation = copyFrom.activeWinposeYRotation;
    }

    public MechProfile()
    {
        // Gesture and win pose default to ID 0 from Data.Instance and the rotation defaults to
        // 180; body parts start unset with gray colors.
        this.name = "NEW MECH";
        this.body = new MechProfileBody();
        this.weapons = new MechProfileWeapon();
        this.activeGesture = Data.Instance.gestures.GetGestureByID(0);
        this.activeWinPose = Data.Instance.winPoses.GetWinPoseByID(0);
        this.activeWinposeYRotation = 180;
    }

    #region Randomization
    // Randomize the Color per Mech
    public void RandomizeColor_Seed()
    {
        // One seed drives both halves, and integer Random.Range gives a value from 0 to
        // int.MaxValue-1. MechProfileBody.RandomizeColor(int) reseeds Unity's global generator
        // with it and gives every body part the head's random palette.
        int r = UnityEngine.Random.Range(0, int.MaxValue);
        this.body.RandomizeColor(r);
        this.weapons.RandomizeColor(r);
    }

    // Randomize the Color per Part
    public void RandomizeColor()
    {
        this.body.RandomizeColor();
        this.weapons.RandomizeColor();
    }

    // Randomize the Body Parts
    public void RandomizeBody()
    {
        this.body.RandomizeBody();
        this.weapons.RandomizeBody();
    }

    // Randomize everything
    public void Randomize()
    {
        this.body.Randomize();
        this.weapons.Randomize();
    }

    #region Body Parts
    public void RandomizeColor_Overall()
    {
        this.body.RandomizeColor();
        this.weapons.RandomizeColor();
    }

    public void RandomizeColor_Head()
    {
        this.body.headColor.Randomize();
    }

    public void RandomizeColor_Torso()
    {
        this.body.torsoColor.Randomize();
    }

    public void RandomizeColor_Arms()
    {
        this.body.armsColor.Randomize();
    }

    public void RandomizeColor_Legs()
    {
        this.body.legsColor.Randomize();
    }
    #endregion

    #region Weapon Parts
    public void RandomizeColor_WeaponLeft()
    {
        this.weapons.leftColor.Randomize();
    }

    public void RandomizeColor_WeaponRight()
    {
        this.weapons.rightColor.Randomize();
    }

    public void RandomizeColor_WeaponBack()
    {
        this.weapons.backColor.Randomize();
    }

    public void RandomizeColor_WeaponShoulder()
    {
        this.weapons.shoulderColor.Randomize();
    }
    #endregion
    #endregion

    #region Factory
    public static MechProfile Create(int index, MechProfilePreset preset)
    {
        // After the profile is built from the preset, its slot and rotation are set and it is
        // saved right away, so the slot has save data as soon as it is created.
        MechProfile m = preset.ToMechProfile();
        m.index = index;
        m.activeWinposeYRotation = 180f;
        m.SaveToJson();
        return m;
    }

    public static MechProfile LoadFromSaveData(int index)
    {
        // Returns null when the slot's string is null or empty, or when its JSON fails to parse,
        // as LoadFromJson decides.
        return MechProfile.LoadFromJson(SaveDataManager.Load(index));
    }
    #endregion

    #region Json Serialization
    public static MechProfile LoadFromJson(string jsonString)
    {
        if (string.IsNullOrEmpty(jsonString) == false)
        {
            // Starting from the default profile means a missing key keeps its default, and a
            // missing body or weapons key leaves those parts unset.
            MechProfile profile = new MechProfile();
            try
            {
                var j = JSON.Parse(jsonString).AsObject;

                #region Base Information
                if (j.ContainsKey("index")) { profile.index = j["index"].AsInt; }
                if (j.ContainsKey("name")) { profile.name = j["name"].Value; }
                #endregion

                #region Body
                if (j.ContainsKey("body")) { profile.body = MechProfileBody.FromJsonObject(j["body"].AsObject); }
                #endregion

                #region Weapons
                if (j.ContainsKey("weapons")) { profile.weapons = MechProfileWeapon.FromJsonObject(j["weapons"].AsObject); }
                #endregion

                #region Other
                if (j.ContainsKey("gesture")) { profile.activeGesture = Data.Instance.gestures.GetGestureByID(j["gesture"].AsInt); }
                if (j.ContainsKey("winpose")) { profile.activeWinPose = Data.Instance.winPoses.GetWinPoseByID(j["winpose"].AsInt); }
                // Saves with no rotation key get 180, the same value the constructor uses.
                if (j.ContainsKey("winposeRotationY")) { profile.activeWinposeYRotation = j["winposeRotationY"].AsFloat; }
                else {   profile.activeWinposeYRotation = 180f; }
                #endregion
            }
            catch (Exception)
            {
                // Any exception while reading, such as malformed JSON, returns null instead of a
                // partly filled profile.
                profile = null;
            }
            return profile;
        }
        return null;
    }

    public void SaveToJson(int index)
    {
        // Setting the slot before saving writes this profile's data under the new index.
        this.index = index;
        SaveToJson();
    }

    public void SaveToJson(string path)
    {
        string s = this.ToJsonString();
        SaveDataManager.Save(index, s);
    }

    public void SaveToJson()
    {
        // Writes the full JSON string to the slot named by index.
        string s = this.ToJsonString();
        SaveDataManager.Save(index, s);
    }

    public JSONClass ToJsonObject()
    {
        var j = new JSONClass();

        #region Base Information
        j.Add("index", new JSONData(index));
        j.Add("name", new JSONData(name));
        // A null gesture or win pose is replaced with ID 0 and stored back on the profile, so
        // serializing can change this object.
        if(activeGesture == null) { activeGesture = Data.Instance.gestures.GetGestureByID(0); }
        j.Add("gesture", new JSONData(activeGesture.id));
        if(activeWinPose == null) { activeWinPose = Data.Instance.winPoses.GetWinPoseByID(0); }
        j.Add("winpose", new JSONData(activeWinPose.id));
        j.Add("winposeRotationY", new JSONData(activeWinposeYRotation));
        #endregion

        #region Body
        // MechProfileBody.ToJsonObject reads the id of each body part, so all four parts must be
        // set before saving.
        j.Add("body", body.ToJsonObject());
        #endregion

        #region Weapons
        j.Add("weapons", weapons.ToJsonObject());
        #endregion

        return j;
    }

    public string ToJsonString()
    {
        return this.ToJsonObject().ToString();
    }
    #endregion
    #endregion
}
