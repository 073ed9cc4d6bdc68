/*
 * Runs the custom-game, lobby, arcade and session flows end to end and checks what reaches
 * GameSession and the spawned match. OpenLobby and WinMatch are shared steps. The first opens the
 * lobby in a chosen mode, and the second steps the engine, killing player 2 during each round
 * until the map scene is left. Player state is read through GameMain.Players after each map loads.
 * The last test uses GameSession directly, without scenes, to check its team, winner, human and
 * control-scheme rules. Arcade cheat flags are static, so the test that sets them clears them in a
 * finally block.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SetupTests
{
    // The custom game screen with the lobby open, in a mode picked from the mode menu (0 elimination, 1 duel).
    static void OpenLobby(int mode)
    {
        TestGame.Start("SceneCustomGame");
        // The mode number is clicked as the name of a menu entry.
        TestGame.Play("wait 0.5s; click ButtonMode; click " + mode + "; click ButtonContinue; wait 2");
    }

    static string TextOf(string name) => TestGame.Find(name).GetComponent<Text>().text;

    /// <summary>
    /// Looks up the player's mech each call, so it follows whichever map is currently loaded.
    /// </summary>
    static PlayerHealth Health(int player) => GameMain.Players.GetPlayerGameObject(player).GetComponent<PlayerHealth>();

    // Plays the loaded map until it is left, killing player 2 through PlayerHealth whenever a round is on.
    static void WinMatch()
    {
        string map = GameSession.Instance.mapScene;
        TestGame.Until(map, 15);
        // The loop stops when the scene changes or after 60 × 120 = 7200 steps. It does not assert
        // anything itself, so callers then wait for the next scene.
        for (int i = 0; i < 60 * 120 && SceneManager.GetActiveScene().name == map; i++)
        {
            // Damage is only applied while a round is running and player 2 is alive, so no hits
            // land between rounds.
            if (GameMain.State == GameMain.GameState.InGame && Health(2).Alive)
            {
                Health(2).ApplyDamage(Health(2).maxValue * 100f);
            }
            EngineHost.Step();
        }
    }

    [Fact]
    public void MatchSettingsReachTheCustomGameSessionAndComeBackWhenTheScreenReopens()
    {
        TestGame.Start("SceneCustomGame");
        // Each setting is picked by clicking an entry by its index after opening that setting's
        // menu.
        TestGame.Play("wait 0.5s; click ButtonMode; click 1; click ButtonMap; click 2; click ButtonTime; click 1; click ButtonMusic; click 3");
        TestGame.Play("click ButtonWinRequirement; click 1; click ButtonSplitScreen; click 1");
        TestGame.Play("click ButtonContinue; wait 2; click ButtonJoin1; click ButtonJoin2; click ButtonReady1");
        TestGame.Until("ScenePreGame", 10);

        CustomGameSession last = CustomGameSession.LastSession;
        // The chosen settings must appear both in the last CustomGameSession and in GameSession.
        // The two classes use differently named split-screen fields.
        Assert.Equal((GameMode.Duel, "DOJO", 180f, "bgm_boss", 3, SplitScreenType.Vertical),
            (last.gameMode, last.mapData.displayName, last.timeLimit, last.bgm.name, last.currentWinRequirements, last.currentSplitScreenType));
        GameSession s = GameSession.Instance;
        Assert.Equal((GameMode.Duel, "DOJO", 180f, "bgm_boss", 3, SplitScreenType.Vertical),
            (s.gameMode, s.mapData.displayName, s.timeLimit, s.bgm.name, s.currentWinRequirements, s.splitScreenType));

        TestGame.Play("wait 1.5s");
        Preloader.Instance.LoadScene("SceneCustomGame");
        TestGame.Until("SceneCustomGame", 10);
        TestGame.Play("wait 1s");
        SceneCustomGameConfig config = Object.FindObjectOfType<SceneCustomGameConfig>();
        // On reopening, the screen reads the last session back, and the 180-second limit shows as
        // "3:00".
        Assert.Equal(("DUEL", "DOJO", "3:00"), (TextOf("TextGameMode"), TextOf("TextMapName"), TextOf("TextTimeLimit")));
        Assert.Equal((3, SplitScreenType.Vertical, "bgm_boss"), (config.currentWinRequirements, config.currentSplitScreenType, config.currentBgm.name));
        // The win-requirement button is visible in a duel.
        Assert.True(TestGame.Find("ButtonWinRequirement").activeInHierarchy);
    }

    [Fact]
    public void LobbyJoinsKeyboardPadAndComputerPlayersAndHandsTheirChoicesToTheMatch()
    {
        OpenLobby(0);
        // Player 1 joins on the keyboard. After two connects, a pad's UISubmit joins player 2, and
        // slot 3 is joined with a button.
        TestGame.Play("click ButtonJoin1; connect; connect; press 2 UISubmit; click ButtonJoin3");
        TestGame.Play("click ButtonNextControl3; click ButtonNextTeam1; click ButtonNextTeam3; click ButtonNextTeam3");
        // Three clicks on the next-mech button leave players 1 and 3 on profile 0, as the asserts
        // below show.
        TestGame.Play("click ButtonNextMech1; click ButtonNextMech1; click ButtonNextMech1; click ButtonNextMech3; click ButtonNextMech3; click ButtonNextMech3");
        // The pad player moves through its own slot with UI navigation rather than clicks.
        TestGame.Play("press 2 UIMoveUp; press 2 UIMoveRight; press 2 UIMoveRight");
        // One step of health and two steps of boost give player 1 multipliers of 0.5 and 1.5.
        TestGame.Play("click ButtonAdvanced1; click ButtonNextHealth1; click ButtonNextBoost1; click ButtonNextBoost1; click ButtonAdvancedBack1");
        TestGame.Play("click ButtonReady1; press 2 UIStart");
        // Starting shows a three-second countdown, and the 3.5-second wait lets it finish.
        Assert.Equal("Starting in 3", TextOf("TextStartTimer"));
        TestGame.Play("wait 3.5s");

        GameSession s = GameSession.Instance;
        Assert.Equal((GameType.CustomGame, 2, 1), (s.gameType, s.humanPlayers, s.computerPlayers));
        Assert.Equal(("Keyboard", 9999999, 1, true), (s.GetControlLayout(1), s.GetRewiredPlayer(1).id, s.GetTeamNumber(1), s.IsHuman(1)));
        Assert.Equal(("GamepadA", 2, 2, true), (s.GetControlLayout(2), s.GetRewiredPlayer(2).id, s.GetTeamNumber(2), s.IsHuman(2)));
        Assert.Equal((ComputerLevel.Easy, 2, false), (s.GetComputerLevel(3), s.GetTeamNumber(3), s.IsHuman(3)));
        // The computer player has no Rewired player.
        Assert.Null(s.GetRewiredPlayer(3));
        Assert.Same(Profile.Instance.mechProfiles[0], s.GetMechProfile(1));
        Assert.Same(Profile.Instance.mechProfiles[0], s.GetMechProfile(3));
        Assert.Equal((0.5f, 1.5f), (s.GetAdvancedSetting(1).healthMultiplier, s.GetAdvancedSetting(1).boostMultiplier));

        TestGame.Until(s.mapScene, 10);
        TestGame.Play("wait 1s");
        PlayerBoost boost1 = GameMain.Players.GetPlayerGameObject(1).GetComponent<PlayerBoost>();
        PlayerBoost boost3 = GameMain.Players.GetPlayerGameObject(3).GetComponent<PlayerBoost>();
        // Players 1 and 3 share profile 0, so the health and boost ratios between them come only
        // from player 1's multipliers.
        Assert.Equal(Health(3).maxValue * 0.5f, Health(1).maxValue, 3);
        Assert.Equal(boost3.maxValue * 1.5f, boost1.maxValue, 3);
    }

    [Fact]
    public void StartingADuelShowsThePreGameThenTheMapAndCancelReturnsToTheTitle()
    {
        OpenLobby(1);
        TestGame.Play("click ButtonJoin1; click ButtonJoin2; click ButtonReady1");
        TestGame.Until("ScenePreGame", 10);
        TestGame.Play("wait 2");
        GameSession s = GameSession.Instance;
        // After joining two slots and readying one in a duel, the session holds one human and one
        // computer.
        Assert.Equal((GameType.CustomGame, GameMode.Duel, 1, 1, true), (s.gameType, s.gameMode, s.humanPlayers, s.computerPlayers, GameSession.Started));
        Assert.Equal((1, 2), (s.GetTeamNumber(1), s.GetTeamNumber(2)));
        // A random map choice must be settled before the pre-game screen, which shows the chosen
        // map's name.
        Assert.NotEqual("RANDOM", s.mapScene);
        Assert.Equal(s.mapData.displayName, TextOf("TextMapName"));
        TestGame.Until(s.mapScene, 10);

        TestGame.Start("SceneCustomGame");
        TestGame.Play("wait 0.5s; click ButtonBack");
        TestGame.Until("SceneTitle", 5);
    }

    [Fact]
    public void ArcadeLadderFightsEachOpponentInTurnAndEndsInTheEndGameScene()
    {
        TestGame.Start("SceneArcade");
        // The second mech button picks profile 1, and Normal gives a ladder of 4 matches.
        TestGame.Play("wait 0.5s; click ButtonMech2; click ButtonNormal");
        GameArcadeSession run = GameArcadeSession.Instance;
        Assert.Equal((ComputerLevel.Normal, 4), (run.computerLevel, run.matchCount));
        Assert.Same(Profile.Instance.mechProfiles[1], GameSession.Instance.GetMechProfile(1));
        for (int match = 0; match < run.matchCount; match++)
        {
            TestGame.Until("ScenePreGame", 10);
            TestGame.Play("wait 2");
            Assert.Equal(match, run.matchIndex);
            // The pre-game screen names the current ladder opponent in upper case. Each arcade
            // match is a duel that needs 2 round wins.
            Assert.Equal(run.ladder.opponents[match].displayName.ToUpper(), TextOf("TextMechName2"));
            Assert.Equal((GameType.Arcade, GameMode.Duel, 2), (GameSession.Instance.gameType, GameSession.Instance.gameMode, GameSession.Instance.currentWinRequirements));
            WinMatch();
            // Every match except the last goes through the post-game screen and needs Continue.
            // The last one leads to the end-game scene.
            if (match < run.matchCount - 1)
            {
                TestGame.Until("ScenePostGame", 10);
                TestGame.Play("wait 1.5s; click ButtonContinue");
            }
        }
        TestGame.Until("SceneEndGame", 10);
    }

    [Fact]
    public void ArcadeCheatsGiveOneShotOpponentsAndASingleOneRoundMatch()
    {
        try
        {
            TestGame.Start("SceneCustomGame");
            // The toggles set static cheat flags, which the finally block clears however the test
            // ends.
            TestGame.Play("wait 0.5s; click ToggleOneShot; click ToggleOneRound; click ToggleOneMatch; click ButtonBack");
            Assert.True(CheatSettings.arcade_OneshotEnemies && CheatSettings.arcade_OneRoundTotal && CheatSettings.arcade_OneMatchTotal);
            TestGame.Until("SceneTitle", 5);
            TestGame.Play("wait 1.5s; click ButtonArcade");
            TestGame.Until("SceneArcade", 5);
            TestGame.Play("wait 1.5s; click ButtonMech1; click ButtonEasy");
            // With the cheats on, the ladder has one match that needs one round win.
            Assert.Equal((1, 1), (GameArcadeSession.Instance.matchCount, GameSession.Instance.currentWinRequirements));

            TestGame.Until(GameSession.Instance.mapScene, 15);
            TestGame.Play("wait 1s");
            // The one-shot cheat sets the opponent's health multiplier to 0.01, which puts its
            // health below 5% of player 1's.
            Assert.Equal(0.01f, GameSession.Instance.GetAdvancedSetting(2).healthMultiplier);
            Assert.True(Health(2).maxValue < Health(1).maxValue * 0.05f);
            WinMatch();
            TestGame.Until("SceneEndGame", 10);
        }
        finally
        {
            CheatSettings.arcade_OneshotEnemies = CheatSettings.arcade_OneRoundTotal = CheatSettings.arcade_OneMatchTotal = false;
        }
    }

    [Fact]
    public void SessionRulesForTeamsWinnersHumansAndControlSchemes()
    {
        GameSession.New();
        GameSession s = GameSession.Instance;
        // Player 1 is alone on team 1, while players 2 and 3 share team 2.
        s.SetTeamNumber(1, 1);
        s.SetTeamNumber(2, 2);
        s.SetTeamNumber(3, 2);
        s.SetComputerLevel(1, ComputerLevel.None);
        s.SetControlLayout(1, "Keyboard");
        // This overload takes the level as a number, and 3 reads back as Hard.
        s.SetComputerLevel(2, 3);

        s.SetTeamWinner(2);
        // One winning team lists all its players and a team message. Two winning teams list every
        // player of both and report a draw.
        Assert.Equal(("2,3", "TEAM B WINS!"), (string.Join(",", s.endGame.winners), s.endGame.winMessage));
        s.SetTeamWinner(new List<int> { 1, 2 });
        Assert.Equal(("1,2,3", "DRAW!"), (string.Join(",", s.endGame.winners), s.endGame.winMessage));
        s.ResetWinner();
        Assert.Empty(s.endGame.winners);

        // Player 9003 reads as team 9001, and player 4, who was never set, reads as team 0.
        Assert.Equal((9001, 0), (s.GetTeamNumber(9003), s.GetTeamNumber(4)));
        Assert.Equal((true, false, false), (s.IsHuman(1), s.IsHuman(2), s.IsHuman(4)));
        Assert.Equal(ComputerLevel.Hard, s.GetComputerLevel(2));
        // Only player 1 is a human with a layout, so there is a single control scheme. A second
        // human on GamepadB makes it multiple.
        Assert.False(s.IsGameSessionWithMultipleControlSchemes());
        s.SetComputerLevel(4, ComputerLevel.None);
        s.SetControlLayout(4, "GamepadB");
        Assert.True(s.IsGameSessionWithMultipleControlSchemes());
    }
}
