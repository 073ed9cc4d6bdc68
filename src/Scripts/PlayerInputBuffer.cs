/*
 * Holds one pending weapon press or trick while the player's animation cannot blend, and replays
 * it through PlayerWeapon once PlayerAnimation.canBlendAnimations turns true. BufferPress and
 * BufferTrick store a BufferedCommand and zero the timer, and Update either fires and clears it or
 * ages it until bufferDuration runs out. Only one command is held at a time, so buffering a
 * different weapon replaces the older command.
 */
using UnityEngine;
public class PlayerInputBuffer : MonoBehaviour {

	/// <summary>
	/// Seconds a command may wait. With 0.5 and frames of about 0.0167 s, Update drops the command
	/// after roughly 30 frames.
	/// </summary>
	public float bufferDuration = 0.5f;

	float bufferTimer;

	private PlayerWeapon playerWeapon;
	private PlayerAnimation playerAnimation;
	private PlayerMovement playerMovement;

	private BufferedCommand bufferedCommand;

	class BufferedCommand {
		public WeaponBase weapon;
		public PlayerWeapon.ActiveWeapon weaponType;
        public bool trick;

		public BufferedCommand() {
			Reset ();
		}

		/// <summary>
		/// Checks only animator layer 0's current state against each name in
		/// Data.Instance.unbufferableAnimations, and returns true on the first match.
		/// </summary>
		public bool IsPlayingUnbufferableAnimation(PlayerAnimation playerAnimation) {
			foreach (string s in Data.Instance.unbufferableAnimations) {
				if (playerAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName(s)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// When either gate fails the command is not retried, because Update clears the buffer
		/// right after calling this, so a command reached outside Neutral movement is dropped.
		/// </summary>
		public void Invoke(PlayerWeapon playerWeapon, PlayerMovement playerMovement, PlayerAnimation playerAnimation) {
			if (!playerAnimation.canBlendAnimations) {
				return;
			}
			if (playerMovement.movementState != PlayerMovement.MovementState.Neutral) {
				return;
			}

            if (!trick) {
                playerWeapon.OnPressWeapon(weapon, weaponType);
            } else { 
                playerWeapon.OnPressWeaponTrick(weapon, weaponType);
            }
		}

		public void Reset() {
			weapon = null;
			weaponType = PlayerWeapon.ActiveWeapon.None;
            trick = false;
		}

		public override string ToString() {
			string s = "BufferedCommand";
			s += " weapon:" + (weapon != null ? weapon.gameObject.name : "(none)") + " trick:" + trick.ToString();
			return s;
        }
	}

	void Start () {
		playerAnimation = GetComponent<PlayerAnimation> ();
		playerWeapon = GetComponent<PlayerWeapon>();
		playerMovement = GetComponent<PlayerMovement>();
	}

	/// <summary>
	/// Stores nothing and returns false when the same weapon is already buffered, which keeps
	/// repeated presses from restarting the timer, or when the animation can already blend. True
	/// means a command was stored.
	/// </summary>
	public bool BufferPress(WeaponBase weapon, PlayerWeapon.ActiveWeapon active) {
		if (bufferedCommand != null && bufferedCommand.weapon == weapon) {
			return false;
		}

		if (playerAnimation.canBlendAnimations) {
			return false;
		}

		if (playerMovement.movementState == PlayerMovement.MovementState.Neutral && playerAnimation.canBlendAnimations) {
			return false;
		}

		// Buffer the command
		bufferedCommand = new BufferedCommand ();
		bufferedCommand.weapon = weapon;
		bufferedCommand.weaponType = active;
        bufferedCommand.trick = false;
		bufferTimer = 0;

		return true;
	}

    /// <summary>
    /// Follows the same rules as BufferPress, but the stored command goes to OnPressWeaponTrick
    /// instead.
    /// </summary>
    public bool BufferTrick(WeaponBase weapon, PlayerWeapon.ActiveWeapon active) {
        if (bufferedCommand != null && bufferedCommand.weapon == weapon) {
            return false;
        }

        if (playerAnimation.canBlendAnimations) {
            return false;
        }

        if (playerMovement.movementState == PlayerMovement.MovementState.Neutral && playerAnimation.canBlendAnimations) {
            return false;
        }

        // Buffer the command
        bufferedCommand = new BufferedCommand();
        bufferedCommand.weapon = weapon;
        bufferedCommand.weaponType = active;
        bufferedCommand.trick = true;

        bufferTimer = 0;

        return true;
    }

    /// <summary>
    /// Clears the buffer only when the pending weapon uses HoldAndRelease control, so releasing the
    /// button cancels a held press that has not fired yet.
    /// </summary>
    public bool BufferRelease(WeaponBase weapon, PlayerWeapon.ActiveWeapon active) {
		if (bufferedCommand != null && bufferedCommand.weapon != null && bufferedCommand.weapon.Get<WeaponControl> ().controlType == WeaponControl.Type.HoldAndRelease) {
			Reset ();
		}

		return false;
	}

	public void Reset() {
		bufferedCommand = null;
		bufferTimer = 0;
	}

	void Update () {
		if (bufferedCommand != null) {
			// The command fires on the first frame blending is allowed, and Reset follows so the
			// command runs once.
			if (playerAnimation.canBlendAnimations) {
				bufferedCommand.Invoke(playerWeapon, playerMovement, playerAnimation);
				Reset ();
			} else {
				bufferTimer += Time.deltaTime;

				// Reset if the command was left in the buffer for too long
				if (bufferTimer >= bufferDuration) {
					Reset();
				}
			}
		}
	}
}
