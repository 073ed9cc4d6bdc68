/*
 * Asset with a map's preview sprite, display name, scene name and gravity vector.
 */
using UnityEngine;

public class MapData : ScriptableObject
{
	public Sprite previewSprite;
	public string displayName;
	public string sceneName;
	public Vector3 gravity = new Vector3(0, -196.4f, 0);
}
