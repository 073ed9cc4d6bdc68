/*
 * Keeps the survival team score as a running float sum of the damage reported to it.
 */
using UnityEngine;

namespace Game
{
    public class SurvivalScoreTracker : MonoBehaviour
    {
        public float teamScore ;

        public void OnSurvivalEnemyDamaged(float damageTaken)
        {
            teamScore += damageTaken;
        }
    }
}
