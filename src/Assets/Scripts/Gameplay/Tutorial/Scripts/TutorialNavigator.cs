/*
 * Base tutorial step: Initialize adds a completion callback, again on each call, and StartTutorial
 * sets canUpdate.
 */
using System;
using UnityEngine;

public class TutorialNavigator : MonoBehaviour
{
    public Action onCompleteTutorial;
    public bool canUpdate;

    public virtual void Initialize(Action onCompleteTutorial)
    {
        this.onCompleteTutorial += onCompleteTutorial;
    }

    public virtual void StartTutorial()
    {
        canUpdate = true;
    }
}
