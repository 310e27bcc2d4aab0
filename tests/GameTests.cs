/*
 * Plays the game end to end through its text-command host. Each test gets a fresh class instance,
 * so the constructor gives it an empty temporary save folder and launches the game. Tests then
 * drive the game with `Play`, which feeds command lines to `Game.Run` and captures everything
 * written to the console. Results are checked in three ways: scene objects looked up by name, the
 * `SaveController` singleton's stored state, and console lines such as "plays coin" or "Ad:
 * interstitial".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Unity's world is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as example/ does, with a save folder of its own, and plays it with a player's
/// command lines.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Console output of the launch in the constructor, read by the music and banner tests, which
    /// check what happened before any command ran.
    /// </summary>
    readonly string launch;

    public GameTests()
    {
        // Set before `Game.Launch` runs, so every save written in this test goes to a folder no
        // other test uses.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        launch = Capture(Game.Launch);
    }

    /// <summary>
    /// Swaps `Console.Out` for a `StringWriter`, runs the action and returns what it wrote. The
    /// `finally` restores the real console even when the action throws, so later tests do not write
    /// into a stale writer.
    /// </summary>
    static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// Runs the lines in order and returns their combined output, so a test can assert on one
    /// command's output or a whole sequence's.
    /// </summary>
    static string Play(params string[] lines) => Capture(() => Array.ForEach(lines, Game.Run));

    static SaveController Save => SaveController.GetInstance();

    /// <summary>
    /// Unity's `GameObject.Find` returns only active objects, so this reports whether an object is
    /// currently visible rather than whether it exists.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;

    static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;

    /// <summary>
    /// Valid only once a level with a playable character is loaded; before that the list is empty
    /// or absent.
    /// </summary>
    static Transform Runner => LevelManager.Instance.CurrentPlayableCharacters[0].transform;

    /// <summary>
    /// Counts only interstitial and video ad lines, so banner lines do not affect the pacing
    /// checks. `StartsWith` still matches when a line ends in '\r'.
    /// </summary>
    static int Ads(string output) => output.Split('\n').Count(line => line.StartsWith("Ad: interstitial") || line.StartsWith("Ad: video"));

    [Fact]
    public void SettingsScoresAndUnlocksSurviveARestart()
    {
        Save.toggleSound();
        Save.toggleMusic();
        Save.updateScoreList(120);
        Save.unlockCharacter(2);
        // Relaunches against the same save folder, so the asserts read what the first session
        // saved.
        Game.Launch();
        Assert.False(Save.isSoundEnabled() || Save.isMusicEnabled());
        Assert.Equal(120, Save.getHighScore());
        Assert.False(Save.isCharacterLocked(2));
        // Character 1 staying locked shows that only the character explicitly unlocked changed.
        Assert.True(Save.isCharacterLocked(1));
    }

    [Fact]
    public void TogglesShowTheMarkersMuteTheSourcesAndSaveTheChoice()
    {
        Assert.False(Shown("XSound") || Shown("XMusic"));
        Play("Menu ToggleSound", "Menu ToggleMusic");
        AudioManagerController audio = AudioManagerController.GetAudioManagerInstance();
        Assert.True(Shown("XSound") && Shown("XMusic"));
        Assert.True(audio.audioSourceEffects.mute && audio.audioSourceMusic.mute);
        Assert.False(Save.isSoundEnabled() || Save.isMusicEnabled());
    }

    [Fact]
    public void HighScoresOpenWithTheTopFiveAndClose()
    {
        // Six scores go in, so the list shows the five highest, each followed by a newline, and 10
        // drops off.
        Array.ForEach(new float[] { 10, 20, 30, 40, 50, 60 }, Save.updateScoreList);
        Play("Menu showScores");
        Assert.Equal("60\n50\n40\n30\n20\n", TextOf("ScoresText"));
        Play("ScoresClose Hide");
        Assert.False(Shown("ScoresScreen"));
    }

    [Fact]
    public void CreditsOpenAndTheirLinkOpensTheCreditsAddress()
    {
        Play("Menu showCredits");
        Assert.True(Shown("CreditsScreen"));
        Assert.Contains("Opens http://www.playonloop.com", Play("Credits PlayOnLoopLink"));
    }

    [Fact]
    public void RateUsOpensTheStore() => Assert.Contains("Opens market://details?id=com.example.skyrun", Play("Menu RateUs"));

    [Fact]
    public void BrowsingWrapsAndHintsTheHighScoreOnLockedCharacters()
    {
        // Stepping back from character 0 wraps to character 3, whose high-score text reads "High
        // Score: 0"; stepping forward wraps back to character 0, whose text is empty.
        Play("Pups PreviousCharacter");
        Assert.True(Shown("Pup3") && !Shown("Pup0"));
        Assert.Equal("High Score: 0", TextOf("HighScoreText"));
        Play("Pups NextCharacter");
        Assert.True(Shown("Pup0") && !Shown("Pup3"));
        Assert.Equal("", TextOf("HighScoreText"));
    }

    [Fact]
    public void UnlockingNeedsTheCharactersScore()
    {
        // 49 is rejected and 50 accepted, so character 1's threshold lies between them.
        Save.updateScoreList(49);
        Play("Pups NextCharacter");
        Assert.Contains("plays unlock error", Play("Pup1 unlockCharacter 1"));
        Assert.True(Save.isCharacterLocked(1) && Shown("Lockpad1"));
        Save.updateScoreList(50);
        // The trailing newline tells the success line "plays unlock" apart from "plays unlock
        // error", which also contains it.
        Assert.Contains("plays unlock" + Environment.NewLine, Play("Pup1 unlockCharacter 1"));
        Assert.False(Save.isCharacterLocked(1));
        Assert.True(GameObject.Find("Particles1").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(!Shown("Lockpad1") && Shown("Select1"));
    }

    [Fact]
    public void MenuCharactersPlayIdleOrDive()
    {
        Assert.True(GameObject.Find("Pup0").GetComponent<Animation>().IsPlaying("idle"));
        Play("Pups NextCharacter");
        Assert.True(GameObject.Find("Pup1").GetComponent<Animation>().IsPlaying("dive"));
    }

    [Fact]
    public void PickingACharacterLoadsTheLevelWithItAndKeepsTheManagers()
    {
        GameObject save = GameObject.Find("SaveManager");
        Play("Pups SelectLevel 2");
        Assert.Equal("SkyTheory", SceneManager.GetActiveScene().name);
        Assert.True(Shown("Runner2(Clone)"));
        Play("Map GoToLevel StartScreen");
        // The same `SaveManager` instance survives the round trip, and each kept manager exists
        // exactly once, so returning to the menu does not create duplicates.
        Assert.Same(save, GameObject.Find("SaveManager"));
        foreach (string kept in new[] { "SaveManager", "AudioManager", "AudioMenuManager", "AdsManager", "MasterManager" })
        {
            Assert.Single(Host.Objects, o => o.name == kept);
        }
    }

    [Fact]
    public void TheRunStartsAfterTheIntroAndGainsPointsAndDistance()
    {
        Play("Pups SelectLevel 0");
        // Exactly one of the three backgrounds is active.
        Assert.Single(new[] { "Background0", "Background1", "Background2" }, Shown);
        // The runner stays kinematic during the intro; after two seconds the run is in progress
        // and physics is on.
        Assert.True(Runner.GetComponent<Rigidbody>().isKinematic);
        Play("wait 2");
        Assert.Equal(GameManager.GameStatus.GameInProgress, GameManager.Instance.Status);
        Assert.False(Runner.GetComponent<Rigidbody>().isKinematic);
        Assert.True(GameManager.Instance.Points > 0 && LevelManager.Instance.DistanceTraveled > 0);
    }

    [Fact]
    public void SwipesChangeLaneJumpAndDuck()
    {
        // A right swipe moves toward z = -3. After a part of a second the runner is between lanes,
        // and after a further second it is in the new lane.
        Play("Pups SelectLevel 0", "wait 1", "swipe 100 0");
        Assert.InRange(Runner.position.z, -2.9f, -0.1f);
        Play("wait 1");
        Assert.Equal(-3, Runner.position.z);
        Play("swipe -100 0", "wait 1");
        Assert.Equal(0, Runner.position.z);
        // After only a Cookie contact ends, an up swipe still jumps with vertical speed 20; the
        // last test shows that leaving Ground blocks the jump.
        Play("leave Runner0(Clone) Cookie", "swipe 0 100");
        Assert.Equal(20, Runner.GetComponent<Rigidbody>().velocity.y);
        Play("swipe 0 -100");
        // Ducking halves the height scale from 0.02 to 0.01 and restores it after half a second.
        Assert.Equal(0.01f, Runner.localScale.y);
        Play("wait 0.5");
        Assert.Equal(0.02f, Runner.localScale.y);
    }

    [Fact]
    public void ACoinAddsFivePointsWithThePopUpAndItsSound()
    {
        Play("Pups SelectLevel 0");
        Assert.Contains("plays coin", Play("hit Runner0(Clone) Coin"));
        Assert.Equal(5, GameManager.Instance.Points);
        Assert.True(Shown("PopUp") && !Shown("Coin"));
    }

    [Fact]
    public void TheSpeedBonusRaisesTheSpeedForThreeSeconds()
    {
        Play("Pups SelectLevel 0", "hit Runner0(Clone) SpeedBonus");
        // The third argument compares to three decimal places. Speed stays 12 at 2.8 s and is back
        // to 10 by 3.0 s.
        Assert.Equal(12, LevelManager.Instance.Speed, 3);
        Play("wait 2.8");
        Assert.Equal(12, LevelManager.Instance.Speed, 3);
        Play("wait 0.2");
        Assert.Equal(10, LevelManager.Instance.Speed, 3);
    }

    [Fact]
    public void ACookieIsCountedWhenThePlayerTouchesIt()
    {
        Play("Pups SelectLevel 0", "hit Runner0(Clone) Cookie");
        Assert.Equal(1, LevelManager.Instance.CookiesCollected);
        Assert.False(Shown("Cookie"));
    }

    [Fact]
    public void DeathShowsGameOverSavesTheRunsScoreAndShowsAnInterstitial()
    {
        var events = new List<string>();
        // Collects every event name. It unsubscribes before the asserts, so the handler is removed
        // even if an assert fails.
        MMEventManager.EventTriggered += events.Add;
        Play("Pups SelectLevel 0", "wait 3");
        string output = Play("Runner0(Clone) Die");
        MMEventManager.EventTriggered -= events.Add;
        Assert.True(Shown("GameOverScreen"));
        Assert.Equal(GameManager.GameStatus.GameOver, GameManager.Instance.Status);
        // Over the level load, the wait and the death, the only event raised is GameOver.
        Assert.Equal(new[] { "GameOver" }, events);
        Assert.True(Save.getHighScore() > 0);
        // The saved score is the run's points rounded to a whole number.
        Assert.Equal((int)Mathf.Round(GameManager.Instance.Points), Save.getHighScore());
        Assert.Equal(1, Ads(output));
    }

    [Fact]
    public void MusicFollowsTheSceneWithTheSavedMute()
    {
        AudioSource music = AudioManagerController.GetAudioManagerInstance().audioSourceMusic;
        AudioSource menuMusic = AudioMenuManagerController.getAudioMenuManagerController().audioSourceMusic;
        Assert.Contains("AudioManager plays menu music", launch);
        Save.toggleMusic();
        Play("Pups SelectLevel 0");
        Assert.Equal("game music", music.clip.name);
        // Music muted in the menu stays muted in the game scene, and the menu's music source stops
        // there.
        Assert.True(music.isPlaying && music.mute && !menuMusic.isPlaying);
        Play("Map GoToLevel StartScreen");
        Assert.True(menuMusic.isPlaying && menuMusic.mute);
        Save.toggleMusic();
        Play("Pups SelectLevel 0", "Map GoToLevel StartScreen");
        // After unmuting and returning to the menu, the main source switches back to the menu clip
        // and both sources play unmuted.
        Assert.Equal("menu music", music.clip.name);
        Assert.True(music.isPlaying && !music.mute && menuMusic.isPlaying && !menuMusic.mute);
    }

    [Fact]
    public void TheBannerShowsAtLaunchAndAFinishedRewardedVideoHoldsTheNextInterstitialBack()
    {
        Assert.Contains("Ad: banner", launch);
        Play("AdsManager ShowRewardedUnityAd");
        // Finishing a rewarded video suppresses the interstitial that follows it.
        Assert.Equal(0, Ads(Play("AdsManager ShowInterstitial")));
    }

    [Fact]
    public void FogIsOnWithTheCamerasColour()
    {
        Assert.True(RenderSettings.fog);
        Assert.Equal(GameObject.Find("Camera").GetComponent<CameraController>().fogColor, RenderSettings.fogColor);
    }

    [Fact]
    public void ScoresStayDescendingUnderTheMarkerWithoutRepeatsAndTheLowestDropsOut()
    {
        // 50.4 is added after 50 but does not appear, and the lowest of the seven distinct values,
        // 10, drops out. The result is the infinity marker followed by the top six in descending
        // order.
        Array.ForEach(new[] { 30, 10, 70, 50, 20, 60, 40, 50.4f }, Save.updateScoreList);
        Assert.Equal(new[] { float.PositiveInfinity, 70, 60, 50, 40, 30, 20 }, Save.getScores());
        // The high score skips the infinity marker and reports 70.
        Assert.Equal(70, Save.getHighScore());
    }

    [Fact]
    public void ASaveFileWithAForeignTypeIsRefused()
    {
        using (FileStream file = File.Create(Path.Combine(Application.persistentDataPath, "save.octo")))
        {
            // Writes a serialized string list where the save file belongs, so loading meets a type
            // it must reject.
            new BinaryFormatter().Serialize(file, new List<string> { "score" });
        }
        Assert.Throws<SerializationException>(() => Save.loadSaveFile());
    }

    [Fact]
    public void SwipesPastTheThresholdSendOneActionAlongTheLargerAxisPerTouch()
    {
        Play("Pups SelectLevel 0");
        // None of these short movements triggers an action; 30 along one axis does, and the larger
        // axis picks the direction (12,30 is up, -30,12 is left).
        Assert.DoesNotContain("Called", Play("swipe 15 0", "swipe 0 -10", "swipe 10 10"));
        Assert.Contains("Called: UpButtonDown", Play("swipe 12 30"));
        Assert.Contains("Called: LeftButtonDown", Play("swipe -30 12"));
        string output = Capture(() =>
        {
            // One touch runs Began, right, then up, then Canceled. Only the first crossing of the
            // threshold sends an action, and a new swipe afterwards works again.
            foreach ((TouchPhase phase, float x, float y) in new[] { (TouchPhase.Began, 0f, 0f), (TouchPhase.Moved, 100f, 0f), (TouchPhase.Moved, 100f, 200f), (TouchPhase.Canceled, 100f, 200f) })
            {
                Host.Touches = new[] { new Touch { phase = phase, position = new Vector2(x, y) } };
                Host.Frame(0.1f);
            }
        });
        Assert.Single(output.Split('\n'), line => line.StartsWith("Called"));
        Assert.Contains("Called: UpButtonDown", Play("swipe 0 100"));
    }

    [Fact]
    public void LanesStopAtTheEdgesAndMovesWaitForTheLaneChange()
    {
        // Two left swipes from the middle lane stop at z = 3.
        Play("Pups SelectLevel 0", "wait 1", "swipe -100 0", "wait 1", "swipe -100 0", "wait 1");
        Assert.Equal(3, Runner.position.z);
        // While the first right swipe's lane change runs, the second swipe and the duck are
        // ignored: the runner ends one lane over at z = 0 with its height unchanged.
        Play("swipe 100 0", "swipe 100 0", "swipe 0 -100");
        Assert.Equal(0.02f, Runner.localScale.y);
        Play("wait 1");
        Assert.Equal(0, Runner.position.z);
        Play("swipe 100 0", "wait 1", "swipe 100 0", "wait 1");
        Assert.Equal(-3, Runner.position.z);
        Play("leave Runner0(Clone) Ground", "swipe 0 100");
        // After leaving Ground, an up swipe leaves the vertical speed at 0.
        Assert.Equal(0, Runner.GetComponent<Rigidbody>().velocity.y);
    }

    [Fact]
    public void InterstitialsKeepThirtySecondsApart()
    {
        // An interstitial shows at first, is refused after 29 seconds, and shows again once 30
        // seconds have passed.
        Assert.Equal(1, Ads(Play("AdsManager ShowInterstitial")));
        Assert.Equal(0, Ads(Play("wait 29", "AdsManager ShowInterstitial")));
        Assert.Equal(1, Ads(Play("wait 1", "AdsManager ShowInterstitial")));
    }

    [Fact]
    public void MenuMusicGoesOnIntoTheLoadingScreenOnlyFromTheMenus()
    {
        AudioSource menuMusic = AudioMenuManagerController.getAudioMenuManagerController().audioSourceMusic;
        // Registers an empty scene so it can be loaded. Loading it from the menu keeps the menu
        // music playing; loading it again from itself stops it.
        Host.Register("LoadingScreen", () => { });
        SceneManager.LoadScene("LoadingScreen");
        Assert.True(menuMusic.isPlaying);
        SceneManager.LoadScene("LoadingScreen");
        Assert.False(menuMusic.isPlaying);
    }

    [Fact]
    public void GameOverHappensOnce()
    {
        Play("Pups SelectLevel 0", "wait 2", "Runner0(Clone) Die");
        int score = Save.getHighScore();
        // The added points and the 31-second wait, which clears the interstitial gap, bring no
        // second ad and no new saved score, so the game-over steps run only once.
        GameManager.Instance.AddPoints(100);
        Assert.Equal(0, Ads(Play("wait 31")));
        Assert.Equal(score, Save.getHighScore());
    }
}
