/*
 * Drives the tutorial as a sequence. An optional movement stage (basic, boosted, dodge/jump,
 * lock-on) is judged by accumulated input time and counts. Navigators follow, started one at a
 * time, then a timed return to the title. Every navigator receives NextNavigator as its completion
 * callback, so finishing one starts the next. Gameplay calls the public On... hooks through
 * Instance, and each hook is ignored unless its stage or a Tutorial01Combat navigator is current.
 * StartGlobalTutorial acts once; later calls return.
 */
using System;
using UnityEngine;

// Lives in the tutorial map: runs the movement checklist, then each navigator in turn,
// and hands them the gameplay hooks the mechs and weapons report.
public class GlobalTutorialHandler : MonoBehaviour
{
    public static GlobalTutorialHandler Instance;

    [Header("Movement Tutorial")]
    public Tutorial00MovementUI movementUI;
    public float moveDuration = 1f;
    public int dodgesToComplete = 2;

    [Header("Tutorial Navigators")]
    public TutorialNavigator[] navigators = new TutorialNavigator[0];

    [Header("Completion")]
    public float exitDelay = 3f;

    private enum MovementStage { None, Base, Boosted, Dodge, Lockon }

    private MovementStage movementStage = MovementStage.None;
    private float moveLeft, moveRight, moveForward, moveBack, moveUp;
    private int dodges, jumps;
    private bool hasLockedOn, hasLockedOff;
    /// <summary>
    /// -1 means no navigator has started; NextNavigator increments before reading, so its first
    /// call lands on index 0.
    /// </summary>
    private int navigatorIndex = -1;
    private bool started;

    private TutorialNavigator CurrentNavigator
    {
        // Null both before the first navigator and after the last, which NextNavigator treats as
        // the end of the tutorial.
        get { return navigatorIndex >= 0 && navigatorIndex < navigators.Length ? navigators[navigatorIndex] : null; }
    }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void StartGlobalTutorial()
    {
        if (started)
            return;
        started = true;

        // Every navigator gets the callback before any is started, so whichever one finishes
        // advances the sequence.
        foreach (TutorialNavigator navigator in navigators)
            navigator.Initialize(NextNavigator);

        if (movementUI != null)
        {
            movementUI.Initialize();
            SetMovementStage(MovementStage.Base);
        }
        else
        {
            // With no movement UI the movement stages are skipped and the first navigator starts
            // at once.
            NextNavigator();
        }
    }

    public void UpdateControlDisplay()
    {
        // movementUI is only touched while a movement stage is active, and a stage can only be set
        // when movementUI exists.
        if (movementStage != MovementStage.None)
            movementUI.ReinitializeDisplays();
        ToCombat(c => c.uiLink.ReinitializeDisplays());
    }

    #region Movement

    private void SetMovementStage(MovementStage stage)
    {
        movementStage = stage;
        // Timers reset on every stage change, so boosted movement must again reach moveDuration in
        // each direction.
        moveLeft = moveRight = moveForward = moveBack = moveUp = 0;

        if (stage == MovementStage.Base)
            movementUI.ShowBaseMovementList();
        else if (stage == MovementStage.Boosted)
            movementUI.ShowBoostedMovementList();
        else if (stage == MovementStage.Dodge)
            movementUI.ShowDodgeMovementList();
        else if (stage == MovementStage.Lockon)
            movementUI.ShowLockonMovementList();
    }

    private void CompleteMovement()
    {
        Debug.Log("Complete Movement Tutorial");
        movementStage = MovementStage.None;
        movementUI.HideAllLists();
        NextNavigator();
    }

    private void AddDirection(Vector3 moveDir, float time)
    {
        // Each axis is tested separately against 0.5, so a diagonal such as (0.7,0,0.7) adds time
        // to both forward and right in the same frame.
        if (moveDir.z > 0.5f) moveForward += time;
        if (moveDir.z < -0.5f) moveBack += time;
        if (moveDir.x > 0.5f) moveRight += time;
        if (moveDir.x < -0.5f) moveLeft += time;
    }

    /// <summary>
    /// True only when every given timer has reached moveDuration.
    /// </summary>
    private bool AllDone(params float[] times)
    {
        foreach (float time in times)
            if (time < moveDuration)
                return false;
        return true;
    }

    public void OnPlayerMovement(Vector3 moveDir, bool isBoosting)
    {
        if (movementStage == MovementStage.Base)
        {
            AddDirection(moveDir, Time.deltaTime);
            movementUI.UpdateMovement(moveLeft, moveRight, moveForward, moveBack, moveDuration);
            if (AllDone(moveLeft, moveRight, moveForward, moveBack))
                SetMovementStage(MovementStage.Boosted);
        }
        else if (movementStage == MovementStage.Boosted && isBoosting)
        {
            // Boosting with little or no horizontal input counts as rising; e.g. moveDir
            // (0.1,0,0.1) has magnitude about 0.14 and adds to moveUp instead of any direction.
            if (moveDir.magnitude < 0.25f)
                moveUp += Time.deltaTime;
            else
                AddDirection(moveDir, Time.deltaTime);
            movementUI.UpdateBoostMovement(moveLeft, moveRight, moveForward, moveBack, moveUp, moveDuration);
            if (AllDone(moveLeft, moveRight, moveForward, moveBack, moveUp))
            {
                // Counts are cleared here because SetMovementStage only resets the timers.
                dodges = jumps = 0;
                SetMovementStage(MovementStage.Dodge);
            }
        }
    }

    public void OnPlayerDodge()
    {
        if (movementStage != MovementStage.Dodge)
            return;
        dodges++;
        UpdateDodge();
    }

    public void OnPlayerJump()
    {
        if (movementStage != MovementStage.Dodge)
            return;
        jumps++;
        UpdateDodge();
    }

    private void UpdateDodge()
    {
        // Both bars use dodgesToComplete as their target; with 2, one dodge shows 0.5. Extra
        // presses give ratios above 1, passed on unchanged.
        movementUI.UpdateDodge((float)dodges / dodgesToComplete, (float)jumps / dodgesToComplete);
        if (dodges >= dodgesToComplete && jumps >= dodgesToComplete)
        {
            hasLockedOn = hasLockedOff = false;
            SetMovementStage(MovementStage.Lockon);
        }
    }

    public void OnPlayerLockon()
    {
        if (movementStage != MovementStage.Lockon)
            return;
        hasLockedOn = true;
        UpdateLock();
    }

    public void OnPlayerLockoff()
    {
        // Lock-off counts only after a lock-on, so releasing first does nothing.
        if (movementStage != MovementStage.Lockon || !hasLockedOn)
            return;
        hasLockedOff = true;
        UpdateLock();
    }

    private void UpdateLock()
    {
        movementUI.UpdateLock(hasLockedOn ? 1 : 0, hasLockedOff ? 1 : 0);
        if (hasLockedOn && hasLockedOff)
            CompleteMovement();
    }

    #endregion

    #region Navigators

    private void NextNavigator()
    {
        navigatorIndex++;
        if (CurrentNavigator != null)
        {
            CurrentNavigator.StartTutorial();
        }
        else
        {
            Debug.Log("Tutorial complete");
            // Invoke finds the method by its name string, so renaming ReturnToTitle breaks the
            // exit.
            Invoke("ReturnToTitle", exitDelay);
        }
    }

    private void ReturnToTitle()
    {
        GameMain.Instance.QuitGame();
    }

    private void ToCombat(Action<Tutorial01Combat> hook)
    {
        // Combat hooks reach the current navigator only when it is a Tutorial01Combat; otherwise
        // they are dropped silently.
        Tutorial01Combat combat = CurrentNavigator as Tutorial01Combat;
        if (combat != null)
            hook(combat);
    }

    public void OnMeleeNeutral() { ToCombat(c => c.OnMeleeNeutral()); }
    public void OnMeleeForward() { ToCombat(c => c.OnMeleeForward()); }
    public void OnMeleeBack() { ToCombat(c => c.OnMeleeBack()); }
    public void OnMeleeLeft() { ToCombat(c => c.OnMeleeLeft()); }
    public void OnMeleeRight() { ToCombat(c => c.OnMeleeRight()); }
    public void OnMeleeSpecial() { ToCombat(c => c.OnMeleeSpecial()); }
    public void OnHandShoot() { ToCombat(c => c.OnHandShoot()); }
    public void OnHandReload() { ToCombat(c => c.OnHandReload()); }
    public void OnShoulderShoot() { ToCombat(c => c.OnShoulderShoot()); }
    public void OnRearShoot() { ToCombat(c => c.OnRearShoot()); }

    #endregion
}
