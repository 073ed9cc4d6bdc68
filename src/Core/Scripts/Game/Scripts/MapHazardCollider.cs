/*
 * Reports every trigger entry and exit to MapBounds as a hazard event, passing GetPlayer's result
 * through without the null check MapBoundCollider makes.
 */
using UnityEngine;

public class MapHazardCollider : MonoBehaviour
{

  void OnTriggerEnter(Collider collider)
  {
    if (GameMain.MapBounds != null)
    {
      GameMain.MapBounds.OnEnterHazard(GameMain.Players.GetPlayer(collider.gameObject));
    }
  }

  void OnTriggerExit(Collider collider)
  {
    if (GameMain.MapBounds != null)
    {
      GameMain.MapBounds.OnLeaveHazard(GameMain.Players.GetPlayer(collider.gameObject));
    }
  }
}
