/*
 * Holds the win pose assets and finds one by id.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Archangel/Data/Win Pose List Data")]
public class WinPoseList : ScriptableObject
{
    public List<WinPose> winPoses;

    /// <summary>
    /// Linear scan that returns the first pose with a matching id, or null when none matches.
    /// </summary>
    public WinPose GetWinPoseByID(int id)
    {
        for (int i = 0; i < winPoses.Count; i++)
        {
            if (winPoses[i].id == id)
            {
                return winPoses[i];
            }
        }

        return null;
    }
}
