/*
 * Holds the four body slots of a mech, each an EquippableBody paired with its own ColorProfile.
 * The randomize methods pick parts from the Data.Instance.Equippables lists and repaint the
 * colors, either per part or with one palette shared by all parts. ToJsonObject writes each part's
 * id and color under paired keys. FromJsonObject reads them back through LoadBodyPart and
 * LoadColor, and replaces any id that is not valid for its slot with the default bot's part.
 */
using SimpleJSON;
using System;
using UnityEngine;

[Serializable]
public class MechProfileBody
{
    #region Construction
    // Copy Constructor
    public MechProfileBody(MechProfileBody copyFrom)
    {
        // Colors are deep-copied so that edits to one body's palettes do not reach the other,
        // while the part references are shared.
        this.headColor = new ColorProfile(copyFrom.headColor);
        this.torsoColor = new ColorProfile(copyFrom.torsoColor);
        this.armsColor = new ColorProfile(copyFrom.armsColor);
        this.legsColor = new ColorProfile(copyFrom.legsColor);
        this.head = copyFrom.head;
        this.arms = copyFrom.arms;
        this.legs = copyFrom.legs;
        this.torso = copyFrom.torso;
    }

    // Empty Construction
    public MechProfileBody()
    {
        // Parts stay null until they are randomized or loaded, and colors start gray.
        this.headColor = new ColorProfile();
        this.torsoColor = new ColorProfile();
        this.armsColor = new ColorProfile();
        this.legsColor = new ColorProfile();
    }

    #region Variables

    public EquippableBody head;
    public ColorProfile headColor;

    public EquippableBody torso;
    public ColorProfile torsoColor;

    public EquippableBody arms;
    public ColorProfile armsColor;

    public EquippableBody legs;
    public ColorProfile legsColor;

    #endregion

    #region Randomization
    public void RandomizeBody()
    {
        // Integer Random.Range excludes its max, so each index is uniform over its list; each list
        // must be non-empty or the lookup below throws.
        int h = UnityEngine.Random.Range(0, Data.Instance.Equippables.GetHeads().Count);
        int to = UnityEngine.Random.Range(0, Data.Instance.Equippables.GetTorsos().Count);
        int a = UnityEngine.Random.Range(0, Data.Instance.Equippables.GetArms().Count);
        int l = UnityEngine.Random.Range(0, Data.Instance.Equippables.GetLegs().Count);
        this.head = Data.Instance.Equippables.GetHeads()[h];
        this.torso = Data.Instance.Equippables.GetTorsos()[to];
        this.arms = Data.Instance.Equippables.GetArms()[a];
        this.legs = Data.Instance.Equippables.GetLegs()[l];

    }

    public void RandomizeColor()
    {
        this.headColor.Randomize();
        this.torsoColor.Randomize();
        this.armsColor.Randomize();
        this.legsColor.Randomize();
    }

    public void RandomizeColorOverall()
    {
        this.headColor.Randomize();
        // asArray returns a new array and SetColorArray copies its values, so every part ends with
        // the head's colors while keeping its own profile object.
        this.torsoColor.SetColorArray(this.headColor.asArray);
        this.armsColor.SetColorArray(this.headColor.asArray);
        this.legsColor.SetColorArray(this.headColor.asArray);
    }

    public void RandomizeColor(int seed)
    {
        // Reseeding Unity's global generator makes the palette repeatable for a given seed, and it
        // also fixes the sequence of any later Random calls.
        UnityEngine.Random.InitState(seed);
        RandomizeColorOverall();
    }

    public void Randomize()
    {
        int h = UnityEngine.Random.Range(0, Data.Instance.Equippables.GetHeads().Count);
        int to = UnityEngine.Random.Range(0, Data.Instance.Equippables.GetTorsos().Count);
        int a = UnityEngine.Random.Range(0, Data.Instance.Equippables.GetArms().Count);
        int l = UnityEngine.Random.Range(0, Data.Instance.Equippables.GetLegs().Count);
        // Unlike RandomizeColorOverall, this draws a separate palette for each part, and the draws
        // alternate with the part picks.
        this.head = Data.Instance.Equippables.GetHeads()[h];
        this.headColor.Randomize();
        this.torso = Data.Instance.Equippables.GetTorsos()[to];
        this.torsoColor.Randomize();
        this.arms = Data.Instance.Equippables.GetArms()[a];
        this.armsColor.Randomize();
        this.legs = Data.Instance.Equippables.GetLegs()[l];
        this.legsColor.Randomize();
    }
    #endregion

    #region Json Serialization
    public JSONClass ToJsonObject()
    {
        var j = new JSONClass();
        #region Body
        // Each part's id is read directly, so all four parts must be non-null here.
        j.Add("head", new JSONData(head.id));
        j.Add("head_color", headColor.ToJsonObject());

        j.Add("torso", new JSONData(torso.id));
        j.Add("torso_color", torsoColor.ToJsonObject());

        j.Add("arms", new JSONData(arms.id));
        j.Add("arms_color", armsColor.ToJsonObject());

        j.Add("legs", new JSONData(legs.id));
        j.Add("legs_color", legsColor.ToJsonObject());
        #endregion

        return j;
    }

    public static MechProfileBody FromJsonObject(JSONClass jsonObject)
    {
        MechProfileBody b = new MechProfileBody();

        #region Body
        // The keys match the ones ToJsonObject writes; the default bot's part id is the fallback
        // when a stored id is not a valid part of that type.
        b.LoadBodyPart(jsonObject, "head", ref b.head, BodyEquipType.Head, Data.Instance.MechPresets.defaultBot.head.id); 
        b.LoadColor(jsonObject, "head_color", ref b.headColor);

        b.LoadBodyPart(jsonObject, "torso", ref b.torso, BodyEquipType.Torso, Data.Instance.MechPresets.defaultBot.torso.id);
        b.LoadColor(jsonObject, "torso_color", ref b.torsoColor);

        b.LoadBodyPart(jsonObject, "arms", ref b.arms, BodyEquipType.Arms, Data.Instance.MechPresets.defaultBot.arms.id);
        b.LoadColor(jsonObject, "arms_color", ref b.armsColor);

        b.LoadBodyPart(jsonObject, "legs", ref b.legs, BodyEquipType.Legs, Data.Instance.MechPresets.defaultBot.legs.id);
        b.LoadColor(jsonObject, "legs_color", ref b.legsColor);
        #endregion
        return b;
    }

    private void LoadBodyPart(JSONClass jsonObject, string key, ref EquippableBody bodyPart, BodyEquipType equipType, int defaultId)
    {
        // A null object or an absent key leaves the part as it was, which is null for a freshly
        // built body.
        if (jsonObject != null && jsonObject.ContainsKey(key))
        {
            int id = jsonObject[key].AsInt;
            if (Data.Instance.Equippables.IsValidBody(id, equipType) == false)
            {
                // For example, a torso id stored under "head" fails the Head check, so the default
                // bot's head id is used instead.
                id = defaultId;
            }
            bodyPart = Data.Instance.Equippables.Get<EquippableBody>(id);
        }
    }

    private void LoadColor(JSONClass jsonObject, string key, ref ColorProfile colorProfile)
    {
        // An absent key keeps the existing gray profile.
        if (jsonObject.ContainsKey(key)) { colorProfile = ColorProfile.FromJsonObject(jsonObject[key].AsObject); }
    }

    #endregion
    #endregion

}
