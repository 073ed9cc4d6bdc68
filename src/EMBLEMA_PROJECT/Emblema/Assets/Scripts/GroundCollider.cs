/*
 * Tracks whether the player is touching the floor, using trigger callbacks filtered to objects
 * tagged "Floor". The isGrounded flag gates each callback, so entering and leaving only act on a
 * real change of state. Each change is pushed to PlayerPhysics through SetGrounded. Landing and
 * take-off also switch the dust and spark emitters and play the jump dust. Landing can trigger a
 * landing animation.
 */
using UnityEngine;

public class GroundCollider : MonoBehaviour {

    [Header("Physics")]
    public bool isGrounded;
    public PlayerPhysics playerPhysics;
    public PlayerAnimation playerAnimation;

    [Header("Particle Effects")]
    public Transform dust;
    public ParticleSystem dustJump;
    public ParticleSystem dustMove;
    public ParticleSystem sparkMove;

	void Update () {
        // Resets the dust transform's up axis to world up every frame, so the dust stays upright
        // however the parent is tilted.
        dust.transform.up = Vector3.up;
	}

    void OnTriggerEnter(Collider col)
    {
        // Ignores entries while already grounded, so overlapping a second floor collider does not
        // replay the landing effects.
        if (isGrounded)
        {
            return;
        }

        if (col.gameObject.tag != "Floor")
        {
            return;
        }

        dustJump.Play();
        var dMove = dustMove.emission;
        dMove.enabled = true;
        var sMove = sparkMove.emission;
        sMove.enabled = true;

        isGrounded = true;
        playerPhysics.SetGrounded(true);

        // The "loseLand" animation only plays if layer 0 is in one of these two named states, so
        // landing during any other state leaves that animation running.
        if( playerAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName("BaseMovementTree")
            ||  playerAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName("YBlendTree") )
        {
            playerAnimation.PlayOverrideableAnimation("loseLand", 0.0f);
        }

    }

    /// <summary>
    /// Re-grounds the player without effects. This covers leaving one floor collider while still
    /// overlapping another, where OnTriggerExit has already cleared the flag.
    /// </summary>
    void OnTriggerStay(Collider col)
    {
        if(isGrounded)
        {
            return;
        }

        if (col.gameObject.tag != "Floor")
        {
            return;
        }

        isGrounded = true;
        playerPhysics.SetGrounded(true);
    }

    void OnTriggerExit(Collider col)
    {
        if(!isGrounded)
        {
            return;
        }

        if (col.gameObject.tag != "Floor")
        {
            return;
        }

        dustJump.Play();
        var dMove = dustMove.emission;
        dMove.enabled = false;
        var sMove = sparkMove.emission;
        sMove.enabled = false;

        isGrounded = false;
        playerPhysics.SetGrounded(false);
    }
}
