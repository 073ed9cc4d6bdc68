/*
 * Runs survival mode, in which the human side faces one computer mech at a time, and each mech
 * that is destroyed is replaced after a delay by a new one whose difficulty depends on how many
 * have been beaten. Initialize adds a SurvivalLevelTracker, which picks presets and difficulty,
 * and a SurvivalScoreTracker, which sums the damage dealt to survival mechs. It then wires the
 * tracker's start and cleared events to the spawn methods and the end of the countdown to the
 * first wave. Health events from the observed players drive the rest: damage adds score, a
 * survival mech's death moves the tracker on, and once no team has a living member the results go
 * into GameSession and the game ends.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    public class GameLogicSurvival : GameLogic
    {
        GamePlayers gamePlayers;
        bool hasSpawnedFirstWave;

        SurvivalLevelTracker survivalLevelTracker;
        SurvivalScoreTracker survivalScoreTracker;

        /// <summary>
        /// Order matters: the level tracker's Initialize picks activePreset, which UpdateUI reads,
        /// and the events must be wired before the countdown ends.
        /// </summary>
        public override void Initialize()
        {
            gamePlayers = GetComponent<GamePlayers>();

            // The single-player profile is taken from player 1's slot in the session.
            GameSession.Instance.singlePlayerMechProfile = GameSession.Instance.GetMechProfile(1);

            survivalLevelTracker = gameObject.AddComponent<SurvivalLevelTracker>();
            survivalLevelTracker.Initialize();

            survivalScoreTracker = gameObject.AddComponent<SurvivalScoreTracker>();

            survivalLevelTracker.onStartLevel += SpawnFirstSurvivalMech;
            survivalLevelTracker.onLevelCleared += SpawnHordeLevel;

            // The first wave waits for the countdown to finish, then another 1.5 seconds inside
            // the tracker before onStartLevel is raised.
            GameMain.Instance.onCountdownFinished += survivalLevelTracker.DelayedFirstWave;

            UpdateUI();
        }

        /// <summary>
        /// Clears any horde mechs, spawns one from the tracker's activePreset, initializes it,
        /// refreshes the UI and then locks on. Apart from the log line, it takes the same steps as
        /// SpawnHordeLevel.
        /// </summary>
        void SpawnFirstSurvivalMech()
        {
            Debug.Log("Spawn First Survival Mech");
            gamePlayers.ClearAllHordePlayers();
            gamePlayers.SpawnHordePlayer(survivalLevelTracker.activePreset);
            gamePlayers.InitializeHordePlayers();
            gamePlayers.InitializeComputerPlayers();
            UpdateUI();
            gamePlayers.DelayedLockon();
        }

        /// <summary>
        /// Raised through onLevelCleared after a survival mech dies; by then OnSurvivalBotKilled
        /// has already picked the next activePreset.
        /// </summary>
        void SpawnHordeLevel()
        {
            gamePlayers.ClearAllHordePlayers();
            gamePlayers.SpawnHordePlayer(survivalLevelTracker.activePreset);
            gamePlayers.InitializeHordePlayers();
            gamePlayers.InitializeComputerPlayers();

            UpdateUI();
            gamePlayers.DelayedLockon();
        }

        /// <summary>
        /// Human players affect the outcome only through depletion, and each depletion checks again
        /// whether any team is still alive.
        /// </summary>
        override public void ObservePlayer(LocalPlayer player)
        {
            PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();

            if (playerHealth != null)
            {
                playerHealth.OnValueDepleted += OnPlayerLost;
            }
        }

        /// <summary>
        /// Survival mechs add score through their damage events and move the level on when they are
        /// depleted.
        /// </summary>
        public override void ObserveHordePlayer(LocalPlayer hordePlayer)
        {
            PlayerHealth playerHealth = hordePlayer.GetComponent<PlayerHealth>();

            if (playerHealth != null)
            {
                playerHealth.OnValueChanged_HordePlayer += OnSurvivalPlayerDamaged;
                playerHealth.OnValueDepleted += OnSurvivalPlayerLost;
            }
        }

        /// <summary>
        /// Makes every surviving player invincible, stops their boost, turns gravity back on after
        /// one second and then disables the map bounds.
        /// </summary>
        override public void FinishGame()
        {
            FindWinners();
            List<LocalPlayer> players = GameMain.Players.GetAllPlayers();
            foreach (LocalPlayer player in players)
            {
                PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();
                if (playerHealth.Alive)
                {
                    playerHealth.EnableInvincible();
                    PlayerMovement playerMovement = player.GetComponent<PlayerMovement>();
                    PlayerPhysics playerPhysics = player.GetComponent<PlayerPhysics>();
                    playerMovement.DeactivateBoost();
                    LeanTween.delayedCall(1.0f, playerPhysics.ForceGravityOn);
                }
            }

            GameMain.MapBounds.SetEnabled(false);
        }

        override public void FindWinners()
        {
        }

        override public List<int> GetWinningTeams()
        {
            return null;
        }

        /// <summary>
        /// Checks team numbers 1 to 4; a team counts as living when it has at least one living
        /// member. If only team 2 is alive, the result is [2].
        /// </summary>
        override public List<int> GetLivingTeams()
        {
            List<int> out_teams = new List<int>();

            for (int i = 1; i <= 4; i++)
            {
                if (GameMain.Players.GetLivingTeamMembersCount(i) > 0)
                {
                    out_teams.Add(i);
                }
            }

            return out_teams;
        }

        /// <summary>
        /// True only when no team has a living member; gameOver is set here but never cleared.
        /// </summary>
        override protected bool IsGameFinished()
        {
            if (GetLivingTeams().Count == 0)
            {
                gameOver = true;
                return gameOver;
            }

            return false;
        }

        override protected void OnPlayerLost(PlayerHealth player)
        {
            bool finished = IsGameFinished();

            // Runs on every human depletion, whether or not the game has finished.
            GameSession.Instance.SetTeamWinner(1);	//Human Team win.

            if (finished)
            {
                // The score is truncated to an int, so 152.9 is stored as 152. The killer's name
                // comes from the preset currently active.
                GameSession.Instance.survivalScore = (int)survivalScoreTracker.teamScore;
                GameSession.Instance.survivalKills = survivalLevelTracker.mechsBeaten;
                GameSession.Instance.survivalKilledBy = survivalLevelTracker.activePreset.basePreset.displayName;
                // The local FinishGame freezes the survivors first, and GameMain then ends the
                // match.
                FinishGame();
                GameMain.Instance.FinishGame();
            }
        }

        virtual protected void OnSurvivalPlayerLost(PlayerHealth hordePlayer)
        {
            survivalLevelTracker.OnSurvivalBotKilled();

            UpdateUI();

        }

        /// <summary>
        /// damageTaken is added unchanged, so the score equals the total damage reported for
        /// survival mechs.
        /// </summary>
        virtual protected void OnSurvivalPlayerDamaged(float damageTaken)
        {
            survivalScoreTracker.OnSurvivalEnemyDamaged(damageTaken);

            UpdateUI();
        }

        /// <summary>
        /// Reads activePreset.basePreset, so it must not run before the tracker has picked a
        /// preset.
        /// </summary>
        void UpdateUI()
        {
            gamePlayers.UpdateSurvivalUI(survivalLevelTracker.mechsBeaten, survivalScoreTracker.teamScore, survivalLevelTracker.activePreset.basePreset.displayName);
        }
    }
}
