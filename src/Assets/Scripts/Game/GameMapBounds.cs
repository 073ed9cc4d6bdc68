using UnityEngine;

namespace Game
{
	/// <summary>
	/// The zone flags are fields of this component, shared by all players. Each callback updates
	/// one flag and then re-evaluates only the player it was given.
	/// </summary>
	public class GameMapBounds : MonoBehaviour
	{
		// serialized
		public MapBoundCollider[] boundsColliders;
		public GameObject ringOutFX;

		// private
		private bool inHazard;
		/// <summary>
		/// Starts as inside map, ring and return zone, so nothing flashes before the first trigger.
		/// </summary>
		private bool inMap = true;
		private bool inRing = true;
		private bool inReturn = true;

		// initialization
		public void SetEnabled( bool val )
		{
			// Deactivating the collider objects stops their trigger callbacks, so no further
			// ring-outs come from them. Null entries are skipped.
			foreach( MapBoundCollider boundsCollider in boundsColliders )
			{
				if( boundsCollider != null )
				{
					boundsCollider.gameObject.SetActive( val );	
				}
			}
		}

		// collisions

		// map
		public void OnEnterMap( LocalPlayer player )
		{
			inMap = true;
			Evaluate( player );
		}

		public void OnLeaveMap( LocalPlayer player )
		{
			inMap = false;
			Evaluate( player );
		}


		// hazard
		public void OnEnterHazard( LocalPlayer player )
		{
			inHazard = true;
			Evaluate( player );
		}

		public void OnLeaveHazard( LocalPlayer player )
		{
			inHazard = false;
			Evaluate( player );
		}

		// ring
		public void OnEnterRing( LocalPlayer player )
		{
			inRing = true;
			Evaluate( player );
		}

		public void OnLeaveRing( LocalPlayer player )
		{
			inRing = false;
			Evaluate( player );
		}

		// return
		public void OnEnterReturn( LocalPlayer player )
		{
			inReturn = true;
			Evaluate( player );
		}

		public void OnLeaveReturn( LocalPlayer player )
		{
			inReturn = false;
			Evaluate( player );
		}

		// no collisions
		private void Evaluate( LocalPlayer player )
		{
			// Dead players are ignored, so a destroyed player isn't rung out again. Hazard beats
			// every other flag. Outside the return zone nothing happens at all. Inside it, being
			// in the map but out of the ring changes nothing either.
			PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();

			// key off everything, if the player is dead then no one cares
			if( playerHealth.Alive == false ) return;

			// grab warning overlay
			UIGameWarningOverlay playerWarningOverlay = player.gameObject.GetComponentInChildren<UIGameWarningOverlay>();

			// ring out if we've hit a hazard
			if( inHazard == true )
			{
				// translation: within hazard, falling
				if( playerWarningOverlay != null )
				{
					playerWarningOverlay.FlashHazard();
				}

				RingOut( player );
			}
			// otherwise if we're in a return scenario
			else if( inReturn == true )
			{
				// translation: outside of map, within ring
				if( !inMap && inRing )
				{
					if( playerWarningOverlay != null )
					{
						playerWarningOverlay.FlashRingIn();
					}
				}
				// translation: outside of map, outside of ring
				else if( !inMap && !inRing )
				{
					if( playerWarningOverlay != null )
					{
						playerWarningOverlay.FlashRingOut();
					}

					RingOut( player );
				}
				// translation: within map. fully inside, hopefully!
				// make sure the ring is inside too.
				else if( inMap && inRing )
				{
					if( playerWarningOverlay != null )
					{
						playerWarningOverlay.RemoveFlash();
					}
				}
			}
		}

		private void RingOut( LocalPlayer player )
		{
			// ring out player
			if( ringOutFX != null )
			{
				GameObject ringOutInstance = Instantiate( ringOutFX ) as GameObject;
				ringOutInstance.transform.position = player.gameObject.transform.position;
			}

			PlayerNetwork network = player.GetComponent<PlayerNetwork>();
			// The engine handles the actual ring-out. The effect above is visual only and
			// optional.
			network.Engine.OnRingOut( network.gameObject );
		}

	}

}
