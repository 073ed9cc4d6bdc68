using System.Collections.Generic;
using UnityEngine;

public class SpawnPoints : MonoBehaviour
{
    private List<Transform> slots;
    private bool[] taken;

    public void Initialize()
    {
        slots = new List<Transform>();
        foreach (Transform child in transform)
        {
            slots.Add(child);
        }
        taken = new bool[slots.Count];
    }

    // Each team starts looking at its own slot (team 1 at the first child), then takes the next free one.
    public Transform GetFreeSlot(int team)
    {
        int first = team > 0 ? (team - 1) % slots.Count : 0;
        for (int i = 0; i < slots.Count; i++)
        {
            int slot = (first + i) % slots.Count;
            if (!taken[slot])
            {
                taken[slot] = true;
                return slots[slot];
            }
        }
        return slots[first];
    }

    public Transform GetLiterallyAnySlot()
    {
        return slots[Random.Range(0, slots.Count)];
    }
}
