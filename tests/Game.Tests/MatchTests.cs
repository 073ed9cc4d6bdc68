/*
 * Match's helpers set up and drive matches for MatchTests, which covers match flow, each mode's
 * win rule, pause and reconnect, the HUD, cameras, hazards, map effects, the tutorial, attract
 * mode and analytics. Start fills a new GameSession with one team per player before waiting for
 * the map; Until converts seconds into a budget of 60 engine steps per second; Hit and the health
 * reads act on the mechs GameMain.Players returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Starts a match as the custom game screen does: boots, fills the GameSession, loads the map.
public static class Match
{
    public const int Keyboard = PlayerInput.RewiredKeyboardId;

    public static GameSession Start(string map, GameMode mode, float timeLimit, params ComputerLevel[] players)
    {
        return Start(map, mode, timeLimit, s => { }, players);
    }

    public static GameSession Start(string map, GameMode mode, float timeLimit, Action<GameSession> setup, params ComputerLevel[] players)
    {
        TestGame.Begin();
        Boot.Start(map);
        // Up to 600 steps are spent waiting for the game data to load, stopping as soon as
        // Data.Instance exists.
        for (int i = 0; i < 600 && Data.Instance == null; i++) EngineHost.Step();

        GameSession.New();
        GameSession s = GameSession.Instance;
        s.gameType = GameType.CustomGame;
        s.gameMode = mode;
        s.mpType = MultiplayerType.MultiplayerSplitScreen;
        // First throws if no map entry has this scene name.
        s.mapData = Data.Instance.Maps.data.First(m => m.sceneName == map);
        s.timeLimit = timeLimit;
        // Player numbers are 1-based and each player is put on its own team, so unless setup
        // changes it every match made here is free-for-all; player i+1 takes mech preset i, so
        // there must be at least as many presets as players.
        for (int i = 0; i < players.Length; i++)
        {
            int n = i + 1;
            s.SetMechProfile(n, Data.Instance.MechPresets.data[i].ToMechProfile());
            s.SetTeamNumber(n, n);
            s.SetComputerLevel(n, players[i]);
            // ComputerLevel.None marks a human: player 1 gets the Keyboard layout and the Rewired
            // system player, any later human GamepadA and Rewired player n. For None, None, Casual
            // that gives humanPlayers 2 and computerPlayers 1.
            if (players[i] == ComputerLevel.None)
            {
                s.humanPlayers++;
                s.SetControlLayout(n, n == 1 ? "Keyboard" : "GamepadA");
                s.SetRewiredPlayer(n, n == 1 ? ReInput.players.GetSystemPlayer() : ReInput.players.GetPlayer(n));
            }
            else
            {
                s.computerPlayers++;
            }
        }
        // setup runs after these defaults and before the session starts, so it can override them,
        // as the duel test does with its win requirement.
        setup(s);
        s.SetSessionStarted();
        TestGame.Until(map, 10);
        return s;
    }

    // Runs until the match is being played: the overview and the countdown are over.
    public static void UntilPlaying()
    {
        Until(() => GameMain.State == GameMain.GameState.InGame, 15);
    }

    public static void Until(Func<bool> done, float seconds)
    {
        // The budget is seconds * 60 steps, so 15 seconds allows 900; done is checked before every
        // step and once more for the assert, so a condition met on the last step still passes, and
        // any side effect in done runs every step.
        for (int i = 0; i < seconds * 60 && !done(); i++) EngineHost.Step();
        Assert.True(done(), "not reached in " + seconds + "s");
    }

    public static GameObject Mech(int player)
    {
        return GameMain.Players.GetPlayerGameObject(player);
    }

    // A ranged hit as a projectile lands it: through the attacker's network engine.
    public static void Hit(int attacker, int target, float damage, float stability = 0, float knockback = 0)
    {
        GameObject a = Mech(attacker), t = Mech(target);
        Vector3 direction = (t.transform.position - a.transform.position).normalized;
        a.GetComponent<PlayerNetworkEngine>().OnRangeAttackConnect(a, t, 0, damage, stability, knockback, direction);
    }

    public static bool Alive(int player)
    {
        LocalPlayer p = GameMain.Players.GetPlayer(player);
        // A player not yet spawned gives null and counts as dead rather than throwing; an inactive
        // mech also counts as dead.
        return p != null && p.gameObject.activeSelf && p.GetComponent<PlayerHealth>().Alive;
    }

    public static float Health(int player)
    {
        return Mech(player).GetComponent<PlayerHealth>().Current;
    }
}

public class MatchTests
{
    [Fact]
    public void AMatchGoesFromOverviewThroughCountdownToPlayAndEndsAtTimeUpInThePostGameScene()
    {
        Match.Start("MapProvingGround", GameMode.Elimination, 5, ComputerLevel.None, ComputerLevel.Normal);
        EngineHost.Step();
        Assert.Equal(GameMain.GameState.Overview, GameMain.State);
        Match.Until(() => GameMain.State == GameMain.GameState.PreGame, 10);
        // During PreGame the second mech's AI must be missing or disabled, and it must be enabled
        // once play starts.
        Assert.False(Match.Mech(2).GetComponent<BaseAI>() != null && Match.Mech(2).GetComponent<BaseAI>().enabled);
        Match.UntilPlaying();
        Assert.True(Match.Mech(2).GetComponent<BaseAI>().enabled);

        // The time limit is 5 seconds, so time-up must come within 8 seconds of play starting,
        // shown by the time-up panel.
        Match.Until(() => GameMain.State == GameMain.GameState.PostGame, 8);
        Assert.True(GameMain.Interface.timeUpPanel.activeSelf);
        TestGame.Until("ScenePostGame", 10);
        Assert.False(GameSession.Started);
        Assert.NotEmpty(GameSession.Instance.endGame.winners);
    }

    [Fact]
    public void PausingFreezesTheMatchAndItsMenuResumesWaitsForAPadSetsThePlayersPadLayoutAndQuits()
    {
        Match.Start("MapProvingGround", GameMode.Elimination, 0, ComputerLevel.None, ComputerLevel.Normal);
        Match.UntilPlaying();
        TestGame.Play($"press {Match.Keyboard} OpenMenu");
        Assert.Equal(GameMain.GameState.Paused, GameMain.State);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(TestGame.Find("PauseMenu").activeInHierarchy);

        TestGame.Play("click ButtonResume; wait 0.5s");
        Assert.Equal(GameMain.GameState.InGame, GameMain.State);
        Assert.Equal(1f, Time.timeScale);

        TestGame.Play($"press {Match.Keyboard} OpenMenu; click ButtonOptions; click ButtonOptionsControls; wait 5; click OptionControlsNext; click OptionControlModeNext");
        // Next on the controls page, then next on the control mode, is expected to switch player 1
        // from the keyboard to GamepadB.
        Assert.Equal("GamepadB", GameSession.Instance.GetControlLayout(1));
        TestGame.Play("click ButtonOptionsBack; wait 5");

        // Connecting a pad and dropping controller 0 must raise the reconnect popup; reconnecting
        // 0 hides it, and Single requires player 1 to hold exactly that one joystick.
        TestGame.Play("connect; disconnect 0");
        Assert.Equal("ReconnectPopup: RECONNECT YOUR CONTROLLER (shown)", ScriptPlayer.Describe("ReconnectPopup"));
        TestGame.Play("connect 0");
        Assert.Equal("ReconnectPopup: RECONNECT YOUR CONTROLLER (hidden)", ScriptPlayer.Describe("ReconnectPopup"));
        Assert.Equal(0, ReInput.players.GetPlayer(1).controllers.Joysticks.Single().id);

        TestGame.Play("click ButtonQuit");
        Assert.Equal("QUIT TO TITLE?", TestGame.Find("QuitConfirmText").GetComponent<Text>().text);
        TestGame.Play("click ButtonQuitConfirm");
        // The session was made as a custom game, and confirming quit must lead to the custom game
        // screen.
        TestGame.Until("SceneCustomGame", 10);
    }

    [Fact]
    public void TheLastTeamStandingWinsAnEliminationMatch()
    {
        Match.Start("MapProvingGround", GameMode.Elimination, 0, ComputerLevel.None, ComputerLevel.Easy, ComputerLevel.Easy);
        Match.UntilPlaying();
        // Three players, each a team: after player 2 falls two teams remain, so the match runs on;
        // after player 3 falls only team 1 is left and it must be the sole winner.
        Match.Hit(1, 2, 100000);
        EngineHost.Run(30);
        Assert.Equal(GameMain.GameState.InGame, GameMain.State);
        Match.Hit(1, 3, 100000);
        TestGame.Until("ScenePostGame", 10);
        Assert.Equal(new[] { 1 }, GameSession.Instance.endGame.winners);
    }

    [Fact]
    public void ADuelIsWonAfterTheRequiredRounds()
    {
        Match.Start("MapDojo", GameMode.Duel, 0, s => s.currentWinRequirements = 2, ComputerLevel.None, ComputerLevel.Easy);
        Match.UntilPlaying();
        BestOfTracker tracker = GameMain.Instance.GetComponent<BestOfTracker>();
        Match.Hit(1, 2, 100000);
        EngineHost.RunSeconds(1);
        Assert.Equal(1, tracker.p1_wins);
        // After the first kill the state is PostGame but the scene stays, and play must resume
        // within 12 seconds with player 2 alive again.
        Assert.Equal(GameMain.GameState.PostGame, GameMain.State);

        Match.Until(() => GameMain.State == GameMain.GameState.InGame, 12);
        Assert.True(Match.Health(2) > 0);
        Match.Hit(1, 2, 100000);
        TestGame.Until("ScenePostGame", 15);
        Assert.Equal(2, tracker.p1_wins);
        Assert.Equal(new[] { 1 }, GameSession.Instance.endGame.winners);
    }

    [Fact]
    public void HordeWavesFollowTheLevelDataAndTheMatchEndsWhenTheHumansFall()
    {
        Match.Start("MapProvingGround", GameMode.Horde, 0, ComputerLevel.None);
        Match.UntilPlaying();
        HordeLevelTracker tracker = GameMain.Instance.GetComponent<HordeLevelTracker>();
        // Horde bots use ids above 9000; the first wave is expected to need two kills, bots 9001
        // and 9002.
        Match.Until(() => Match.Alive(9002), 5);
        Assert.Equal(2, tracker.hordePlayersToDie);
        Match.Hit(1, 9001, 100000);
        Match.Hit(1, 9002, 100000);
        Match.Until(() => tracker.hordeIndex == 1 && Match.Alive(9003), 8);
        EngineHost.RunSeconds(0.5f);

        List<LocalPlayer> Bots() => GameMain.Players.GetAllPlayers().Where(p => p.id > 9000 && Match.Alive(p.id)).ToList();
        for (int wave = 0; wave < 2; wave++)
        {
            // Each step this condition hits every live bot until the died count is positive and
            // reaches the wave's target; the next wait is for the counter to reset and fresh bots
            // to appear.
            Match.Until(() =>
            {
                foreach (LocalPlayer bot in Bots()) Match.Hit(1, bot.id, 100000);
                return tracker.hordePlayersDied > 0 && tracker.hordePlayersDied >= tracker.hordePlayersToDie;
            }, 30);
            Match.Until(() => tracker.hordePlayersDied == 0 && Bots().Any(), 8);
        }
        Assert.Equal(2, tracker.hordeIndex);
        EngineHost.RunSeconds(0.5f);

        // A bot then kills the only human, which must end the match with a positive horde score
        // and player 1 listed as winner.
        Match.Hit(Bots()[0].id, 1, 100000);
        TestGame.Until("ScenePostGame", 10);
        Assert.True(GameSession.Instance.hordeScore > 0);
        Assert.Equal(new[] { 1 }, GameSession.Instance.endGame.winners);
    }

    [Fact]
    public void SurvivalSendsOneBotAtATimeAndKeepsScoreKillsAndKiller()
    {
        Match.Start("MapProvingGround", GameMode.Survival, 0, ComputerLevel.None);
        Match.UntilPlaying();
        Match.Until(() => Match.Alive(9001), 5);
        Assert.Equal(ComputerLevel.Casual, GameSession.Instance.GetComputerLevel(9001));
        Match.Hit(1, 9001, 100000);
        Match.Until(() => Match.Alive(9002), 5);
        // Survival must have exactly one active bot at a time: 9002 replaces 9001 rather than
        // joining it.
        Assert.Single(GameMain.Players.GetAllPlayers(), p => p.id > 9000 && p.gameObject.activeSelf);

        // The active preset's name is read before the kill, since it must match the recorded
        // killer afterwards.
        string killer = GameMain.Instance.GetComponent<SurvivalLevelTracker>().activePreset.basePreset.displayName;
        Match.Hit(9002, 1, 100000);
        TestGame.Until("ScenePostGame", 10);
        Assert.Equal(1, GameSession.Instance.survivalKills);
        Assert.True(GameSession.Instance.survivalScore > 0);
        Assert.Equal(killer, GameSession.Instance.survivalKilledBy);
    }

    [Fact]
    public void TheTutorialChecklistsFollowThePlayerToTheEnd()
    {
        TestGame.Start("SceneTitle");
        TestGame.Play("wait 1; click ButtonTutorial");
        TestGame.Until("MapTutorial", 10);
        Match.UntilPlaying();
        int k = Match.Keyboard;
        foreach (string move in new[] { "MoveZ 1", "MoveZ -1", "MoveX 1", "MoveX -1" })
        {
            // The axis name is cut from the move, for example MoveZ from "MoveZ 1", so the same
            // axis is set back to 0 after each move.
            TestGame.Play($"axis {k} {move}; wait 0.5s; axis {k} {move.Split(' ')[0]} 0; wait 0.2s");
        }
        Assert.True(TestGame.Find("boostedMovementList").activeSelf);
        TestGame.Play($"hold {k} Boost; wait 0.6s");
        foreach (string move in new[] { "MoveZ 1", "MoveZ -1", "MoveX 1", "MoveX -1" })
        {
            // Each boosted move releases Boost at its end and holds it again a second later, so
            // Boost is released and held again between directions.
            TestGame.Play($"axis {k} {move}; wait 0.6s; axis {k} {move.Split(' ')[0]} 0; release {k} Boost; wait 1s; hold {k} Boost");
        }
        TestGame.Play($"release {k} Boost; wait 1s");
        Assert.True(TestGame.Find("dodgeMovementList").activeSelf);

        TestGame.Play($"axis {k} MoveX 1; wait 0.3s; press {k} Boost; wait 1s; press {k} Boost; wait 1s; axis {k} MoveX 0; wait 0.5s");
        TestGame.Play($"press {k} Boost; wait 1.5s; press {k} Boost; wait 1.5s");
        Assert.True(TestGame.Find("lockonMovementList").activeSelf);

        TestGame.Play($"press {k} LockOn; wait 0.3s; press {k} LockOn; wait 0.3s; press {k} LockOn; wait 0.5s");
        Assert.True(TestGame.Find("meleeList").activeSelf);
        TestGame.Play($"press {k} LockOn; wait 20s");
        Assert.All(TestGame.Find("meleeList").GetComponentsInChildren<ChecklistObjective>(), o => Assert.Equal(0, o.progress));
        Assert.Equal("Your right hand strikes in the direction you hold. Try every strike and the special.", TestGame.Find("CombatText").GetComponent<Text>().text);

        // Ten strikes: forward, back, right and left twice each, then two with no direction, since
        // MoveX 0 leaves both axes at rest.
        foreach (string move in new[] { "MoveZ 1", "MoveZ 1", "MoveZ -1", "MoveZ -1", "MoveX 1", "MoveX 1", "MoveX -1", "MoveX -1", "MoveX 0", "MoveX 0" })
        {
            TestGame.Play($"axis {k} {move}; wait 0.1s; press {k} UseWeaponRight; wait 0.1s; axis {k} {move.Split(' ')[0]} 0; wait 1.3s");
        }
        TestGame.Play($"press {k} UseWeaponRightSpecial; wait 1s; press {k} UseWeaponRightSpecial; wait 1s");
        Assert.True(TestGame.Find("handRangedList").activeSelf);

        for (int i = 0; i < 2; i++)
        {
            TestGame.Play($"hold {k} UseWeaponLeft; wait 1s; release {k} UseWeaponLeft; wait 0.5s; press {k} UseWeaponLeftSpecial; wait 1.5s");
        }
        Assert.True(TestGame.Find("auxRangedList").activeSelf);

        TestGame.Play($"press {k} UseWeaponShoulder; wait 1.5s; press {k} UseWeaponBack; wait 1.5s; press {k} UseWeaponShoulder; wait 1.5s; press {k} UseWeaponBack; wait 1s");
        Assert.Contains("Tutorial complete", TestGame.Log);
        TestGame.Until("SceneTitle", 10);
    }

    [Fact]
    public void AttractModePitsTwoComputersAndTheSpectatorCameraSwitchesTargets()
    {
        TestGame.Start("SceneTitle");
        // Left idle at the title, the game is expected to start attract mode on the dojo map
        // within 45 seconds.
        TestGame.Until("MapDojo", 45);
        Assert.Equal(GameType.Attract, GameSession.Instance.gameType);
        Match.UntilPlaying();
        Assert.Equal(2, GameMain.Players.GetAllPlayers().Count(p => p.GetComponent<BaseAI>() != null));

        SpectatorCamera camera = SpectatorCamera.Instance;
        TestGame.Play("press 1 SwitchTarget2; wait 2s");
        float toP2 = Vector3.Distance(camera.transform.position, Match.Mech(2).transform.position);
        float toP1 = Vector3.Distance(camera.transform.position, Match.Mech(1).transform.position);
        Assert.True(toP2 < toP1);

        Match.Mech(1).GetComponent<PlayerHealth>().KillViaRingout();
        // Dojo loads are counted before the ring-out, and the test passes once a further load of
        // that map is logged.
        int loads = TestGame.Log.Count(l => l == "[Scene] MapDojo");
        Match.Until(() => TestGame.Log.Count(l => l == "[Scene] MapDojo") > loads, 10);
    }

    [Fact]
    public void TheHudShowsHealthWarningsTimerAndTheLockedTarget()
    {
        Match.Start("MapProvingGround", GameMode.Elimination, 60, ComputerLevel.None, ComputerLevel.Casual);
        Match.UntilPlaying();
        EngineHost.RunSeconds(2);
        UIGameCanvas hud = Match.Mech(1).GetComponent<PlayerCamera>().playerGameCanvas;
        Assert.True(hud.gameObject.activeInHierarchy);
        // With a 60 second limit and two seconds run after play begins, the timer is expected to
        // read 57.
        Assert.Equal("57", TestGame.Find("TimeText").GetComponent<Text>().text);
        Assert.True(hud.reticuleDisplay.reticuleLock.activeSelf);
        Assert.EndsWith("m", hud.reticuleDisplay.distanceText.text);

        Match.Hit(2, 1, 250);
        EngineHost.Step();
        // The health bar must equal the health percentage right after one step, and a 250 damage
        // hit must bring it below full.
        Assert.Equal(Match.Mech(1).GetComponent<PlayerHealth>().CurrentPercent, hud.statsDisplay.displayHealth.fillAmount);
        Assert.True(hud.statsDisplay.displayHealth.fillAmount < 1);
        Assert.Contains(hud.warningDisplay.GetComponentsInChildren<Text>(), t => t.text == UIGameWarning.HEALTH_CHANGED);
    }

    [Fact]
    public void TwoHumansSplitTheScreenAndTheCameraRetargetsWhenItsTargetDies()
    {
        Match.Start("MapProvingGround", GameMode.Elimination, 0, ComputerLevel.None, ComputerLevel.None, ComputerLevel.Casual);
        Match.UntilPlaying();
        // Player 1's camera takes the left half of the screen and player 2's the right, as
        // viewport rects of half width and full height.
        Assert.Equal(new Rect(0, 0, 0.5f, 1), Match.Mech(1).GetComponent<PlayerCamera>().playerGameCamera.GetComponent<Camera>().rect);
        Assert.Equal(new Rect(0.5f, 0, 0.5f, 1), Match.Mech(2).GetComponent<PlayerCamera>().playerGameCamera.GetComponent<Camera>().rect);

        PlayerMovement p1 = Match.Mech(1).GetComponent<PlayerMovement>();
        Assert.NotNull(p1.lockTarget);
        int target = p1.lockTarget.GetComponent<PlayerNetwork>().playerNumber;
        Match.Hit(1, target, 100000);
        Match.Until(() => p1.lockTarget != null && p1.lockTarget.GetComponent<PlayerNetwork>().playerNumber != target, 3);
    }

    [Fact]
    public void AMechKnockedOutOfTheRingOrWalkingIntoThePitIsDestroyed()
    {
        Match.Start("MapProvingGround", GameMode.Elimination, 0, ComputerLevel.None, ComputerLevel.Casual);
        Match.UntilPlaying();
        // No damage, but stability 1000 and knockback 20000 must throw the second mech out of the
        // ring: its health reaches zero and it ends more than 200 units away along z.
        Match.Hit(1, 2, 0, 1000, 20000);
        Match.Until(() => Match.Health(2) <= 0, 5);
        Assert.True(Math.Abs(Match.Mech(2).transform.position.z) > 200);
        TestGame.Until("ScenePostGame", 10);
        Assert.Equal(new[] { 1 }, GameSession.Instance.endGame.winners);

        Match.Start("MapDojo", GameMode.Elimination, 0, ComputerLevel.None, ComputerLevel.None);
        Match.UntilPlaying();
        // Holding MoveZ -1 on the dojo walks player 1 into a hazard, which must show HAZARD and
        // give player 2 the win.
        TestGame.Play($"axis {Match.Keyboard} MoveZ -1");
        Match.Until(() => Match.Health(1) <= 0, 10);
        Assert.Equal("HAZARD", Match.Mech(1).GetComponentInChildren<UIGameWarningOverlay>().textBigMessage.text);
        TestGame.Until("ScenePostGame", 10);
        Assert.Equal(new[] { 2 }, GameSession.Instance.endGame.winners);
    }

    [Fact]
    public void MapEffectsBuildTheProvingGroundAndTintTheDojo()
    {
        Match.Start("MapProvingGround", GameMode.Elimination, 0, ComputerLevel.None, ComputerLevel.Casual);
        Assert.True(TestGame.Find("PGTiles").transform.childCount >= 36);
        Assert.Contains(TestGame.Find("PGTiles").GetComponentsInChildren<BoxCollider>(), c => c.transform.position.y > 0);
        Assert.NotEqual(Color.white, RenderSettings.skybox.GetColor("_Tint"));

        Match.Start("MapDojo", GameMode.Elimination, 0, ComputerLevel.None, ComputerLevel.Casual);
        Color glow = TestGame.Find("DojoFloor").GetComponent<Renderer>().material.GetColor("_MKGlowColor");
        Assert.Equal(RenderSettings.skybox.GetColor("_Tint"), glow);
    }

    [Fact]
    public void AFinishedMatchIsReportedToAnalytics()
    {
        Match.Start("MapProvingGround", GameMode.Elimination, 0, ComputerLevel.None, ComputerLevel.Casual);
        Match.UntilPlaying();
        Match.Hit(1, 2, 100000);
        TestGame.Until("ScenePostGame", 10);
        GoogleAnalyticsV4 ga = UnityEngine.Object.FindObjectOfType<GoogleAnalyticsV4>();
        // The match end must be reported with label True, the map by scene name, and the post-game
        // screen among the screens.
        Assert.Contains(ga.events, e => e.GetEventAction() == "matchFinished" && e.GetEventLabel() == "True");
        Assert.Contains(ga.events, e => e.GetEventAction() == "gameMap" && e.GetEventLabel() == "MapProvingGround");
        Assert.Contains("ScenePostGame", ga.screens);
    }

    [Fact]
    public void AtTimeUpTheHealthiestTeamWinsAndEvenTeamsDraw()
    {
        Match.Start("MapProvingGround", GameMode.Elimination, 3, ComputerLevel.None, ComputerLevel.None);
        Match.UntilPlaying();
        // 300 damage leaves player 2 less healthy, so at the 3 second time-up player 1 wins; with
        // no hits both stay equal and both are listed as winners.
        Match.Hit(1, 2, 300);
        TestGame.Until("ScenePostGame", 10);
        Assert.Equal(new[] { 1 }, GameSession.Instance.endGame.winners);

        Match.Start("MapProvingGround", GameMode.Elimination, 3, ComputerLevel.None, ComputerLevel.None);
        TestGame.Until("ScenePostGame", 20);
        Assert.Equal(new[] { 1, 2 }, GameSession.Instance.endGame.winners);
    }

    [Fact]
    public void ATiedDuelAtTimeUpGoesIntoOvertime()
    {
        Match.Start("MapDojo", GameMode.Duel, 3, ComputerLevel.None, ComputerLevel.None);
        Match.UntilPlaying();
        // Both duellists are untouched at time-up, so the tie must bring up the overtime panel and
        // switch the timer off.
        Match.Until(() => GameMain.Interface.overtimePanel.activeSelf, 8);
        Assert.False(GameMain.Timer.isTimed);
        Assert.Equal(1f, Match.Health(1));
    }
}
