/*
 * Switches a garage stats area between a full-stats panel and a part-stats panel according to the
 * State enum. Every change hides both panels first, then activates the one the current state
 * selects.
 */
using UnityEngine;

public class GarageMechStatsDisplay : MonoBehaviour {
    public GameObject fullStats;
    public GameObject partStats;
    public State state;

    int index = 0;

    /// <summary>
    /// Hiding before showing keeps at most one panel active after any state change.
    /// </summary>
    public void SetState(State state)
    {
        this.state = state;
        HideAllStats();
        DisplayStats();
    }

    public void Toggle()
    {
        int maxCount = 1;
        index++;
        if (index >= maxCount) index = 0;
        state = (State)index;
        HideAllStats();
        DisplayStats();
    }
	
	public void DisplayStats () {
        switch (state)
        {
            case State.Overall:
                fullStats.SetActive(true);
                break;
            case State.WeaponStats:
                partStats.SetActive(true);
                break;
        }
	}

    public void HideAllStats()
    {
        fullStats.SetActive(false);
        partStats.SetActive(false);
    }

    public enum State
    {
        Overall,
        WeaponStats,
        Description
    }
}
