/*
 * Counts the player's combat inputs through a staged tutorial and reports each move's progress to
 * the linked UI. Each input callback raises its own counter only while its stage is current. It
 * flags the move once the count reaches attacksToComplete, sends count/attacksToComplete to
 * uiLink, then re-checks the stage. When every move of a stage is flagged, the stage advances and
 * the UI shows the next checklist. After the aux stage, the lists are hidden, input is shut off
 * and the completion callbacks run. Initialize wires the callback and prepares uiLink, and
 * StartTutorial opens the melee checklist.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial01Combat : TutorialNavigator
{
	#region Fields

    /// <summary>
    /// Stage order driven by EvalTutorialProgress: transitions here go melee to handRanged to
    /// auxRanged to complete.
    /// </summary>
    public enum CombatTutorialProgress
    {
        melee,
        specials,
        handRanged,
        auxRanged,
        complete
    }
	
	#endregion

	#region Variables
    /// <summary>
    /// Current stage, starting at the inspector value (melee is the enum default); only the
    /// OnComplete methods move it forward, and each callback acts only while its own stage is
    /// current.
    /// </summary>
    public CombatTutorialProgress tutorialProgress;
    [SerializeField]
    int attacksToComplete;
    public Tutorial01CombatUI uiLink;

    /// <summary>
    /// Each flag/counter pair tracks one move: the counter keeps rising past the target, while the
    /// flag, once true, is never cleared here.
    /// </summary>
    [Header("Melee Wep")]
    [SerializeField]
    bool hasAtkForward;
    [SerializeField]
    int atksForward = 0;

    [SerializeField]
    bool hasAtkBack;
    [SerializeField]
    int atksBack = 0;

    [SerializeField]
    bool hasAtkLeft;
    [SerializeField]
    int atksLeft = 0;

    [SerializeField]
    bool hasAtkRight;
    [SerializeField]
    int atksRight;

    [SerializeField]
    bool hasAtkNeutral;
    [SerializeField]
    int atksNeutral = 0;
    
    [SerializeField]
    bool hasMeleeSpecial;
    [SerializeField]
    int meleeSpecials = 0;

    [Header("Ranged Wep")]
    [SerializeField]
    bool hasShoot;
    [SerializeField]
    int atksShoot = 0;

    [SerializeField]
    bool hasReloaded;
    [SerializeField]
    int timesReloaded = 0;

    [Header("Aux Weapons")]
    [SerializeField]
    bool hasAtkShoulder;
    [SerializeField]
    int atksShoulder = 0;

    [SerializeField]
    bool hasAtkRear;
    [SerializeField]
    int atksRear = 0;

    public static Tutorial01Combat _instance;

    #endregion

    public override void Initialize(Action onCompleteTutorial)
    {
        // Subscribed with +=, so calling Initialize twice makes the completion callback run twice.
        this.onCompleteTutorial += onCompleteTutorial;
        uiLink.Initialize();
        uiLink.HideAllLists();
    }

    public override void StartTutorial ()
    {
        base.StartTutorial();
        uiLink.ShowMeleeList();
        Debug.Log("Start Combat Tutorial");
    }

    #region Input Callbacks

    /// <summary>
    /// Example with attacksToComplete 3: the third call sets meleeSpecials to 3, flags the move and
    /// sends 1.0 to the UI; a fourth sends about 1.33, since the count is not capped. Calls outside
    /// the melee stage, or after CompleteTutorial clears canUpdate, change nothing.
    /// </summary>
    public void OnMeleeSpecial()
    {
        if (canUpdate == false) return;
        if (tutorialProgress == CombatTutorialProgress.melee)
        {
            meleeSpecials++;
            if (meleeSpecials >= attacksToComplete)
            {
                hasMeleeSpecial = true;
            }
            uiLink.OnMeleeSpecial(((float)meleeSpecials) / ((float)attacksToComplete));
            EvalTutorialProgress();
        }
    }

    /// <summary>
    /// Same pattern as OnMeleeSpecial; the callbacks below differ only in counter, flag, required
    /// stage and UI method.
    /// </summary>
    public void OnMeleeForward()
    {
        if (canUpdate == false) return;
        if (tutorialProgress == CombatTutorialProgress.melee)
        {
            atksForward++;
            if (atksForward >= attacksToComplete)
            {
                hasAtkForward = true;
            }
            uiLink.OnMeleeForward(((float)atksForward) / ((float)attacksToComplete));
            EvalTutorialProgress();
        }
    }

    public void OnMeleeBack()
    {
        if (canUpdate == false) return;
        if (tutorialProgress == CombatTutorialProgress.melee)
        {
            atksBack++;
            if (atksBack >= attacksToComplete)
            {
                hasAtkBack = true;
            }
            uiLink.OnMeleeBack(((float)atksBack) / ((float)attacksToComplete));
            EvalTutorialProgress();
        }
    }

    public void OnMeleeLeft()
    {
        if (canUpdate == false) return;
        if (tutorialProgress == CombatTutorialProgress.melee)
        {
            atksLeft++;
            if (atksLeft >= attacksToComplete)
            {
                hasAtkLeft = true;
            }
            uiLink.OnMeleeLeft(((float)atksLeft) / ((float)attacksToComplete));
            EvalTutorialProgress();
        }
    }

    public void OnMeleeRight()
    {
        if (canUpdate == false) return;
        if (tutorialProgress == CombatTutorialProgress.melee)
        {
            atksRight++;
            if (atksRight >= attacksToComplete)
            {
                hasAtkRight = true;
            }
            uiLink.OnMeleeRight(((float)atksRight) / ((float)attacksToComplete));
            EvalTutorialProgress();
        }
    }

    public void OnMeleeNeutral()
    {
        if (canUpdate == false) return;
        if (tutorialProgress == CombatTutorialProgress.melee)
        {
            atksNeutral++;
            if (atksNeutral >= attacksToComplete)
            {
                hasAtkNeutral = true;
            }
            uiLink.OnMeleeNeutral(((float)atksNeutral) / ((float)attacksToComplete));
            EvalTutorialProgress();
        }
    }

    /// <summary>
    /// Counts only in the handRanged stage, so shots made during the melee stage do not carry over.
    /// </summary>
    public void OnHandShoot()
    {
        if (canUpdate == false) return;
        if (tutorialProgress == CombatTutorialProgress.handRanged)
        {
            atksShoot++;
            if (atksShoot >= attacksToComplete)
            {
                hasShoot = true;
            }
            uiLink.OnHandShoot(((float)atksShoot) / ((float)attacksToComplete));
            EvalTutorialProgress();
        }
    }

    public void OnHandReload()
    {
        if (canUpdate == false) return;
        if (tutorialProgress == CombatTutorialProgress.handRanged)
        {
            timesReloaded++;
            if (timesReloaded >= attacksToComplete)
            {
                hasReloaded = true;
            }
            uiLink.OnHandReload(((float)timesReloaded) / ((float)attacksToComplete));
            EvalTutorialProgress();
        }
    }

    /// <summary>
    /// Counts only in the auxRanged stage.
    /// </summary>
    public void OnShoulderShoot()
    {
        if (canUpdate == false) return;
        if (tutorialProgress == CombatTutorialProgress.auxRanged)
        {
            atksShoulder++;
            if (atksShoulder >= attacksToComplete)
            {
                hasAtkShoulder = true;
            }
            uiLink.OnShoulderShoot(((float)atksShoulder) / ((float)attacksToComplete));
            EvalTutorialProgress();
        }
    }

    public void OnRearShoot()
    {
        if (canUpdate == false) return;
        if (tutorialProgress == CombatTutorialProgress.auxRanged)
        {
            atksRear++;
            if (atksRear >= attacksToComplete)
            {
                hasAtkRear = true;
            }
            uiLink.OnRearShoot(((float)atksRear) / ((float)attacksToComplete));
            EvalTutorialProgress();
        }
    }

    #endregion 

    /// <summary>
    /// Checks only the current stage's flags, so a stage ends on the input that sets its last flag.
    /// Because each completion moves the stage forward, each transition fires at most once. The
    /// complete stage has no case and does nothing.
    /// </summary>
    void EvalTutorialProgress()
    {
        switch (tutorialProgress)
        {
            case CombatTutorialProgress.melee:
                if (hasAtkForward && hasAtkBack && hasAtkLeft && hasAtkRight && hasAtkNeutral && hasMeleeSpecial)
                {
                    OnCompleteMelee();
                }
                break;

            case CombatTutorialProgress.handRanged:
                if (hasShoot && hasReloaded)
                {
                    OnCompleteRanged();
                }
                break;

            case CombatTutorialProgress.auxRanged:
                if (hasAtkShoulder && hasAtkRear)
                {
                    OnCompleteAux();
                }
                break;
        }
    }

    /// <summary>
    /// From here on, melee callbacks fail their stage check and are ignored.
    /// </summary>
    void OnCompleteMelee()
    {
        tutorialProgress = CombatTutorialProgress.handRanged;
        uiLink.ShowRangedList();
    }

    void OnCompleteRanged()
    {
        tutorialProgress = CombatTutorialProgress.auxRanged;
        uiLink.ShowAuxList();
    }

    void OnCompleteAux()
    {
        tutorialProgress = CombatTutorialProgress.complete;
        CompleteTutorial();
    }

    /// <summary>
    /// Clearing canUpdate makes every callback return at once afterwards; the null check avoids
    /// invoking a delegate with no subscribers.
    /// </summary>
    void CompleteTutorial()
    {
        Debug.Log("Complete Movement Tutorial");
        uiLink.HideAllLists();

        canUpdate = false;
        if (onCompleteTutorial != null)
        {
            onCompleteTutorial();
        }
    }
}
