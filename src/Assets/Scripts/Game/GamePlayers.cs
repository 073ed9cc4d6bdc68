/*
 * Keeps the roster of players in a match and runs bulk operations over it. Initialize creates the
 * collections, prepares the spawn points and spawns a mech for each session slot 1 to 4 that has a
 * mech profile. RegisterPlayer and RegisterHordePlayer record players by id in dictionaries, and
 * after each insert the matching sorted list is rebuilt so it holds the dictionary values ordered
 * by id. Most other methods walk sortedPlayers, skipping destroyed GameObjects, to query teams and
 * health, toggle AI, input, cameras and overlays, or reset players. Horde mechs are spawned on
 * demand onto team HORDE_TEAM_NUMBER with ids counting up from 9001.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game {

    public class GamePlayers : MonoBehaviour {

        /// <summary>
        /// Team number given to every horde mech; SetCameraPlayerID also hands it to the cameras of
        /// non-human players in place of a sequential camera number.
        /// </summary>
        private const int HORDE_TEAM_NUMBER = 9001;
        /// <summary>
        /// Counts horde spawns for the life of this component and is never reset, even by
        /// ClearAllHordePlayers, so each horde id (9000 plus this count) stays distinct as a
        /// dictionary key.
        /// </summary>
        private int totalHordePlayersSpawned = 0;

        // Variables

        public GameObject spawnPrefab;
        /// <summary>
        /// Supplies spawn transforms: a free slot per team for session players and any slot at all
        /// for horde players.
        /// </summary>
        public SpawnPoints spawnPoints;
        /// <summary>
        /// Passed to BaseAI.Initialize for every computer and horde player that is given an AI.
        /// </summary>
        public AIVariableReference aiReference;

        /// <summary>
        /// All registered players by id, whether human, computer or horde; the source from which
        /// sortedPlayers is rebuilt.
        /// </summary>
        private Dictionary <int, LocalPlayer> localPlayers;
        /// <summary>
        /// Horde players by id; RegisterHordePlayer adds without checking, so an id already present
        /// makes Dictionary.Add throw.
        /// </summary>
        private Dictionary <int, LocalPlayer> hordePlayers;
        /// <summary>
        /// Players for whom GameSession.IsHuman returned true at registration.
        /// </summary>
        private Dictionary <int, LocalPlayer> humanPlayers;

        /// <summary>
        /// Values of localPlayers ordered by id, since LocalPlayer compares by id; rebuilt in full
        /// by CacheLocalPlayers after each registration and edited in place when horde players are
        /// cleared.
        /// </summary>
        private List <LocalPlayer> sortedPlayers;
        /// <summary>
        /// Sorted copies of hordePlayers and humanPlayers, rebuilt the same way by their own Cache
        /// methods.
        /// </summary>
        private List <LocalPlayer> sortedHordePlayers;
        private List <LocalPlayer> sortedHumanPlayers;

        /// <summary>
        /// Set at the end of Initialize so a second call returns at once and the players are not
        /// spawned twice.
        /// </summary>
        private bool isInitialized;

        // Initializers

        public void Initialize() {
            if (isInitialized) return;

            // All six collections are created here; RegisterHordePlayer and the query methods use
            // them without null checks, so Initialize has to run before them.
            localPlayers = new Dictionary<int, LocalPlayer>();
            hordePlayers = new Dictionary<int, LocalPlayer>();
            humanPlayers = new Dictionary<int, LocalPlayer>();
            sortedPlayers = new List<LocalPlayer>();
            sortedHordePlayers = new List<LocalPlayer>();
            sortedHumanPlayers = new List<LocalPlayer>();

            // Spawn points are prepared before SpawnPlayers asks them for free slots.
            spawnPoints.Initialize();

            SpawnPlayers();

            isInitialized = true;
        }

        // Public Methods

        public void RegisterPlayer(GameObject playerObject, int playerId = -1) {
            LocalPlayer localPlayer = new LocalPlayer { id = playerId, gameObject = playerObject };

            if (localPlayers == null) {
                localPlayers = new Dictionary<int, LocalPlayer>();
                return;
            }

            // Return if you're already registered
            if (localPlayers.ContainsKey(playerId)) {
                // A repeated id is ignored, so the menu listener below is attached at most once
                // per id.
                return;
            }

            // Register Human Player
            if (GameSession.Instance.IsHuman(localPlayer.id)) {
                // Return if you're already registered
                if (humanPlayers.ContainsKey(playerId)) {
                    return;
                }

                // Humans are also kept in their own dictionary, which SetCameraPlayerID and
                // ToggleHordeUI read through sortedHumanPlayers.
                humanPlayers.Add(localPlayer.id, localPlayer);
                CacheHumanPlayers();
            }

            // Register Player
            localPlayers.Add(localPlayer.id, localPlayer);

            CacheLocalPlayers();

            // Game logic starts observing the player only after it is in both localPlayers and
            // sortedPlayers.
            GameMain.Logic.ObservePlayer(localPlayer);

            PlayerInput playerInput = playerObject.GetComponent<PlayerInput>();
            if (playerInput != null) {
                // The delegate captures playerId, so the menu button opens the menu for that id;
                // objects without PlayerInput get no menu hook.
                playerInput.onOpenMenu += delegate() { 
                    GameMain.Interface.OpenMenu(playerId);
                };
            }

        }

        /// <summary>
        /// Destroys each horde mech through its PlayerNetwork and takes it out of localPlayers and
        /// sortedPlayers; humanPlayers is not touched. Removing items keeps sortedPlayers in order,
        /// so no re-sort is needed.
        /// </summary>
        public void ClearAllHordePlayers() {
            for (int i = 0; i < sortedHordePlayers.Count; i++) {
                sortedHordePlayers[i].GetComponent<PlayerNetwork>().DestroyPlayer();

                // Remove from overall LocalPlayer dictionary
                if (localPlayers.ContainsValue(sortedHordePlayers[i])) {
                    // Removal is by id, after ContainsValue confirms this same wrapper is the one
                    // stored in the dictionary.
                    localPlayers.Remove(sortedHordePlayers[i].id);
                }

                if (sortedPlayers.Contains(sortedHordePlayers[i])) {
                    sortedPlayers.Remove(sortedHordePlayers[i]);
                }
            }

            // The horde collections are emptied only after the loop, because the loop indexes
            // sortedHordePlayers.
            sortedHordePlayers.Clear();
            hordePlayers.Clear();
        }

        /// <summary>
        /// Records a horde player without the duplicate check RegisterPlayer does; SpawnHordePlayer
        /// calls this before RegisterPlayer with the same object and id.
        /// </summary>
        public void RegisterHordePlayer(GameObject hordePlayerObject, int playerId = -1) {
            LocalPlayer hordePlayer = new LocalPlayer { id = playerId, gameObject = hordePlayerObject };

            hordePlayers.Add(hordePlayer.id, hordePlayer);
            CacheHordePlayers();

            GameMain.Logic.ObserveHordePlayer(hordePlayer);
        }

        /// <summary>
        /// Gives every non-human player in sortedPlayers an AI: its camera viewport is hidden, an
        /// existing BaseAI is reused or else one is added, and it is initialized with aiReference.
        /// </summary>
        public void InitializeComputerPlayers() {
            foreach (LocalPlayer player in sortedPlayers) {
                if (!GameSession.Instance.IsHuman(player.id)) {
                    // Destroyed objects compare equal to null in Unity and are skipped.
                    if (player.gameObject == null) continue;

                    PlayerCamera playerCamera = player.GetComponent<PlayerCamera>();
                    playerCamera.HideCameraViewport();

                    BaseAI baseAI = player.gameObject.GetComponent<BaseAI>();
                    if (baseAI == null) {
                        baseAI = player.gameObject.AddComponent<BaseAI>();
                    }

                    baseAI.Initialize(aiReference);
                }
            }
        }

        /// <summary>
        /// Same as InitializeComputerPlayers over the horde list, but it also activates the camera
        /// and always adds a new BaseAI.
        /// </summary>
        public void InitializeHordePlayers() {
            foreach (LocalPlayer player in sortedHordePlayers) {
                if (!GameSession.Instance.IsHuman(player.id)) {
                    if (player.gameObject == null) continue;

                    PlayerCamera playerCamera = player.GetComponent<PlayerCamera>();
                    playerCamera.HideCameraViewport();
                    playerCamera.SetActive(true);

                    BaseAI baseAI = player.gameObject.AddComponent<BaseAI>();
                    baseAI.Initialize(aiReference);
                }
            }
        }

        /// <summary>
        /// Resets each player's components, then moves everyone back to the spawn point stored on
        /// their PlayerNetwork.
        /// </summary>
        public void RefreshAllPlayers() {
            for (int i = 0; i < sortedPlayers.Count; i++) {
                sortedPlayers[i].GetComponent<PlayerHealth>().Refresh();
                sortedPlayers[i].GetComponent<PlayerWeapon>().Refresh();
                sortedPlayers[i].GetComponent<PlayerPoise>().Refresh();
                sortedPlayers[i].GetComponent<PlayerAnimation>().Refresh();
                sortedPlayers[i].GetComponent<PlayerMovement>().Refresh();
                sortedPlayers[i].GetComponent<PlayerWeapon>().Refresh();
            }

            ReturnToSpawns();
        }

        /// <summary>
        /// Returns null for an unregistered id instead of throwing.
        /// </summary>
        public LocalPlayer GetPlayer(int id) {
            return localPlayers.ContainsKey(id) ? localPlayers[id] : null;
        }

        /// <summary>
        /// Linear search by object reference over sortedPlayers; returns null when nothing matches.
        /// </summary>
        public LocalPlayer GetPlayer(GameObject gameObject) {
            LocalPlayer player = null;
            foreach (LocalPlayer localPlayer in sortedPlayers) {
                if (localPlayer.gameObject == gameObject) {
                    player = localPlayer;
                    break;
                }
            }
            return player;
        }

        /// <summary>
        /// Expects a registered id: GetPlayer returns null otherwise and reading gameObject then
        /// throws.
        /// </summary>
        public GameObject GetPlayerGameObject(int id) {
            return GetPlayer(id).gameObject;
        }

        /// <summary>
        /// Returns the live sorted list, not a copy, so callers see later registrations and
        /// removals.
        /// </summary>
        public List <LocalPlayer> GetAllPlayers() {
            return sortedPlayers;
        }

        public List <LocalPlayer> GetAllHumanPlayers() {
            return sortedHumanPlayers;
        }

        public List <LocalPlayer> GetAllHordePlayers() {
            return null;
        }

        /// <summary>
        /// Builds a new list of players whose PlayerNetwork team matches, in id order; destroyed
        /// objects and players without PlayerNetwork are left out.
        /// </summary>
        public List <LocalPlayer> GetTeamMembers (int teamNumber) {
            List<LocalPlayer> teamMembers = new List <LocalPlayer>();
            foreach (LocalPlayer player in sortedPlayers) {

                if (player.gameObject == null) {
                    continue;
                }

                PlayerNetwork playerNetwork = player.GetComponent<PlayerNetwork>();
                if (playerNetwork != null && playerNetwork.teamNumber == teamNumber) {
                    teamMembers.Add(player);
                }
            }

            return teamMembers;
        }

        /// <summary>
        /// Players with a PlayerNetwork on any other team; a player without PlayerNetwork is in
        /// neither this list nor GetTeamMembers.
        /// </summary>
        public List <LocalPlayer> GetNonTeamMembers(int teamNumber) {
            List <LocalPlayer> teamMembers = new List <LocalPlayer>();

            foreach (LocalPlayer player in sortedPlayers)
            {
                if (player.gameObject == null)
                {
                    continue;
                }

                PlayerNetwork playerNetwork = player.GetComponent<PlayerNetwork>();

                if (playerNetwork != null && playerNetwork.teamNumber != teamNumber)
                {
                    teamMembers.Add(player);
                }
            }

            return teamMembers;
        }

        /// <summary>
        /// Counts by building the full member list, so each call walks every player.
        /// </summary>
        public int GetTeamMembersCount(int teamNumber) {
            List <LocalPlayer> localPlayers = GetTeamMembers(teamNumber);
            return localPlayers.Count;
        }

        /// <summary>
        /// Sum of maxValue over the team's PlayerHealth components, e.g. two members with a maximum
        /// of 100 each give 200; an empty team gives 0.
        /// </summary>
        public float GetTotalHealthTeam(int teamNumber) {
            float totalHealth = 0;

            List<LocalPlayer> teamMembers = GetTeamMembers(teamNumber);
            foreach (LocalPlayer player in teamMembers) {
                if (player.gameObject == null) {
                    continue;
                }

                PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();
                if (playerHealth != null) {
                    totalHealth += playerHealth.maxValue;
                }
            }

            return totalHealth;
        }

        /// <summary>
        /// Same walk as GetTotalHealthTeam but sums Current, e.g. members with 60 and 100 left give
        /// 160.
        /// </summary>
        public float GetCurrentHealthTeam(int teamNumber) {
            float currentHealth = 0;

            List<LocalPlayer> teamMembers = GetTeamMembers(teamNumber);
            foreach (LocalPlayer player in teamMembers) {
                if (player.gameObject == null) {
                    continue;
                }

                PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();
                if (playerHealth != null) {
                    currentHealth += playerHealth.Current;
                }
            }

            return currentHealth;
        }

        /// <summary>
        /// Keeps only the team members whose PlayerHealth reports Alive; players without
        /// PlayerHealth are dropped.
        /// </summary>
        public List<LocalPlayer> GetLivingTeamMembers(int teamNumber) {
            List<LocalPlayer> teamMembers = new List<LocalPlayer>();

            List<LocalPlayer> allMembers = GetTeamMembers(teamNumber);
            foreach (LocalPlayer player in allMembers) {
                PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();
                if (playerHealth != null && playerHealth.Alive) {
                    teamMembers.Add(player);
                }
            }

            return teamMembers;
        }

        /// <summary>
        /// The same Alive filter applied to GetNonTeamMembers.
        /// </summary>
        public List <LocalPlayer> GetLivingNonTeamMembers(int teamNumber) {
            List<LocalPlayer> teamMembers = new List<LocalPlayer>();

            List<LocalPlayer> allMembers = GetNonTeamMembers(teamNumber);
            foreach (LocalPlayer player in allMembers)
            {
                PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();
                if (playerHealth != null && playerHealth.Alive)
                {
                    teamMembers.Add(player);
                }
            }

            return teamMembers;
        }

        public int GetLivingTeamMembersCount(int teamNumber) {
            List<LocalPlayer> localPlayers = GetLivingTeamMembers(teamNumber);
            return localPlayers.Count;
        }

        /// <summary>
        /// Only players that already have a BaseAI are affected; others are left alone.
        /// </summary>
        public void SetComputerEnabled(bool val) {
            foreach (LocalPlayer player in sortedPlayers) {
                if (player.gameObject == null) {
                    continue;
                }
                BaseAI baseAI = player.gameObject.GetComponent<BaseAI>();
                if (baseAI != null) {
                    baseAI.enabled = val;
                }
            }
        }

        /// <summary>
        /// Toggles input and movement for each player, and whatever val is, also ends the round
        /// animation and forces the boosters off.
        /// </summary>
        public void SetControlsEnabled(bool val) {
            foreach (LocalPlayer player in sortedPlayers) {
                if (player.gameObject == null) {
                    continue;
                }

                PlayerHealth playerHealth = player.gameObject.GetComponent<PlayerHealth>();

                PlayerInput   playerInput          = Utility.GetComponent <PlayerInput>  (player.gameObject);
                playerInput.SetEnabled(val);
                PlayerMovement playerMovement      = Utility.GetComponent <PlayerMovement>(player.gameObject);
                playerMovement.enabled = val;
                PlayerAnimation playerAnimation    = Utility.GetComponent <PlayerAnimation>      (player.gameObject);
                playerAnimation.OnEndRound();
                BoosterParticle boosterParticle    = Utility.GetComponent <BoosterParticle>(player.gameObject);
                boosterParticle.ForceBoostersoff();
            }
        }

        public void SetCamerasEnabled(bool val) {
            foreach (LocalPlayer player in sortedPlayers) {
                if (player.gameObject == null) {
                    continue;
                }

                PlayerCamera playerCamera = player.gameObject.GetComponent<PlayerCamera>();
                if (playerCamera != null) {
                    playerCamera.SetActive(val);
                }
            }
        }

        /// <summary>
        /// The lose panel is looked up among the player's child objects, so each player's own UI is
        /// switched.
        /// </summary>
        public void SetLosePanelEnabled(bool val) {
            foreach (LocalPlayer player in sortedPlayers) {
                if (player.gameObject == null) continue;

                UIGamePlayerStats uGamePlayerStats = player.gameObject.GetComponentInChildren <UIGamePlayerStats>();
                if (uGamePlayerStats != null) {
                    uGamePlayerStats.losePanel.SetActive(val);
                }
            }
        }

        /// <summary>
        /// Numbers the cameras of human players 0, 1, 2 and so on in id order, skipping players
        /// with no UIGameCamera; any other player's camera gets HORDE_TEAM_NUMBER. Example: ids 1
        /// human, 2 computer, 3 human give 0, 9001, 1.
        /// </summary>
        public void SetCameraPlayerID() {
            int cameraPlayerNumber = 0;
            for (int i = 0; i < sortedPlayers.Count; i++) {
                if (sortedPlayers[i].gameObject == null) {
                    continue;
                }

                UIGameCamera uGameCamera = sortedPlayers[i].gameObject.GetComponentInChildren <UIGameCamera>();

                if (uGameCamera == null) {
                    continue;
                }

                if (sortedHumanPlayers.Contains(sortedPlayers[i])) {
                    uGameCamera.SetCameraPlayerNumber(cameraPlayerNumber);
                    // Raised only for humans, so computer and horde players leave no gaps in the
                    // human numbering.
                    cameraPlayerNumber++;
                }
                else {
                    uGameCamera.SetCameraPlayerNumber(HORDE_TEAM_NUMBER);
                }
            }
        }

        /// <summary>
        /// Broadcast to each player's UIGameHordeWaveOverlay found in its children; players without
        /// one are skipped. The next three methods do the same for the boss warning, the wave-clear
        /// message and removing the flash.
        /// </summary>
        public void ActiavteHordeWaveWarning() {
            for (int i = 0; i < sortedPlayers.Count; i++) {
                if (sortedPlayers[i].gameObject == null) {
                    continue;
                }

                UIGameHordeWaveOverlay uGameOverlay = sortedPlayers[i].gameObject.GetComponentInChildren<UIGameHordeWaveOverlay> ();

                if (uGameOverlay != null) {
                    uGameOverlay.FlashIncomingMooks();
                }

            }
        } 

        public void ActivateHordeBossWarning() {
            for (int i = 0; i < sortedPlayers.Count; i++) {
                if (sortedPlayers[i].gameObject == null) {
                    continue;
                }

                UIGameHordeWaveOverlay uGameOverlay = sortedPlayers[i].gameObject.GetComponentInChildren<UIGameHordeWaveOverlay>();

                if (uGameOverlay != null)
                {
                    uGameOverlay.FlashIncomingBoss();
                }
            }
        }

        public void ActivateWaveClearMessage() {
            for (int i = 0; i < sortedPlayers.Count; i++) {
                if (sortedPlayers[i].gameObject == null) {
                    continue;
                }

                UIGameHordeWaveOverlay uGameOverlay = sortedPlayers[i].gameObject.GetComponentInChildren<UIGameHordeWaveOverlay>();

                if (uGameOverlay != null)
                {
                    uGameOverlay.FlashWaveClear();
                }
            }
        }

        public void DeactivateHordeWarning() {
            for (int i = 0; i < sortedPlayers.Count; i++) {
                if (sortedPlayers[i].gameObject == null) {
                    continue;
                }

                UIGameHordeWaveOverlay uGameOverlay = sortedPlayers[i].gameObject.GetComponentInChildren<UIGameHordeWaveOverlay>();

                if (uGameOverlay != null)
                {
                    uGameOverlay.RemoveFlash();
                }
            }
        }

        /// <summary>
        /// Looks up the survival tracker through GameInterface on GameMain each call and always
        /// passes true.
        /// </summary>
        public void ToggleSurvivalUI() {
            UIGameSurvivalStatusTracker uSurvivalStatusTracker = GameMain.Instance.GetComponent<GameInterface>().survivalWaveCounter.GetComponent<UIGameSurvivalStatusTracker>();
            if (uSurvivalStatusTracker != null) {
                uSurvivalStatusTracker.ToggleSurvivalStatusTracker(true);
            }
        }

        /// <summary>
        /// Passes true together with the number of registered human players to the horde tracker.
        /// </summary>
        public void ToggleHordeUI()
        {
            UIGameHordeStatusTracker uHordeStatusTracker = GameMain.Instance.GetComponent<GameInterface>().hordeWaveCounter.GetComponent<UIGameHordeStatusTracker>();
            if (uHordeStatusTracker != null)
            {
                uHordeStatusTracker.ToggleHordeStatusTracker(true, GetAllHumanPlayers().Count);
            }
        }

        public void UpdateSurvivalUI(int kills, float score, string targetName) {
            UIGameSurvivalStatusTracker uSurvivalStatusTracker = GameMain.Instance.GetComponent<GameInterface>().survivalWaveCounter.GetComponent<UIGameSurvivalStatusTracker>();
            if (uSurvivalStatusTracker != null) {
                uSurvivalStatusTracker.UpdateKillCounter(kills);
                uSurvivalStatusTracker.UpdateScoreCounter(score);
                uSurvivalStatusTracker.UpdateTargetName(targetName);
            }
        }

        /// <summary>
        /// totalKills drives the kill counter, while killsThisWave and neededKills feed the wave
        /// progress display.
        /// </summary>
        public void UpdateHordeUI(int waveNumber, int killsThisWave, int neededKills, float score, int totalKills) {
            UIGameHordeStatusTracker uHordeStatusTracker = GameMain.Instance.GetComponent<GameInterface>().hordeWaveCounter.GetComponent<UIGameHordeStatusTracker>();
            if (uHordeStatusTracker != null)
            {
                uHordeStatusTracker.UpdateKillCounter(totalKills);
                uHordeStatusTracker.UpdateWaveProgressCounter(killsThisWave, neededKills);
                uHordeStatusTracker.UpdateWaveCounter(waveNumber);
                uHordeStatusTracker.UpdateScoreCounter(score);
            }
        }

        // In Editor Methods

        public void MakeEveryoneInstagib() {
            foreach (LocalPlayer player in sortedPlayers) {
                if (player.gameObject == null) {
                    continue;
                }

                PlayerHealth playerHealth = player.gameObject.GetComponent<PlayerHealth>();
                PlayerPoise playerPoise = player.gameObject.GetComponent<PlayerPoise>();

                // Requires PlayerHealth and PlayerPoise on every live player; the poise damage
                // names the player itself as its source, with a zero vector.
                playerHealth.SetToInstagib();
                playerPoise.ApplyDamage(player.gameObject, 9001, 0, Vector3.zero);
            }
        }

        public void MakeEveryoneInvincible() {
            foreach (LocalPlayer player in sortedPlayers) {
                if (player.gameObject == null) {
                    continue;
                }

                PlayerHealth playerHealth = player.gameObject.GetComponent<PlayerHealth>();
                playerHealth.EnableInvincible();
            }
        }

        public void MakeEveryoneVulnerable() {
            foreach (LocalPlayer player in sortedPlayers) {
                if (player.gameObject == null) {
                    continue;
                }

                PlayerHealth playerHealth = player.gameObject.GetComponent<PlayerHealth>();
                playerHealth.DisableInvincible();
            }
        }

        /// <summary>
        /// Snaps each live player to the spawn transform that SpawnPlayer or SpawnHordePlayer
        /// stored on its PlayerNetwork; position and rotation are set directly, not moved over
        /// time.
        /// </summary>
        public void ReturnToSpawns() {
            foreach (LocalPlayer player in sortedPlayers) {
                if (player.gameObject == null) {
                    continue;
                }

                PlayerNetwork playerNetwork = player.gameObject.GetComponent <PlayerNetwork>();
                player.gameObject.transform.position = playerNetwork.spawnPoint.position;
                player.gameObject.transform.rotation = playerNetwork.spawnPoint.rotation;
            }
        }

        public void ForceStopWeapons() {
            foreach (LocalPlayer player in sortedPlayers) {
                if (player.gameObject == null) continue;

                PlayerWeapon playerWeapon = player.gameObject.GetComponent<PlayerWeapon>();
                playerWeapon.ForceStopWeapons();
            }
        }

        /// <summary>
        /// Sets each player's movement lock target to whatever its own camera returns from
        /// GetLockOnTarget(false).
        /// </summary>
        public void LockOn() {
            foreach (LocalPlayer player in sortedPlayers) {
                if (player.gameObject == null) {
                    continue;
                }

                PlayerCamera playerCamera = player.gameObject.GetComponent<PlayerCamera>();
                PlayerMovement playerMovement = player.gameObject.GetComponent<PlayerMovement>();
                playerMovement.SetLockTarget(playerCamera.GetLockOnTarget(false));
            }
        }

        /// <summary>
        /// WaitForSeconds counts scaled time, so while Time.timeScale is 0 the delayed lock-on
        /// waits until time resumes.
        /// </summary>
        public void DelayedLockon() {
            StartCoroutine(DelayedLockonCoroutine());
        }

        private IEnumerator DelayedLockonCoroutine() {
            yield return new WaitForSeconds(0.1f);
            LockOn();
        }

        // Private Methods

        private void SpawnPlayers() {
            // Tries session slots 1 to 4; SpawnPlayer skips any slot without a mech profile.
            for (int i = 0; i < 4; i++) {
                SpawnPlayer(i + 1);
            }
        }

        /// <summary>
        /// Instantiates the prefab at a free slot for the player's team and stores the slot and
        /// number on PlayerNetwork, which ReturnToSpawns later reads. It does not add the player to
        /// the roster.
        /// </summary>
        private void SpawnPlayer(int playerNumber) {
            if (GameSession.Instance.GetMechProfile(playerNumber) == null) {
                return;
            }

            int teamNumber = GameSession.Instance.GetTeamNumber(playerNumber);
            Transform spawnTransform = spawnPoints.GetFreeSlot(teamNumber);
            GameObject localPlayerObject = Instantiate(spawnPrefab, spawnTransform.position, spawnTransform.rotation) as GameObject;

            PlayerNetwork playerNetwork = localPlayerObject.GetComponent<PlayerNetwork>();
            playerNetwork.spawnPoint = spawnTransform;
            playerNetwork.playerNumber = playerNumber;
        }

        public void SpawnHordePlayer(HordeMechPreset hordeMechPreset) {
            // The counter is raised first, so the first horde mech gets id 9001, the second 9002,
            // and so on.
            totalHordePlayersSpawned++;

            int teamNumber = HORDE_TEAM_NUMBER;
            // Horde mechs may take any spawn slot, not one tied to a team.
            Transform spawnTransform = spawnPoints.GetLiterallyAnySlot();
            GameObject localPlayerObject = Instantiate(spawnPrefab, spawnTransform.position, spawnTransform.rotation) as GameObject;

            PlayerNetwork playerNetwork = localPlayerObject.GetComponent<PlayerNetwork>();
            playerNetwork.spawnPoint            = spawnTransform;
            playerNetwork.playerNumber          = (9000 + totalHordePlayersSpawned);
            playerNetwork.isHordePlayer         = true;
            playerNetwork.teamNumber            = teamNumber;
            playerNetwork.hordeMechPreset       = hordeMechPreset;

            // Added to the horde roster and then to the general one under the same id, so the mech
            // appears in sortedPlayers as well.
            RegisterHordePlayer(localPlayerObject, playerNetwork.playerNumber);
            RegisterPlayer(localPlayerObject, playerNetwork.playerNumber);

            // Computer level and mech profile are stored in the session after registration, under
            // the same id.
            GameSession.Instance.SetComputerLevel(playerNetwork.playerNumber, hordeMechPreset.computerLevel);
            GameSession.Instance.SetMechProfile(playerNetwork.playerNumber, hordeMechPreset.basePreset.ToMechProfile());
        }

        /*****************************************************

            INTERNAL UTILITY METHODS

        *****************************************************/

        private void CacheLocalPlayers() {
            // Rebuilt from scratch and then sorted, because Dictionary key order is not defined;
            // Sort uses LocalPlayer's id comparison. The two methods below do the same for humans
            // and horde players.
            sortedPlayers.Clear();
            foreach (int key in localPlayers.Keys) {
                sortedPlayers.Add(localPlayers[key]);
            }
            sortedPlayers.Sort();
        }

        private void CacheHumanPlayers() {
            sortedHumanPlayers.Clear();
            foreach (int key in humanPlayers.Keys) {
                sortedHumanPlayers.Add(humanPlayers[key]);
            }
            sortedHumanPlayers.Sort();
        }

        private void CacheHordePlayers() {
            sortedHordePlayers.Clear();
            foreach (int key in hordePlayers.Keys) {
                sortedHordePlayers.Add(hordePlayers[key]);
            }
            sortedHordePlayers.Sort();
        }
    }
}
