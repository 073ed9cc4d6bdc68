/*
 * Checks boot and the loading screen: each test starts the game at a named scene, drives it with
 * scripted Play commands and Until waits, then reads the scene log, the singletons and the
 * preloader's control display.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootLoadsTheGameDataThenShowsTheSplashAndTheTitle()
    {
        TestGame.Start("SceneInitialization");
        TestGame.Until("SceneTitle", 30f);
        TestGame.Play("wait 2s");

        // Only "[Scene]" log lines are compared, as a whole sequence, so an extra or repeated
        // scene load fails as surely as a missing one.
        Assert.Equal(new[] { "[Scene] SceneInitialization", "[Scene] SceneLogos", "[Scene] SceneTitle" }, TestGame.Log.Where(l => l.StartsWith("[Scene]")));
        Assert.True(Data.Instance != null && Data.Instance.Equippables.data.Count > 0);
        Assert.Equal(Data.Instance.maxMechSlots, Profile.Instance.mechProfiles.Count);
        Assert.True(Preloader.Instance != null && !Preloader.Instance.isActive);
        Assert.True(Object.FindObjectOfType<AlphaDisclaimer>() != null);
        Assert.NotNull(LocalizationManager.Instance);
    }

    [Fact]
    public void EscapeSkipsTheSplashAndTheTitleMusicStarts()
    {
        TestGame.Start("SceneLogos");
        TestGame.Play("wait 1s; key Escape");
        // Escape goes in one second after the splash starts and the title has only four seconds to
        // appear, so the splash must be cut short.
        TestGame.Until("SceneTitle", 4f);

        AudioSource music = Object.FindObjectOfType<MenuBGM>().GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("BGM_Title", music.clip.name);
    }

    [Fact]
    public void TheLoadingScreenBeforeAnArcadeMatchShowsProgressTipsAndThePlayersControls()
    {
        TestGame.Start("SceneArcade");
        TestGame.Play("wait 0.5s; connect; press 1 Boost; click ButtonMech1; click ButtonNormal");
        TestGame.Until("ScenePreGame", 20f);
        TestGame.Play("wait 3.1s");

        Preloader preloader = Preloader.Instance;
        Assert.True(preloader.isActive && preloader.controlsOverlay.activeSelf);
        Assert.Contains(preloader.tipsText.text, preloader.tips);
        PreloaderControlDisplay controls = Object.FindObjectOfType<PreloaderControlDisplay>();
        // Only the first of three displays and the first of four user markers may be on, matching
        // the single pad player set up above.
        Assert.Equal(new[] { true, false, false }, controls.controlDisplay.Select(d => d.activeSelf));
        Assert.Equal(new[] { true, false, false, false }, controls.controlUsers.Select(u => u.activeSelf));

        TestGame.Until(GameSession.Instance.mapScene, 5f);
        TestGame.Play("wait 2s");
        Assert.False(preloader.isActive);
        Assert.Equal(1f, preloader.progressBar.fillAmount);
    }

    [Fact]
    public void TheLoadingScreenShowsTheLayoutMostPlayersUse()
    {
        TestGame.Start("SceneTitle");
        GameSession.New();
        GameSession.Instance.SetControlLayout(1, "GamepadB");
        GameSession.Instance.SetControlLayout(2, "GamepadB");
        GameSession.Instance.SetControlLayout(3, "GamepadA");
        Preloader.Instance.LoadScene("SceneTitle", true);
        TestGame.Play("wait 10");

        PreloaderControlDisplay controls = Object.FindObjectOfType<PreloaderControlDisplay>();
        // Players 1 and 2 use GamepadB and player 3 GamepadA, so the majority layout's display,
        // the second, is expected, with one user marker per GamepadB player.
        Assert.Equal(new[] { false, true, false }, controls.controlDisplay.Select(d => d.activeSelf));
        Assert.Equal(new[] { true, true, false, false }, controls.controlUsers.Select(u => u.activeSelf));
    }

    [Fact]
    public void AMenuOpenedWithoutAProfileReturnsToTheBoot()
    {
        TestGame.Start("SceneTitle");
        // Resetting, re-registering the scenes and loading the title directly skips boot; one step
        // later the boot scene must be active.
        EngineHost.Reset();
        Scenes.RegisterAll();
        SceneManager.LoadScene("SceneTitle");
        EngineHost.Step();

        Assert.Equal("SceneInitialization", SceneManager.GetActiveScene().name);
    }
}
