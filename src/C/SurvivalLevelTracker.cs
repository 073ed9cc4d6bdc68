/*
 * Chooses the survival mechs in turn and times the gaps between them. Initialize loads every
 * HordeMechPreset from the survival presets resource folder and picks the first. Each kill raises
 * mechsBeaten and picks the next preset, with a difficulty based on that count; after a warning
 * sequence, onLevelCleared is raised. The first wave instead raises onStartLevel 1.5 seconds after
 * DelayedFirstWave is called.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Game
{
    public class SurvivalLevelTracker : MonoBehaviour
    {
        const string PRESET_DATA_LOCATION = "Data/MechPresets/SurvivalPresets";
        public HordeMechPreset[] possibleSpawns;
        public HordeMechPreset activePreset;

        /// <summary>
        /// Sizes of the difficulty bands, which GetDifficulty sums in order; every mech past the
        /// Hard band is Insane.
        /// </summary>
        public int casualMechs = 1;
        public int easyMechs = 1;
        public int normalMechs = 1;
        public int hardMechs = 1;
        public int insaneMechs;

        public int mechsBeaten = 0;

        public Action onStartLevel;
        public Action onLevelCleared;

        public void Initialize()
        {
            LoadHordeLevels();
        }

        void LoadHordeLevels()
        {
            // An empty folder leaves possibleSpawns empty, and the pick in ModifyNextPreset then
            // fails with an index error.
            possibleSpawns = Resources.LoadAll<HordeMechPreset>(PRESET_DATA_LOCATION);

            ModifyNextPreset();
        }

        public void OnSurvivalBotKilled()
        {
            // The count goes up before the pick, so the next mech's difficulty includes this kill.
            mechsBeaten++;
            ModifyNextPreset();
            StartCoroutine(DelayedWaveSpawn());
        }

        /// <summary>
        /// computerLevel is written on the loaded asset, not on a copy, so a preset that is picked
        /// again is overwritten again.
        /// </summary>
        public void ModifyNextPreset()
        {
            activePreset = possibleSpawns[UnityEngine.Random.Range(0, possibleSpawns.Length)];
            activePreset.computerLevel = GetDifficulty();
        }

        /// <summary>
        /// Bands are cumulative and inclusive, and the first one includes 0. With all four counts
        /// at 1, 0 or 1 beaten gives Casual, 2 Easy, 3 Normal, 4 Hard, and 5 or more Insane.
        /// </summary>
        public ComputerLevel GetDifficulty()
        {
            ComputerLevel out_difficulty = ComputerLevel.None;

            if (mechsBeaten <= casualMechs)
            {
                out_difficulty = ComputerLevel.Casual;
            }
            else if (mechsBeaten <= casualMechs + easyMechs)
            {
                out_difficulty = ComputerLevel.Easy;
            }
            else if (mechsBeaten <= casualMechs + easyMechs + normalMechs)
            {
                out_difficulty = ComputerLevel.Normal;
            }
            else if (mechsBeaten <= casualMechs + easyMechs + normalMechs + hardMechs)
            {
                out_difficulty = ComputerLevel.Hard;
            }
            else
            {
                out_difficulty = ComputerLevel.Insane;
            }

            return out_difficulty;
        }

        public void DelayedFirstWave()
        {
            StartCoroutine(DelayedFirstWaveSpawnCoroutine());
        }

        /// <summary>
        /// WaitForSeconds uses scaled time, so a lower timeScale also delays the wave.
        /// </summary>
        IEnumerator DelayedFirstWaveSpawnCoroutine()
        {
            float waitTime = 1.5f;
            yield return new WaitForSeconds(waitTime);

            if (onStartLevel != null)
            {
                onStartLevel();
            }
        }

        /// <summary>
        /// Waits 1.5 seconds, shows the boss warning for 1.5 seconds, hides it and then raises
        /// onLevelCleared, about 3 seconds after the kill.
        /// </summary>
        IEnumerator DelayedWaveSpawn()
        {
            float waitTime = 1.5f;
            yield return new WaitForSeconds(waitTime);

            GameMain.Players.ActivateHordeBossWarning();

            yield return new WaitForSeconds(waitTime);

            GameMain.Players.DeactivateHordeWarning();

            if (onLevelCleared != null)
            {
                onLevelCleared();
            }
        }
    }
}
