/*
 * Chains LeanTween tweens, callbacks and groups of parallel tweens into a timed sequence. Pushed
 * tweens are paused, and Run resumes the first item. Each following tween gets a delay equal to
 * the summed durations before it plus its own delay. A callback becomes the completion handler of
 * the tween right before it, and a group counts only its first tween's duration.
 */
using System.Collections;
using UnityEngine;

public class LeanSequence {
	private ArrayList _actionList;

	public LeanSequence() {
		_actionList = new ArrayList ();
	}

	// Inserts to the front of the list
	public void PushFront(LTDescr tween) {
		tween.pause ();
		_actionList.Insert (0, tween);
	}
	public void PushFront(System.Action action) {
		_actionList.Insert (0, action);
	}
	public void PushFront(LTDescr[] spawn) {
		foreach (LTDescr ltd in spawn)
			ltd.pause ();
		_actionList.Insert (0, spawn);
	}

	// Inserts to the end of the list
	public void PushBack(LTDescr tween) {
		tween.pause ();
		_actionList.Add(tween);
	}
	public void PushBack(System.Action action) {
		_actionList.Add(action);
	}
	public void PushBack(params LTDescr[] spawn) {
		foreach (LTDescr ltd in spawn)
			ltd.pause ();
		_actionList.Add(spawn);
	}

	/// <summary>
	/// Items of any other type are ignored, and anything already in the list is run too.
	/// </summary>
	public void RunActions(params object[] stuff) {
		foreach (object o in stuff) {
			LTDescr tween = o as LTDescr;
			System.Action action = o as System.Action;
			LTDescr[] spawn = o as LTDescr[];

			if(tween != null)
				PushBack (tween);
			if(action != null)
				PushBack (action);
			if(spawn != null)
				PushBack (spawn);
		}

		Run ();
	}

	public void Run() {
		float sequenceDelay = 0f;

		for (int i = 0; i <= _actionList.Count - 1; i++) {
			LTDescr currentTween;
			System.Action currentAction;
			LTDescr[] currentSpawn;

			currentTween = _actionList[i] as LTDescr;
			currentAction = _actionList[i] as System.Action;
			currentSpawn = _actionList[i] as LTDescr[];

			if (i == 0) {
				if (currentSpawn != null)
					foreach (LTDescr spawnedTween in currentSpawn) {
						spawnedTween.resume ();
					}
				else if(currentTween != null)
					currentTween.resume ();
			}

			// A group stands in for its first tween when adding time and when attaching a
			// following callback.
			if(currentSpawn != null)
				currentTween = currentSpawn [0];

			object nextItem = i + 1 < _actionList.Count ? _actionList [i + 1] : null;
			LTDescr nextTween = nextItem as LTDescr;
			System.Action nextAction = nextItem as System.Action;
			LTDescr[] nextSpawn = nextItem as LTDescr[];
			
			if (currentTween != null) {
				sequenceDelay += currentTween.time;

				if(nextAction != null)
					currentTween.setOnComplete (nextAction);
			}

			if (nextTween != null) {
				// Example: with tweens of 1 s and 0.5 s followed by a third, the second gets a
				// delay of 1 and the third 1.5, each plus its own delay.
				nextTween.setDelay(sequenceDelay + nextTween.delay);
				nextTween.resume ();
			} else if (nextSpawn != null) {
				foreach (LTDescr nextInSpawn in nextSpawn) {
					nextInSpawn.setDelay (sequenceDelay + nextInSpawn.delay);
					nextInSpawn.resume ();
				}
			}
		}
	}
}
