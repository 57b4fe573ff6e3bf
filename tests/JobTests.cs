/*
 * Runs each player-facing job from its own scene and checks the outcome. World.Load resets the
 * host, registers the scenes on first use, runs an optional set-up and then loads the scene.
 * World.Do then drives the game with typed commands: screen-coordinate taps, waits in seconds and
 * frame steps. Results are read from scene objects, PlayerPrefs, the loaded level name or the
 * captured console output. Saved scores or a chosen level are put in place in the set-up action,
 * after the reset but before the scene starts. Every Load starts afresh, and the assembly turns
 * off parallel runs because all tests share one host.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>One test for each thing the game does, run from its scene the way the player runs it.</summary>
public class JobTests
{
    [Fact]
    public void OpeningVideoLoadsIntroAfterOneFrame()
    {
        World.Load("OpeningVideo");
        // The first frame still shows the video scene; the switch to Intro is expected only on the
        // second.
        Host.Step();
        Assert.Equal("OpeningVideo", Application.loadedLevelName);
        Host.Step();
        Assert.Equal("Intro", Application.loadedLevelName);
    }

    [Fact]
    public void TouchingTheStartingNoteOnTheBeatGradesItAndLoadsLevelSelect()
    {
        World.Load("Intro");
        StartingNote note = World.Get<StartingNote>();
        // The tap at (630, 919), 5.67 s into Intro, is expected to grade the note PERFECT and
        // start the menu click sound. The load of LevelSelect follows within another 1.5 s.
        World.Do("wait 5.67", "tap 630 919", "wait 0.1");
        Assert.Equal(HIT_TYPE.PERFECT, note.hitType);
        Assert.NotNull(GameObject.Find("SFX MenuClick"));
        World.Do("wait 1.5");
        Assert.Equal("LevelSelect", Application.loadedLevelName);
    }

    [Fact]
    public void LevelListReadsFiveDifficultiesInOrder()
    {
        World.Load("OpeningVideo");
        Levels levels = Levels.GetInstance();
        // Five difficulty groups, level ids 0 to 4 in list order, and Morning Tide as the current
        // level before any choice is made.
        Assert.Equal(5, levels.sortedLevels.Length);
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, System.Array.ConvertAll(levels.levels, l => l.id));
        Assert.Equal(LEVEL_DIFFICULTY.Medium, levels.GetDataByName("Night Circuit").difficulty);
        Assert.Equal("Morning Tide", levels.currentLevel.title);
    }

    [Fact]
    public void TappingAnItemPlaysItsSceneAfterTheDelay()
    {
        World.Load("LevelSelect");
        World.Do("wait 2");
        // The list items exist after two seconds, and the first item's title shows in lower case.
        Assert.Equal("morning tide", World.Text("/Menu/List/LevelSelectItem(Clone)/header/title"));
        World.Do("tap 1024 771");
        Assert.NotNull(GameObject.Find("SFX MenuClick"));
        // The scene is still LevelSelect 1.9 s after the tap and MorningTide 2.1 s after it, which
        // pins the delay inside that window.
        World.Do("wait 1.9");
        Assert.Equal("LevelSelect", Application.loadedLevelName);
        World.Do("wait 0.2");
        Assert.Equal("MorningTide", Application.loadedLevelName);
    }

    [Fact]
    public void LoadingScreenSlidesInAndLoadsTheCurrentLevel()
    {
        World.Load("LevelLoading", () =>
        {
            // Level 1 and the left-slide transition are set before the loading scene starts, so
            // the scene begins with them.
            Levels.GetInstance().currentLevelId = 1;
            LoadingScreen.loadingScreenTransition = "LoadingScreenSlideLeft";
        });
        GameObject screen = GameObject.Find("LoadingScreen");
        Assert.NotNull(screen.GetComponent(typeof(LoadingScreenSlideLeft)));
        World.Do("wait 0.5");
        // Half a second in, the screen has slid to an x between 1000 and 2000.
        Assert.InRange(screen.transform.position.x, 1000, 2000);
        Assert.Equal("paper lanterns", World.Text("/LoadingScreen/LevelSelectItem/header/title"));
        World.Do("wait 0.6");
        // After 1.1 s the level with id 1 has been loaded by its title, and the transition has
        // been set back to FadeIn.
        Assert.Equal("Paper Lanterns", Application.loadedLevelName);
        Assert.Equal("FadeIn", LoadingScreen.loadingScreenTransition);
    }

    [Fact]
    public void NotesTouchedOnTheBeatScoreAndTheLevelEnds()
    {
        World.Load("MorningTide");
        // Two taps, at 2.85 s and 0.97 s later. The saved perfect share is expected to be 0.2, the
        // play count 1, and a start event is logged.
        World.Do("wait 2.85", "tap 1024 1039", "wait 0.97", "tap 1024 180");
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("Morning Tide_Perfect"), 3);
        Assert.Equal(1, PlayerPrefs.GetInt("Morning Tide_played"));
        Assert.Contains("analytics Levels Morning Tide Start", World.Output);
        // Twelve more seconds let the level run out. The level then logs a complete score of 20
        // and loads LevelEnd.
        World.Do("wait 12");
        Assert.Contains("analytics Levels Morning Tide Score Complete 20", World.Output);
        Assert.Equal("LevelEnd", Application.loadedLevelName);
    }

    [Fact]
    public void PauseButtonStopsTheGameAndPlayResumesIt()
    {
        World.Load("MorningTide");
        Assert.False(World.Get<PauseButton>().isActive);
        // The pause button starts inactive. Tapping it one second in pauses the game and shows the
        // menu. The play button at (884, 828) resumes the game and is then destroyed.
        World.Do("wait 1", "tap 1960 1450");
        Assert.True(Game.isPaused);
        Assert.True(GameObject.Find("PauseMenu").active);
        World.Do("tap 884 828");
        Assert.False(Game.isPaused);
        Assert.False(GameObject.Find("PlayButton"));
    }

    [Fact]
    public void LevelEndCountsUpToTheLastScoreAndSharesIt()
    {
        World.Load("LevelEnd", () =>
        {
            // A last score of 0.7 and a perfect share of 0.5 are stored before the end screen
            // loads. After 2.5 s the count-up shows them as 70% and 50%.
            PlayerPrefs.SetFloat("Morning Tide_Last", 0.7f);
            PlayerPrefs.SetFloat("Morning Tide", 0.7f);
            PlayerPrefs.SetFloat("Morning Tide_Perfect", 0.5f);
        });
        World.Do("wait 2.5");
        Assert.Equal("70%", World.Text("/LevelEndHud/LeftRight/levelenditem/progress"));
        Assert.Equal("50%", World.Text("/LevelEndHud/LeftRight/levelenditem/perfect/percent"));
        World.Do("tap 660 160");
        // The share button builds a URL-encoded message that carries both percents and the level
        // title.
        Assert.Contains("OpenURL http://twitter.com/intent/tweet?text=I%20performed%2070%25%20(50%25%20perfect)%20on%20%22Morning+Tide%22", World.Output);
    }

    [Fact]
    public void LevelMeasuresAreCappedCulledAndShownOneAtATime()
    {
        World.Load("OpeningVideo");
        GameObject go = new GameObject("Level");
        Level level = (Level)go.AddComponent(typeof(Level));
        level.MeasureGO = Host.Prefab(new GameObject("Measure"));
        level.MeasureGO.AddComponent(typeof(Measure));
        _ = level.measures;
        level.totalMeasures = 250;
        // Setting 250 measures yields only 200, so the count is capped.
        Assert.Equal(200, level.measures.Length);
        level.totalMeasures = 3;
        // Lowering the total to 3 makes CullExtraMeasures report a change and leave three
        // measures. All three are also counted under otherMeasureGO.
        Assert.True(level.CullExtraMeasures());
        Assert.Equal(3, level.measures.Length);
        Assert.Equal(3, level.otherMeasureGO.transform.childCount);
        // Index 9 is past the end and is clamped to the last index, 2. That measure is placed
        // under the Level object and keeps its one-based name, "Measure 3".
        level.currentMeasure = 9;
        Assert.Equal(2, level.currentMeasure);
        Assert.Equal(go.transform, level.measures[2].transform.parent);
        Assert.Equal("Measure 3", level.measures[2].name);
    }

    [Fact]
    public void SfxManagerPlaysAKnownSoundAndIgnoresAnUnknownOne()
    {
        World.Load("Intro");
        // CreateSound gives null for a name with no sound. A known sound plays on an object named
        // after it, and that object removes itself within 0.6 s.
        Assert.Null(SfxManager.instance.CreateSound("Nothing"));
        SfxManager.instance.PlaySound("NoteMiss");
        GameObject sound = GameObject.Find("SFX NoteMiss");
        Assert.True(sound.audio.isPlaying);
        World.Do("wait 0.6");
        Assert.False(sound);
    }
}
