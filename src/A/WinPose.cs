/*
 * Asset for a win pose with the same fields as Gesture: an animation name, weapon hide flags and a
 * hand pose per side.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Data/Win Pose Data")]
public class WinPose : ScriptableObject
{
    public int id;
    public string displayName;
    public string animationName;
    public bool hideRightWeapon;
    public bool hideLeftWeapon;
    public Gesture.HandType leftHandType;
    public Gesture.HandType rightHandType;
}
