/*
 * Creates scene content in code: empty GameObjects, UI components, named placeholder assets,
 * registered prefabs and a rigged preview mech. UI helpers go through Add, which gives UI types a
 * RectTransform at creation, and Object, which parents without keeping world position. DummyMech
 * builds its bones from the Skeleton table and hands them to the body, loadout and booster
 * components that share one GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Build
{
    /// <summary>
    /// Parenting with worldPositionStays false keeps the new object's local position, rotation and
    /// scale, so it starts at its parent's origin; with no parent it stays at the scene root.
    /// </summary>
    public static GameObject Object(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        // UIBehaviour subclasses (Text, Image, Button, EventSystem and so on) plus Canvas and
        // CanvasGroup get a RectTransform passed to the constructor; Add<Camera>, for example,
        // gets a plain Transform.
        bool ui = typeof(UIBehaviour).IsAssignableFrom(typeof(T)) || typeof(T) == typeof(CanvasGroup) || typeof(T) == typeof(Canvas);
        GameObject go = ui ? Object(name, parent, typeof(RectTransform)) : Object(name, parent);
        return go.AddComponent<T>();
    }

    public static Canvas Canvas(string name)
    {
        Canvas canvas = Add<Canvas>(name);
        canvas.gameObject.AddComponent<CanvasGroup>();
        return canvas;
    }

    public static EventSystem EventSystem()
    {
        return Add<EventSystem>("EventSystem");
    }

    public static Text Text(string name, Transform parent = null, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent = null)
    {
        Image image = Add<Image>(name, parent);
        // Each image gets its own placeholder sprite named after the object.
        image.sprite = Sprite(name);
        return image;
    }

    public static Button Button(string name, Transform parent = null, string label = null)
    {
        // The button also gets an Image and a child Text named name + "Text" whose label defaults
        // to the button name; the garage code reads both back with GetComponent<Image> and
        // GetComponentInChildren<Text>.
        Button button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        Text(name + "Text", button.transform, label ?? name);
        return button;
    }

    static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        // A bare instance carrying only its name, so each sprite and clip made here is an empty
        // named asset.
        return new T { name = name };
    }

    public static Sprite Sprite(string name)
    {
        return Asset<Sprite>(name);
    }

    public static AudioClip Clip(string name)
    {
        return Asset<AudioClip>(name);
    }

    public static GameObject Prefab(string name, params Type[] components)
    {
        // Components are added in the order given; scene builders later fetch the prefab from
        // EngineHost by this name.
        GameObject prefab = EngineHost.CreatePrefab(name);
        foreach (Type t in components) prefab.AddComponent(t);
        return prefab;
    }

    /// <summary>
    /// Rows are {bone, parent}, and a null parent means the mech's own object. A parent must come
    /// before its children, since DummyMech looks each parent up in the dictionary it is filling:
    /// ElbowL finds ClavicleL one row earlier, and moving ElbowL above it would throw
    /// KeyNotFoundException.
    /// </summary>
    static readonly string[,] Skeleton =
    {
        { "Root", null }, { "Spine", "Root" }, { "Neck", "Spine" }, { "Back", "Spine" }, { "ClavicleL", "Spine" }, { "ElbowL", "ClavicleL" },
        { "HandL", "ElbowL" }, { "ClavicleR", "Spine" }, { "ElbowR", "ClavicleR" }, { "HandR", "ElbowR" }, { "PelvisL", "Root" }, { "PelvisR", "Root" }
    };

    // A preview mech: a skeleton whose bones take the equipped body parts, weapon mounts, boosters, animator and a preview camera.
    public static DummyMechPreview DummyMech(string name, Transform parent = null)
    {
        DummyMechPreview dummy = Add<DummyMechPreview>(name, parent);
        GameObject go = dummy.gameObject;
        Dictionary<string, Transform> bones = new Dictionary<string, Transform>();
        for (int i = 0; i < Skeleton.GetLength(0); i++)
        {
            // Objects are named bone + "_bone", matching boneSuffix below; Spine, for example,
            // becomes Spine_bone under Root_bone.
            bones[Skeleton[i, 0]] = Object(Skeleton[i, 0] + "_bone", Skeleton[i, 1] == null ? go.transform : bones[Skeleton[i, 1]]).transform;
        }

        PlayerBodyParts body = go.AddComponent<PlayerBodyParts>();
        body.boneSuffix = "_bone";
        body.thrusterName = "Thruster";
        body.boneRoot = bones["Root"];
        body.boneSpine = bones["Spine"];
        body.bodyPartsRoot = Object("BodyParts", go.transform).transform;
        body.leftHandMeshes = new List<Mesh>();
        body.rightHandMeshes = new List<Mesh>();

        PlayerLoadout loadout = go.AddComponent<PlayerLoadout>();
        // Weapon mounts are children of bones so they follow them: the hands take the hand
        // weapons, Spine takes both the shoulder and the internal mount, and each clavicle takes a
        // side shoulder mount.
        loadout.weaponLeftRoot = Object("WeaponLeftRoot", bones["HandL"]).transform;
        loadout.weaponRightRoot = Object("WeaponRightRoot", bones["HandR"]).transform;
        loadout.weaponBackRoot = Object("WeaponBackRoot", bones["Back"]).transform;
        loadout.weaponShoulderRoot = Object("WeaponShoulderRoot", bones["Spine"]).transform;
        loadout.weaponShoulderRootLeft = Object("WeaponShoulderRootLeft", bones["ClavicleL"]).transform;
        loadout.weaponShoulderRootRight = Object("WeaponShoulderRootRight", bones["ClavicleR"]).transform;
        loadout.weaponInternalRoot = Object("WeaponInternalRoot", bones["Spine"]).transform;
        loadout.neck = bones["Neck"];
        loadout.clavicleL = bones["ClavicleL"];
        loadout.clavicleR = bones["ClavicleR"];
        loadout.elbowL = bones["ElbowL"];
        loadout.elbowR = bones["ElbowR"];
        loadout.pelvisL = bones["PelvisL"];
        loadout.pelvisR = bones["PelvisR"];
        loadout.weaponColors = new List<WeaponColor>();

        BoosterParticle boosters = go.AddComponent<BoosterParticle>();
        boosters.boosterName = "Booster";
        boosters.boosterParticles = new List<ParticleSystem>();
        boosters.slowBoostParticles = new List<ParticleSystem>();
        boosters.quickBoostParticles = new List<ParticleSystem>();
        boosters.backParticles = new List<ParticleSystem>();
        boosters.shoulderParticles = new List<ParticleSystem>();
        boosters.renderers = new List<Renderer>();
        boosters.skinnedRenderers = new List<SkinnedMeshRenderer>();

        dummy.playerLoadout = loadout;
        dummy.boosterParticle = boosters;
        dummy.animator = go.AddComponent<Animator>();
        dummy.poseIndices = new[] { 0, 1, 2 };
        dummy.poseRotationModifier = new Vector3[0];
        Add<Camera>("PreviewCamera", go.transform);
        return dummy;
    }
}
