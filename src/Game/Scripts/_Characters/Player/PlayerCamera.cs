/*
 * Connects one player's camera and HUD to that player's components, and picks lock-on targets
 * among enemy players. Initialize must run once, after the PlayerNetwork, PlayerInput,
 * PlayerWeapon and PlayerMovement components are present on the same object. It sets up the
 * smoothed mouse, the game camera and the canvas widgets, subscribes to the target-cycling input
 * events, and leaves camera and canvas hidden. Target queries build a list of living, active enemy
 * players, optionally limited to those on screen. GetLockOnTarget then picks the one nearest the
 * screen centre, and the cycling handlers hand a neighbour to PlayerMovement.SetLockTarget.
 */
using System.Collections.Generic;
using Game;
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    /// <summary>
    /// Gates both target queries, and provides the frustum planes for the visibility test; AI
    /// players have it disabled.
    /// </summary>
    public Camera localCamera;
    /// <summary>
    /// Its mainCamera does every world-to-screen and world-to-viewport projection used for
    /// targeting.
    /// </summary>
    public UIGameCamera playerGameCamera;
    public UIGameCanvas playerGameCanvas;

    private PlayerNetwork playerNetwork;
    private PlayerInput playerInput;
    private PlayerWeapon playerWeapon;
    private PlayerMovement playerMovement;

    /// <summary>
    /// Subscribes with +=, so calling this more than once registers each target handler again and a
    /// single button press would cycle more than once.
    /// </summary>
    public void Initialize()
    {
        // get components
        playerNetwork = Utility.GetComponent<PlayerNetwork>(gameObject);
        playerInput = Utility.GetComponent<PlayerInput>(gameObject);
        playerWeapon = Utility.GetComponent<PlayerWeapon>(gameObject);
        playerMovement = Utility.GetComponent<PlayerMovement>(gameObject);

        // camera
        var playerNumber = playerNetwork.playerNumber;
        // The smoothed mouse gets the input source plus its own transform in both transform slots.
        playerGameCamera.smoothMouse.Initialize(playerGameCamera.smoothMouse.transform, playerInput, playerGameCamera.smoothMouse.transform);
        playerGameCamera.Initialize(transform);

        // canvas
        playerGameCanvas.statsDisplay.Initialize(playerNumber);
        playerGameCanvas.reticuleDisplay.Initialize();
        playerGameCanvas.hitPanelDisplay.Initialize(playerNumber);
        playerGameCanvas.weaponsDisplay.Initialize(playerWeapon);

        // events
        playerInput.onPrevTarget += OnNextTarget;
        playerInput.onNextTarget += OnPrevTarget;

        // game deactivated
        SetActive(false);

        // hide camera viewport if the player is not human
        if (!GameSession.Instance.IsHuman(playerNetwork.playerNumber))
            HideCameraViewport();
    }

    // camera and canvas
    public void SetActive(bool active)
    {
        playerGameCamera.gameObject.SetActive(active);
        playerGameCanvas.gameObject.SetActive(active);
    }

    // hides player viewport for AI players
    public void HideCameraViewport()
    {
        // Disabling the components does not deactivate objects, so this and SetActive act
        // independently of each other.
        localCamera.enabled = false;
        playerGameCamera.mainCamera.enabled = false;
    }

    // return the living enemies that are inside the camera view
    private List<Transform> GetVisibleTargets()
    {
        var list = new List<Transform>();

        // With no local camera the method returns an empty list, so lock-on finds nothing.
        if (localCamera != null)
        {
            // get the frustum planes
            var planes = GeometryUtility.CalculateFrustumPlanes(localCamera);

            // check for enemies
            var players = GameMain.Players.GetAllPlayers();
            foreach (var p in players)
            {
                // Skips the player that owns this camera.
                if (p.gameObject == gameObject)
                    continue;

                // inside the frustum
                var c = p.GetComponent<Collider>();
                // Players without a Collider are skipped; the AABB test passes even when only part
                // of the bounds lies inside the frustum.
                if (c != null && GeometryUtility.TestPlanesAABB(planes, c.bounds))
                {
                    // inside the viewport
                    Vector3 p2 = playerGameCamera.mainCamera.WorldToViewportPoint(p.gameObject.transform.position);
                    // Only the horizontal viewport coordinate of the player's pivot is tested; for
                    // example x = 1.2 lies past the right edge and is skipped.
                    if (p2.x > 1 || p2.x < 0)
                        continue;

                    var health = Utility.GetComponent<PlayerHealth>(p.gameObject);
                    if (health == null)
                        continue;

                    var network = Utility.GetComponent<PlayerNetwork>(p.gameObject);
                    if (network == null)
                        continue;

                    // Only living, active players on a different team are kept; players that lack
                    // PlayerHealth or PlayerNetwork were dropped above.
                    if (health.Alive && network.teamNumber != playerNetwork.teamNumber && p.gameObject.activeInHierarchy)
                        list.Add(c.transform);
                }
            }
        }

        return list;
    }

    // return all the players
    private List<Transform> GetValidTargets()
    {
        var list = new List<Transform>();

        // Returns an empty list when localCamera is null.
        if (localCamera != null)
        {
            // check for enemies
            var players = GameMain.Players.GetAllPlayers();
            foreach (var p in players)
            {
                if (p.gameObject == gameObject)
                    continue;

                var health = Utility.GetComponent<PlayerHealth>(p.gameObject);
                if (health == null)
                    continue;

                var network = Utility.GetComponent<PlayerNetwork>(p.gameObject);
                if (network == null)
                    continue;

                if (health.Alive && network.teamNumber != playerNetwork.teamNumber && p.gameObject.activeInHierarchy)
                    list.Add(p.gameObject.transform);
            }
        }

        return list;
    }

    // get the closest enemy to the center of the screen
    public Transform GetLockOnTarget(bool visibleOnly = false)
    {
        var closestTarget = (Transform)null;

        // get all enemies in view
        var list = visibleOnly ? GetVisibleTargets() : GetValidTargets();

        // get closest enemy from the center of the screen
        var closestScreenDistance = Mathf.Infinity;
        foreach (var t in list)
        {
            // The cast to Vector2 drops the depth component of the screen point, so only pixel
            // position matters.
            Vector2 screenPosition = playerGameCamera.mainCamera.WorldToScreenPoint(t.position);
            // Example: on a 1920x1080 screen the centre is (960, 540); a target drawn at (1000,
            // 570) lies 50 pixels away.
            Vector2 reticuleCenter = new Vector2(Screen.width / 2f, Screen.height / 2f);

            var screenDistance = Vector2.Distance(reticuleCenter, screenPosition);

            // Strict less-than keeps the earlier entry when two distances tie; if the list is
            // empty the method returns null.
            if (screenDistance < closestScreenDistance)
            {
                closestTarget = t;
                closestScreenDistance = screenDistance;
            }
        }

        return closestTarget;
    }

    private void OnNextTarget()
    {
        // Does nothing unless PlayerMovement is currently locked on.
        if (!playerMovement.isLockedOn)
            return;

        // get the list of players
        var list = GetVisibleTargets();

        // cache lock target
        var lockTarget = playerMovement.GetLockTarget().position;
        // The current target goes into screen space so its x can be compared with the x of each
        // candidate.
        lockTarget = playerGameCamera.mainCamera.WorldToScreenPoint(lockTarget);

        // find the first one on the left
        foreach (var t in list)
        {
            // don't check the middle
            if (playerMovement.GetLockTarget() == t)
                continue;

            var potentialTarget = playerGameCamera.mainCamera.WorldToScreenPoint(t.position);
            if (potentialTarget.x < lockTarget.x)
            {
                playerMovement.SetLockTarget(t);
                break;
            }
        }
    }

    private void OnPrevTarget()
    {
        // Does nothing unless PlayerMovement is currently locked on.
        if (!playerMovement.isLockedOn)
            return;

        // get the list of players
        var list = GetVisibleTargets();

        // cache lock target
        var lockTarget = playerMovement.GetLockTarget().position;
        lockTarget = playerGameCamera.mainCamera.WorldToScreenPoint(lockTarget);

        // find the first one on the right
        foreach (var t in list)
        {
            // don't check the middle
            if (playerMovement.GetLockTarget() == t)
                continue;

            var potentialTarget = playerGameCamera.mainCamera.WorldToScreenPoint(t.position);
            if (potentialTarget.x > lockTarget.x)
            {
                playerMovement.SetLockTarget(t);
                break;
            }
        }
    }
}
