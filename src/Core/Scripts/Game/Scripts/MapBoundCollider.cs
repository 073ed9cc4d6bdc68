/// <summary>
/// Forwards trigger enter and exit events to GameMain.MapBounds, picking the handler from the
/// boundsType set on this collider. Both events look up a player from the colliding object and do
/// nothing if MapBounds or the player is null. A Return zone reacts only on entry, because
/// OnTriggerExit has no Return branch.
/// </summary>
public class MapBoundCollider : UnityEngine.MonoBehaviour {
	public MapBoundCollider.BoundsType boundsType;

	private void OnTriggerEnter (UnityEngine.Collider collider) {
		if (GameMain.MapBounds != null) {
			Game.LocalPlayer player = GameMain.Players.GetPlayer (collider.gameObject);
			if (player != null) {
				if (this.boundsType == MapBoundCollider.BoundsType.Map) {
					GameMain.MapBounds.OnEnterMap (player);
				} else if (this.boundsType == MapBoundCollider.BoundsType.Hazard) {
					GameMain.MapBounds.OnEnterHazard (player);
				} else if (this.boundsType == MapBoundCollider.BoundsType.Ring) {
					GameMain.MapBounds.OnEnterRing (player);
				} else if (this.boundsType == MapBoundCollider.BoundsType.Return) {
					GameMain.MapBounds.OnEnterReturn (player);
				}
			}
		}
	}

	private void OnTriggerExit (UnityEngine.Collider collider) {
		if (GameMain.MapBounds != null) {
			Game.LocalPlayer player = GameMain.Players.GetPlayer (collider.gameObject);
			if (player != null) {
				if (this.boundsType == MapBoundCollider.BoundsType.Map) {
					GameMain.MapBounds.OnLeaveMap (player);
				} else if (this.boundsType == MapBoundCollider.BoundsType.Hazard) {
					GameMain.MapBounds.OnLeaveHazard (player);
				} else if (this.boundsType == MapBoundCollider.BoundsType.Ring) {
					GameMain.MapBounds.OnLeaveRing (player);
				}
			}
		}
	}

	/// <summary>
	/// Unity stores enum fields by their integer value, so reordering these members changes what
	/// colliders already set in the inspector resolve to.
	/// </summary>
	public enum BoundsType {
		Map,
		Ring,
		Hazard,
		Return
	}
}
