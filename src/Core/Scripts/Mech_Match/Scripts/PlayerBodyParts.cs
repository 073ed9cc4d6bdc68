/*
 * Builds a mech's visible body from a MechProfile by instantiating each equipped part prefab and
 * rebinding its skinned mesh to this rig's bones. Initialize collects every descendant whose name
 * ends with boneSuffix. LoadBodyParts then destroys the previous parts and hands, clears the
 * boosters, and applies the torso, head, arms and legs in that order. ApplyPart moves the part's
 * mesh object under bodyPartsRoot and swaps its bone array for same-named rig bones. It also moves
 * thruster particles and hands onto rig bones, then destroys the leftover prefab instance. The
 * color fields and hand transforms end up pointing at the objects of the parts just applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerBodyParts : MonoBehaviour
{

	[Header("Bones")]
	public string boneSuffix;

	public string thrusterName;

	public Transform boneSpine;

	public Transform boneRoot;

	public Transform bodyPartsRoot;

	public WeaponColor colorHead;

	public WeaponColor colorTorso;

	public WeaponColor colorArms;

	public WeaponColor colorLegs;

	[Header("HANDS")]
	public Transform handL;

	public Transform handR;

	public List<Mesh> leftHandMeshes;

	public List<Mesh> rightHandMeshes;

	List<Transform> bones;

	BoosterParticle playerParticle;

	public void Initialize(MechProfile mechProfile)
	{
		// Returns before bones is created or any part is unloaded, leaving the current body
		// untouched.
		if(mechProfile == null){
			Debug.Log("Tried to initialize with null mech profile");
			return;
		}
		// The bone list is rebuilt on every call, so repeated initializations don't stack entries.
		bones = new List<Transform>();
		playerParticle = Utility.GetComponent<BoosterParticle>(gameObject);
		FindBones(transform);
		LoadBodyParts(mechProfile);
	}

	public Transform GetBone(string name)
	{
		Transform bone = null;

		// Returns the first bone with exactly this name, or null if there is none.
		foreach (Transform b in bones)
		{
			if (b.name == name)
			{
				bone = b;
				break;
			}
		}

		return bone;
	}

	void LoadBodyParts(MechProfile mechProfile)
	{
		UnloadBodyParts();

		playerParticle.DestroyBoosters();

		// The torso is applied first, and its WeaponColor also collects all the quick, slow and
		// minimum booster particles.
		BodyPart torsoPart = ApplyPart(mechProfile.body.torso, boneRoot, ref colorTorso);
		WeaponColor torsoColor = torsoPart.bodyPartObject.GetComponent<WeaponColor>();
		if(torsoColor != null){
			for(int i = 0; i < playerParticle.quickBoostParticles.Count; i++){
				torsoColor.particles.Add(playerParticle.quickBoostParticles[i]);
			}
			for(int j = 0; j < playerParticle.slowBoostParticles.Count; j++){
				torsoColor.particles.Add(playerParticle.slowBoostParticles[j]);
			}
		}
		if(torsoColor != null && playerParticle.quickboostParticle_minimum != null){
			torsoColor.particles.Add(playerParticle.quickboostParticle_minimum);
		}

		// Head and arms hang from the spine bone, while torso and legs hang from the root bone.
		ApplyPart(mechProfile.body.head, boneSpine, ref colorHead);
		ApplyPart(mechProfile.body.arms, boneSpine, ref colorArms);
		ApplyPart(mechProfile.body.legs, boneRoot, ref colorLegs);
	}

	void UnloadBodyParts()
	{
		if (colorHead != null)
			Destroy(colorHead.gameObject);
		if (colorTorso != null)
			Destroy(colorTorso.gameObject);
		if (colorArms != null)
			Destroy(colorArms.gameObject);
		if (colorLegs != null)
			Destroy(colorLegs.gameObject);
		if (handL != null)
			Destroy(handL.gameObject);
		if (handR != null)
			Destroy(handR.gameObject);
	}

	void FindBones(Transform rootTransform)
	{
		for (int i = 0; i < rootTransform.childCount; i++)
		{
			Transform child = rootTransform.GetChild(i);

			// Only descendants are tested, depth-first; the transform passed in is not.
			if (child.name.EndsWith(boneSuffix))
				bones.Add(child);

			FindBones(child);
		}
	}

	BodyPart ApplyPart(EquippableBody bodyPart, Transform rootBone, ref WeaponColor color)
	{
		GameObject partObject = bodyPart.equippablePrefab;

		return ApplyPart(partObject, rootBone, ref color);
	}

	BodyPart ApplyPart(GameObject partObject, Transform rootBone, ref WeaponColor color)
	{
		GameObject newPart = Instantiate(partObject);
		// Found before the mesh object is moved out of the instance, so it can come from anywhere
		// in the prefab.
		color = newPart.GetComponentInChildren<WeaponColor>();

		BodyPart bodyPart = newPart.GetComponent<BodyPart>();
		if(bodyPart != null){
			GameObject bodyPartObject = bodyPart.bodyPartObject;
			bodyPartObject.transform.SetParent(bodyPartsRoot, false);

			WeaponColor weaponColor = bodyPartObject.GetComponent<WeaponColor>();
			SkinnedMeshRenderer skinnedMeshRenderer = bodyPartObject.GetComponent<SkinnedMeshRenderer>();

			if (skinnedMeshRenderer != null)
			{
				skinnedMeshRenderer.rootBone = rootBone;
				ApplyBones(skinnedMeshRenderer, weaponColor);
			}

			if (bodyPart.handL != null)
			{
				handL = bodyPart.handL;
				TransferHands(handL, skinnedMeshRenderer);
				// Only the left hand's first child gets this fixed rotation; the right hand is
				// left as the prefab has it.
				handL.transform.GetChild(0).localRotation = Quaternion.Euler(-180, 0, 90);
			}

			if (bodyPart.handR != null)
			{
				handR = bodyPart.handR;
				TransferHands(handR, skinnedMeshRenderer);
			}

			// Destroy takes effect at the end of the frame. Only the instance and whatever is
			// still under it go, while the mesh object and hands moved out above survive.
			Destroy(newPart);
		}

		return bodyPart;
	}

	void ApplyBones(SkinnedMeshRenderer skinnedMeshRenderer, WeaponColor weaponColor)
	{
		Transform[] newBones = new Transform[skinnedMeshRenderer.bones.Length];
		for (int i = 0; i < skinnedMeshRenderer.bones.Length; i++)
		{
			for (int j = 0; j < bones.Count; j++)
			{
				Transform bone = skinnedMeshRenderer.bones[i];

				// Matches by name; if no rig bone matches, the slot stays null.
				if (bone.name == bones[j].name)
					newBones[i] = bones[j];
			}
		}

		// FindThrusters must read the part's own bones, because thrusters are still parented
		// there, so it runs before the array is replaced.
		FindThrusters(skinnedMeshRenderer.bones, weaponColor);
		skinnedMeshRenderer.bones = newBones;
	}

	void FindThrusters(Transform[] bones, WeaponColor weaponColor)
	{
		for (int i = 0; i < bones.Length; i++)
		{
			ParticleSystem[] particles = bones[i].GetComponentsInChildren<ParticleSystem>();

			for (int j = 0; j < particles.Length; j++)
			{
				if (particles[j].name.Contains(thrusterName))
				{
					// The thruster moves to the rig bone named like its current parent. If no such
					// bone exists, it stays on the part's bone.
					Transform newRoot = GetBone(particles[j].transform.parent.name);

					if (newRoot != null)
					{
						particles[j].transform.SetParent(newRoot, false);
						weaponColor.particles.Add(particles[j]);
						playerParticle.boosterParticles.Add(particles[j]);
					}
				}
			}
		}
	}

	void TransferHands(Transform hand, SkinnedMeshRenderer skin)
	{
		// Called after ApplyBones, so skin.bones already holds rig bones. If no bone matches, the
		// hand stays under the prefab instance that ApplyPart then destroys.
		string boneName = hand.parent.name;
		for(int i = 0; i < skin.bones.Length; i++){
			if(skin.bones[i].name == boneName){
				hand.SetParent(skin.bones[i], false);
				return;
			}
		}
	}

	public void SetRightHandTo(Gesture.HandType handType)
	{
		// Replaces the mesh on the hand's first child with one looked up in Data.Instance.handList
		// by type and side.
		handR.transform.GetChild(0).GetComponent<MeshFilter>().mesh = Data.Instance.handList.GetHandMeshOfType(handType, "right");
	}

	public void SetLeftHandTo(Gesture.HandType handType)
	{
		handL.transform.GetChild(0).GetComponent<MeshFilter>().mesh = Data.Instance.handList.GetHandMeshOfType(handType, "left");
	}
}
