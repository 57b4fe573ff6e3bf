/*
 * Checks the rules that the player-facing jobs rest on. These cover how a tap's distance from a
 * note's beat becomes a grade and how hits are spread over the saved score keys. They also cover
 * the metronome's derived timing and beat dispatch, the board's ring radii, generated meshes, and
 * the XML level list. The rest check the labels, bars and buttons on the select, end and pause
 * screens. Scene tests load through World.Load and advance by typed waits and taps. Component
 * tests build pieces in an emptied world with Bare.Make, so their fields are set before they wake.
 * Saved values are seeded in set-up actions, so a scene reads them as it starts.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules that the jobs rest on: timing, scoring, the clock, the board, the level list and the screens.</summary>
public class RuleTests
{
    /// <summary>
    /// Each case waits 2.3 s plus its own wait before tapping. A tap at 2.85 s in total is PERFECT,
    /// 3.02 s is NICE and 2.45 s is MISS.
    /// </summary>
    [Theory]
    [InlineData("wait 0.55", HIT_TYPE.PERFECT)]
    [InlineData("wait 0.72", HIT_TYPE.NICE)]
    [InlineData("wait 0.15", HIT_TYPE.MISS)]
    public void NoteIsJudgedByItsDistanceToTheBeat(string wait, HIT_TYPE expected)
    {
        World.Load("MorningTide");
        World.Do("wait 2.3");
        Note note = World.Get<Note>();
        // The grade is first set to CLOSE, so the assertion below can only pass if the tap really
        // changed it.
        note.hitType = HIT_TYPE.CLOSE;
        World.Do(wait, "tap 1024 1039");
        Assert.Equal(expected, note.hitType);
        // A judged note loses its collider, and the callout it spawns uses a material named after
        // the grade.
        Assert.False(note.collider);
        Assert.Equal(expected.ToString(), GameObject.Find("HitCallout(Clone)").renderer.sharedMaterial.name.ToUpper());
    }

    [Fact]
    public void PausedGameIgnoresTapsOnNotes()
    {
        World.Load("MorningTide");
        World.Do("wait 2.8", "tap 1960 1450");
        Note note = World.Get<Note>();
        // The game was paused at 2.8 s. The tap on the note leaves its collider in place, and no
        // last score is saved even a second later.
        World.Do("tap 1024 1039", "wait 1");
        Assert.True(note.collider);
        Assert.Equal(0, PlayerPrefs.GetFloat("Morning Tide_Last"));
    }

    [Fact]
    public void ScoreKeepsFractionsOfAllNotesClampsTheGradientAndOnlyRaisesTheBest()
    {
        World.Load("MorningTide", () =>
        {
            // A best of 0.5 and a best perfect of 0.5 are seeded, so the test can see weaker
            // results leave them alone.
            PlayerPrefs.SetFloat("Morning Tide", 0.5f);
            PlayerPrefs.SetFloat("Morning Tide_BestPerfect", 0.5f);
        });
        World.Do("wait 0.1");
        Game game = World.Get<Game>();
        game.Score(HIT_TYPE.PERFECT);
        // One PERFECT fills the gradient to 1 and saves a last score of 0.1.
        Assert.Equal(1f, Game.gradientAmount);
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("Morning Tide_Last"), 4);
        // Four misses bring the gradient down to 0 and no lower. The run's 0.1 stays under the
        // saved best of 0.5, which is kept.
        for (int i = 0; i < 4; i++) game.Score(HIT_TYPE.MISS);
        Assert.Equal(0f, Game.gradientAmount);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Morning Tide"));
        for (int i = 0; i < 5; i++) game.Score(HIT_TYPE.NICE);
        // Each hit adds 0.1: 1 PERFECT plus 5 NICE give 0.6, and the misses add nothing. That
        // beats the best of 0.5, so it is raised. Best perfect stays 0.5 because this run's
        // perfect share is only 0.1.
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("Morning Tide"), 4);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Morning Tide_BestPerfect"));
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("Morning Tide_Perfect"), 4);
        // The last-miss count is 4, from the four misses.
        Assert.Equal(4, levelenditem.lastMiss);
        Quad mask = (Quad)GameObject.Find("Mask").GetComponent(typeof(Quad));
        // The mask is 2048 × 0.4 = 819.2 wide, matching 1 − 0.6 of a 2048-wide screen.
        Assert.Equal(2048 * 0.4f, mask.size.x, 1);
    }

    /// <summary>
    /// Counts DownBeat calls, so the test can see how often the metronome dispatches to a
    /// registered Timeable.
    /// </summary>
    private class Counter : Timeable
    {
        public int beats;
        public override void DownBeat() { beats++; }
    }

    [Fact]
    public void MetronomeSettersDeriveTheTimingAndDownBeatsComeEveryFourSixteenths()
    {
        Bare.World();
        GameObject go = new GameObject("Metronome");
        MetronomeEmpty metronome = (MetronomeEmpty)go.AddComponent(typeof(MetronomeEmpty));
        // Values before any setter runs: 12 sixteenths per measure, tempo 125, 5512 samples per
        // sixteenth and 1.5 s per measure.
        Assert.Equal(12, metronome.sixteenthsPerMeasure);
        Assert.Equal(125f, metronome.tempo, 3);
        Assert.Equal(5512, metronome.samplesPerSixteenth);
        Assert.Equal(1.5f, metronome.secondsPerMeasure, 3);
        // Zero bpm and zero beats per measure are both raised: bpm to 1, and the measure to 4
        // sixteenths.
        metronome.bpm = 0;
        metronome.beatsPerMeasure = 0;
        Assert.Equal(1f, metronome.bpm);
        Assert.Equal(4, metronome.sixteenthsPerMeasure);
        metronome.beatsPerMeasure = 4;
        metronome.bpm = 120;
        Counter counter = (Counter)go.AddComponent(typeof(Counter));
        // The counter is registered twice and then receives 4 DownBeat calls over eight Beat
        // calls.
        metronome.Register(counter);
        metronome.Register(counter);
        for (int i = 0; i < 8; i++) metronome.Beat();
        Assert.Equal(4, counter.beats);
        // After a single Unregister, eight more Beat calls leave the count at 4, so the counter is
        // fully removed from dispatch.
        metronome.Unregister(counter);
        for (int i = 0; i < 8; i++) metronome.Beat();
        Assert.Equal(4, counter.beats);
        metronome.Play();
        // Play starts timeSamples one measure plus six sixteenths below zero, a negative count-in.
        Assert.Equal(-metronome.samplesPerMeasure - 6 * metronome.samplesPerSixteenth, metronome.timeSamples);
    }

    [Fact]
    public void LevelMusicStartsAfterTheCountInAndStopsWhilePaused()
    {
        World.Load("MorningTide");
        AudioSource music = GameObject.Find("/Game/Level").audio;
        // The music is silent at 2.2 s and playing by 2.3 s. The pause command stops it and shows
        // the pause menu.
        World.Do("wait 2.2");
        Assert.False(music.isPlaying);
        World.Do("wait 0.1");
        Assert.True(music.isPlaying);
        World.Do("pause");
        Assert.False(music.isPlaying);
        Assert.True(GameObject.Find("PauseMenu").active);
    }

    [Fact]
    public void IntroCountsMeasuresThroughTheMetronome()
    {
        World.Load("Intro");
        World.Do("wait 4.5");
        // At 4.5 s into Intro, the intro has reached measure 2.
        Assert.Equal(2, World.Get<Intro>().currentMeasure);
    }

    [Fact]
    public void BoardEasesRadiiAndRebuildsItsRings()
    {
        World.Load("Intro");
        Board board = Board.GetInstance();
        // Radii run from 140 at index 0 to 950 at index 20. Index 10 gives 503.1, below the
        // halfway value of 545, so the radius grows faster toward the outside.
        Assert.Equal(140f, board.GetRadiusAtIndex(0), 2);
        Assert.Equal(503.1f, board.GetRadiusAtIndex(10), 1);
        Assert.Equal(950f, board.GetRadiusAtIndex(20), 2);
        // The scalar 5/6 also gives the outer radius of 950.
        Assert.Equal(950f, board.GetRadiusAtScalar(5f / 6f), 2);
        // Four rings rebuild the board with four children. Index 12, past the last ring, still
        // gives 950, as does the last ring itself.
        board.ringCount = 4;
        Assert.Equal(4, board.transform.childCount);
        Assert.Equal(950f, board.GetRadiusAtIndex(12), 2);
        Assert.Equal(950f, board.rings[3].radius, 2);
    }

    [Fact]
    public void MeshesAreBuiltForCirclesSlidersAndTrails()
    {
        World.Load("MorningTide");
        DrawCircle circle = Bare.Make<DrawCircle>(null);
        circle.radius = 500;
        circle.ForceRedraw();
        MeshFilter filter = (MeshFilter)circle.GetComponent(typeof(MeshFilter));
        // A circle of radius 500 has 102 vertices, and its second vertex sits at y 500.15, just
        // beyond the radius.
        Assert.Equal(102, filter.sharedMesh.vertices.Length);
        Assert.Equal(500.15f, filter.sharedMesh.vertices[1].y, 2);

        // The slider spans beats 4 to 12 under measure 1 and turns through a quarter circle. After
        // 0.05 s its band mesh has 62 vertices. It starts at the ring radius for index 4 and takes
        // the level's primary colour.
        NoteSlider slider = Bare.Make<NoteSlider>(s => { s.beat = 4; s.beatEnd = 12; }, typeof(MeshRenderer));
        slider.renderer.sharedMaterial = new Material("Slider");
        slider.transform.parent = Level.instance.measures[1].transform;
        slider.curvature = 100;
        slider.angleStart = 0;
        slider.angleEnd = Mathf.PI / 2;
        World.Do("wait 0.05");
        Mesh band = ((MeshFilter)slider.GetComponent(typeof(MeshFilter))).sharedMesh;
        Assert.Equal(62, band.vertices.Length);
        Assert.Equal(Board.GetInstance().GetRadiusAtIndex(4), slider.positionStart.x, 2);
        Assert.Equal(Level.instance.primaryColor, slider.renderer.material.GetColor("_Color"));

        Trail trail = Bare.Make<Trail>(t => { t.time = 1; t.startWidth = 10; t.minVertexDistance = 5; });
        // The trail moves 20 units each frame for ten frames, more than its minVertexDistance of
        // 5, so the strip has at least 10 vertices. Once its 1 s time has passed, 1.2 s later,
        // only 4 remain, and nothing in the output mentions an exception.
        for (int i = 0; i < 10; i++)
        {
            trail.transform.position = new Vector3(i * 20, 0, 0);
            Host.Step();
        }
        Mesh strip = ((MeshFilter)trail.GetComponent(typeof(MeshFilter))).sharedMesh;
        Assert.True(strip.vertices.Length >= 10);
        World.Do("wait 1.2");
        Assert.Equal(4, strip.vertices.Length);
        Assert.DoesNotContain("Exception", World.Output);
    }

    [Fact]
    public void LevelListRoundTripsThroughXmlAndRefilesMisplacedLevels()
    {
        World.Load("OpeningVideo");
        Levels levels = Levels.GetInstance();
        string file = Application.dataPath + "/Resources/levels.xml";
        // The XML file is read first and written back in finally, so the save in this test never
        // leaves the changed title on disk, even when an assertion fails.
        string original = File.ReadAllText(file);
        try
        {
            levels.sortedLevels[1][0].title = "Changed";
            levels.SaveToXML();
            levels.LoadFromXML();
            Assert.Equal("Changed", levels.sortedLevels[1][0].title);
            // color_1 must come back from the round trip as (1, 0.6, 0.1).
            Assert.Equal(new Color(1, 0.6f, 0.1f), levels.sortedLevels[1][0].color_1);
        }
        finally
        {
            File.WriteAllText(file, original);
        }
        LevelData misfiled = levels.sortedLevels[0][0];
        // The first level of group 0 is marked Hard. SanityCheckLevels then moves it into group 3
        // and leaves group 0 empty.
        misfiled.difficulty = LEVEL_DIFFICULTY.Hard;
        levels.SanityCheckLevels();
        Assert.Empty(levels.sortedLevels[0]);
        Assert.Contains(misfiled, levels.sortedLevels[3]);
    }

    [Fact]
    public void CrossbarPutsTheLeftBarLeftOfTheHeadingAndTheRightBarRight()
    {
        Bare.World();
        LevelSelectCrossbar crossbar = Bare.Make<LevelSelectCrossbar>(c =>
        {
            c.spacing = 10;
            c.heading = new GameObject("heading");
            c.heading.AddComponent(typeof(TextMesh));
            c.leftBar = new GameObject("left");
            c.leftBar.AddComponent(typeof(MeshRenderer));
            c.rightBar = new GameObject("right");
            c.rightBar.AddComponent(typeof(MeshRenderer));
        });
        // With spacing 10 and an empty heading, the bars land at x −145 and 145, on either side of
        // the heading.
        Assert.Equal(-145f, crossbar.leftBar.transform.position.x);
        Assert.Equal(145f, crossbar.rightBar.transform.position.x);
    }

    [Fact]
    public void LevelItemsShowNewOrSavedBestTheirLengthAndAnArtistCutToWidth()
    {
        World.Load("LevelSelect", () =>
        {
            // The saved 0.42 shows as 42%, while an unplayed level shows NEW!. Group 4 is set to
            // null before the scene loads, and the list must still build.
            PlayerPrefs.SetFloat("Morning Tide", 0.42f);
            Levels.GetInstance().sortedLevels[4] = null;
        });
        World.Do("wait 3");
        LevelSelectItem[] items = (LevelSelectItem[])Object.FindObjectsOfType(typeof(LevelSelectItem));
        Func<int, string, string> text = (i, path) => ((TextMesh)items[i].transform.Find(path).GetComponent(typeof(TextMesh))).text;
        Assert.Equal("42%", text(0, "progress"));
        Assert.Equal("NEW!", text(1, "progress"));
        Assert.Equal("ana lume", text(0, "header/artist"));
        // An artist name too wide for the item is cut short and given a trailing ellipsis.
        Assert.Equal("the extraordinarily long na...", text(2, "header/artist"));
        Assert.Equal("0:16", text(2, "header/time"));
        // The third difficulty display lights three of five pips. The first unlit pip shifts its
        // texture by 0.5 in u.
        HudDifficultyIndicator[] pips = ((HudDifficulty)Object.FindObjectsOfType(typeof(HudDifficulty))[2]).indicators;
        Assert.Equal(new[] { true, true, true, false, false }, Array.ConvertAll(pips, p => p.on));
        Assert.Equal(0.5f, pips[3].quad.uvOffset.x);
        // 3725 s is 1 h 2 min 5 s, and the item shows 2:05: the minutes left after whole hours,
        // then the seconds.
        items[3].Create(new LevelData { title = "Long", artistName = "Kiro", lengthInSeconds = 3725 });
        Assert.Equal("2:05", text(3, "header/time"));
    }

    /// <summary>
    /// In the first case the last score of 0.7 is below the best of 0.9 and perfect is full, so the
    /// message shows but no record. In the second the last equals the best at 0.7 and perfect is
    /// half, so the record shows but no message.
    /// </summary>
    [Theory]
    [InlineData(0.7f, 0.9f, 1f, false, true)]
    [InlineData(0.7f, 0.7f, 0.5f, true, false)]
    public void LevelEndShowsRecordOnlyForANewBestAndTheMessageOnlyAtFullPerfect(float last, float best, float perfect, bool record, bool message)
    {
        World.Load("LevelEnd", () =>
        {
            PlayerPrefs.SetFloat("Morning Tide_Last", last);
            PlayerPrefs.SetFloat("Morning Tide", best);
            PlayerPrefs.SetFloat("Morning Tide_Perfect", perfect);
        });
        World.Do("wait 3.2");
        Assert.Equal(record, GameObject.Find("/LevelEndHud/LeftRight/levelenditem/record").renderer.enabled);
        Assert.Equal(message, GameObject.Find("/LevelEndHud/LeftRight/levelenditem/perfect_msg").renderer.enabled);
    }

    [Fact]
    public void LevelEndCutsTheArtistOfATitleTooWideToAnEllipsis()
    {
        // A title of 50 'w' characters is so wide that none of the artist text fits, leaving only
        // the ellipsis.
        World.Load("LevelEnd", () => Levels.GetInstance().currentLevel.title = new string('w', 50));
        World.Do("wait 0.1");
        Assert.Equal("...", World.Text("/LevelEndHud/LeftRight/levelenditem/header/artist"));
    }

    [Fact]
    public void ForwardIsInertOnTheLastLevelReverseOnTheFirstAndEachMovesOtherwise()
    {
        World.Load("LevelEnd");
        // On the first level, id 0 by default, the back button at (160, 160) does nothing.
        World.Do("tap 160 160", "wait 0.1");
        Assert.Equal("LevelEnd", Application.loadedLevelName);
        World.Load("LevelEnd", () => Levels.GetInstance().currentLevelId = 4);
        // On level 4, the last, the forward button at (1860, 160) does nothing. Back then moves to
        // level 3 and loads LevelLoading with the right-slide screen.
        World.Do("tap 1860 160", "wait 0.1");
        Assert.Equal("LevelEnd", Application.loadedLevelName);
        World.Do("tap 160 160");
        Assert.Equal("LevelLoading", Application.loadedLevelName);
        Assert.Equal(3, Levels.GetInstance().currentLevelId);
        Assert.NotNull(GameObject.Find("LoadingScreen").GetComponent(typeof(LoadingScreenSlideRight)));
    }

    [Theory]
    [InlineData("tap 1024 828", "LevelLoading")]
    [InlineData("tap 1164 828", "LevelSelect")]
    public void PauseMenuRestartsOrStops(string tap, string scene)
    {
        World.Load("MorningTide");
        World.Do("wait 1", "tap 1960 1450", tap);
        Assert.Equal(scene, Application.loadedLevelName);
    }

    [Theory]
    [InlineData(-20.0, 2.2, "3 DAYS LEFT!")]
    [InlineData(-20.0, 0.2, "1 DAY LEFT!")]
    [InlineData(-20.0, -0.1, null)]
    [InlineData(1.0, 10.0, null)]
    public void BannerCountsDaysInsideItsDatesAndHidesOutside(double startDays, double endDays, string shown)
    {
        Bare.World();
        Kickstarter banner = Bare.Make<Kickstarter>(k =>
        {
            k.startDate = DateTime.Now.AddDays(startDays).ToString("o");
            k.endDate = DateTime.Now.AddDays(endDays).ToString("o");
            k.text = (TextMesh)k.gameObject.AddComponent(typeof(TextMesh));
        });
        Assert.Equal(shown != null, banner.gameObject.active);
        if (shown != null) Assert.Equal(shown, ((TextMesh)banner.GetComponent(typeof(TextMesh))).text);
    }

    [Fact]
    public void ScrollStaysWithinTheListAndTheStoreLinkIsTrackedAndTheBannerOpensOnlyItsLink()
    {
        World.Load("LevelSelect");
        // Tapping the banner at (724, 37) opens its link, and the scene stays LevelSelect.
        World.Do("tap 724 37", "wait 2.5");
        Assert.Contains("OpenURL http://crowdfunding.example/campaign", World.Output);
        Assert.Equal("LevelSelect", Application.loadedLevelName);
        Transform list = GameObject.Find("/Menu/List").transform;
        // The first drag tries to scroll past the top. The list settles at y 0, and a scroll click
        // sounds.
        World.Do("drag 1024 1300 1024 300", "wait 2");
        Assert.Equal(0f, list.position.y, 1);
        Assert.NotNull(GameObject.Find("SFX ScrollClick"));
        // Three drags the other way settle at 340 × 12 − 125 = 3955, the bottom bound. A tap at
        // (1024, 1100) then hits the store link, which is tracked and opened.
        World.Do("drag 1024 100 1024 1400", "drag 1024 100 1024 1400", "drag 1024 100 1024 1400", "wait 3");
        Assert.Equal(340 * 12 - 125, list.position.y, 0);
        World.Do("tap 1024 1100");
        Assert.Contains("analytics External Link Bandcamp", World.Output);
        Assert.Contains("OpenURL http://musicstore.example/", World.Output);
    }
}
