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
        TestGame.Until("SceneTitle", 4f);

        AudioSource music = Object.FindObjectOfType<MenuBGM>().GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("BGM_Title", music.clip.name);
    }

    [Fact]
    public void TheLoadingScreenShowsProgressTipsAndTheMostUsedControls()
    {
        TestGame.Start("SceneTitle");
        GameSession.New();
        GameSession.Instance.SetControlLayout(1, "GamepadB");
        GameSession.Instance.SetControlLayout(2, "GamepadB");
        GameSession.Instance.SetControlLayout(3, "GamepadA");
        Preloader.Instance.LoadScene("SceneTitle", true);
        TestGame.Play("wait 10");

        Preloader preloader = Preloader.Instance;
        Assert.True(preloader.isActive);
        Assert.Contains(preloader.tipsText.text, preloader.tips);
        PreloaderControlDisplay controls = Object.FindObjectOfType<PreloaderControlDisplay>();
        Assert.Equal(new[] { false, true, false }, controls.controlDisplay.Select(d => d.activeSelf));
        Assert.Equal(new[] { true, true, false, false }, controls.controlUsers.Select(u => u.activeSelf));

        TestGame.Play("wait 3s");
        Assert.False(preloader.isActive);
        Assert.Equal(1f, preloader.progressBar.fillAmount);
        Assert.Equal(2, TestGame.Log.Count(l => l == "[Scene] SceneTitle"));
    }

    [Fact]
    public void AMenuOpenedWithoutAProfileReturnsToTheBoot()
    {
        TestGame.Start("SceneTitle");
        EngineHost.Reset();
        Scenes.RegisterAll();
        SceneManager.LoadScene("SceneTitle");
        EngineHost.Step();

        Assert.Equal("SceneInitialization", SceneManager.GetActiveScene().name);
    }
}
