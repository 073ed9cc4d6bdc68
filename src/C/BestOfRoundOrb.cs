/*
 * Marker for one round in a best-of series; SetAsWin plays its shine animation and switches to the
 * active sprite.
 */
using UnityEngine;

public class BestOfRoundOrb : MonoBehaviour
{
	public Animator shineAnimation;
	public Sprite inactiveSprite;
	public Sprite activeSPrite;
	public UnityEngine.UI.Image image;

	public void SetAsWin()
	{
		shineAnimation.Play("RoundOrbShineAnimation");
		image.sprite = activeSPrite;
	}
}
