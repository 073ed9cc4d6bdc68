/*
 * Holds the ordered horde level presets and the kill count for the current wave, and sequences
 * waves with timed coroutines. Initialize loads the presets and sets the first target.
 * DelayedFirstWave waits, shows a wave or boss warning, waits again, then raises onStartLevel.
 * Each horde death is counted; when the count reaches the target, DelayedWaveSpawn shows the clear
 * message, removes enemies, advances the level, recomputes the target, warns, and raises
 * onLevelCleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	public class HordeLevelTracker:MonoBehaviour
	{
		private const string HORDE_LEVEL_DATA_LOCATION = "Data/HordeLevels";

		public HordeLevelPreset[] hordeLevels;

		/// <summary>
		/// The kill target is totalSpawns plus the guaranteed spawns plus one for each extra
		/// player, mirroring how GameLogicHorde spawns a wave.
		/// </summary>
		public int hordePlayersToDie;
		public int hordePlayersDied;
		public int hordeIndex;
		/// <summary>
		/// Counts across all waves and is never reset, unlike hordePlayersDied.
		/// </summary>
		public int hordeTotalKills;
		public System.Action onLevelCleared;
		public System.Action onStartLevel;

		private GamePlayers gamePlayers;
		private Coroutine waveSpawnCoroutine;

		public void OnHordePlayerDied()
		{
			hordePlayersDied++;
			hordeTotalKills++;
			Debug.Log("DETECT on horde player died , " + hordePlayersDied + "/" + hordePlayersToDie + " @ Horde Level  " + hordeIndex);
			// Exact equality means reaching the target starts the next-wave coroutine once; later
			// deaths in the same wave push the count past it.
			if(hordePlayersToDie == hordePlayersDied)
			{
				OnWaveDied();
			}
		}

		public void OnWaveDied()
		{
			waveSpawnCoroutine = StartCoroutine(DelayedWaveSpawn());
		}

		public void InterruptDelayedWaveSpawn()
		{
			// Only the next-wave coroutine is stored, so a first-wave coroutine still waiting is
			// not stopped here.
			if (waveSpawnCoroutine != null) {
				StopCoroutine(waveSpawnCoroutine);
				waveSpawnCoroutine = null;
			}
			gamePlayers.DeactivateHordeWarning ();
		}

		public void Initialize(GamePlayers gamePlayers)
		{
			this.gamePlayers = gamePlayers;
			LoadHordeLevels ();
			// For example, 4 random plus 1 guaranteed with 2 players gives a target of 6.
			hordePlayersToDie = hordeLevels[hordeIndex].totalSpawns + hordeLevels [hordeIndex].guaranteedSpawn.Length;
			if (GameSession.Instance.totalPlayers > 1) {
				hordePlayersToDie += GameSession.Instance.totalPlayers - 1;
			}
		}

		public HordeLevelPreset GetCurrentLevel()
		{
			return hordeLevels [hordeIndex];
		}

		private void LoadHordeLevels()
		{
			hordeLevels = Resources.LoadAll<HordeLevelPreset>(HORDE_LEVEL_DATA_LOCATION);
			List<HordeLevelPreset> hordeLevelList = new List<HordeLevelPreset> ();
			for (int i = 0; i < hordeLevels.Length; i++) {
				// A preset is kept only if its levelIndex equals its position in the loaded array.
				// Loaded indices 0, 1, 3 keep 0 and 1 and drop 3, since 3 sits at position 2.
				if (hordeLevels [i].levelIndex == i) {
					hordeLevelList.Add (hordeLevels[i]);
					Debug.Log (i);
				}
			}
			hordeLevels = hordeLevelList.ToArray ();


		}

		public void DelayedFirstWave()
		{
			StartCoroutine (DelayedFirstWaveSpawnCoroutine ());
		}

		IEnumerator DelayedFirstWaveSpawnCoroutine()// Initial
		{
			float waitTime = 1.5f;
			yield return new WaitForSeconds (waitTime);

			// The count and target are reset after the countdown delay, so the first wave's target
			// starts fresh.
			hordePlayersDied = 0;
			hordePlayersToDie = hordeLevels[hordeIndex].totalSpawns + hordeLevels [hordeIndex].guaranteedSpawn.Length;
			if (GameSession.Instance.totalPlayers > 1) {
				hordePlayersToDie += GameSession.Instance.totalPlayers - 1;
			}

			if (GetCurrentLevel().isBossLevel) 
			{
				gamePlayers.ActivateHordeBossWarning ();
			}
			else 
			{ 
				gamePlayers.ActiavteHordeWaveWarning(); 
			}

			yield return new WaitForSeconds (waitTime);

			gamePlayers.DeactivateHordeWarning ();

			if (onStartLevel != null) {
				onStartLevel ();
			}
		}


		IEnumerator DelayedWaveSpawn()
		{
			float waitTime = 1.5f;
			gamePlayers.ActivateWaveClearMessage ();
			yield return new WaitForSeconds (waitTime);
			gamePlayers.DeactivateHordeWarning ();
			gamePlayers.ClearAllHordePlayers ();
			yield return new WaitForSeconds (waitTime);
			hordeIndex++;
			// Clamps to the last preset, so after the final level is cleared that level repeats;
			// with 5 levels the index stays at 4.
			if (hordeIndex >= hordeLevels.Length) {
				hordeIndex = hordeLevels.Length - 1;
			}

			hordePlayersDied = 0;
			hordePlayersToDie = hordeLevels[hordeIndex].totalSpawns + hordeLevels [hordeIndex].guaranteedSpawn.Length;
			if (GameSession.Instance.totalPlayers > 1) {
				hordePlayersToDie += GameSession.Instance.totalPlayers - 1;
			}

			if (GetCurrentLevel().isBossLevel) 
			{ 
				gamePlayers.ActivateHordeBossWarning(); 
			}
			else 
			{ 
				gamePlayers.ActiavteHordeWaveWarning(); 
			}

			yield return new WaitForSeconds (waitTime);

			gamePlayers.DeactivateHordeWarning ();

			if (onLevelCleared != null) {
				onLevelCleared ();
			}
		}
	}
}
