// The game's scenes and prefabs, built in code by the host in place of the engine's scene files:
// just the objects, names and hierarchy that the scripts look up, bind, send to or instantiate,
// with blank placeholder art (plain materials, silent clips). Private [SerializeField] fields are
// set before the objects wake, as the engine's loader would.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Register must run before the first Host.Load, because Load finds builders by name and only logs
/// a missing one. Each builder runs inside Host.Load after the old scene's roots are destroyed.
/// Load then sends OnLevelWasLoaded, so every field a builder sets is already in place by then.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // The factory runs on the first Resources.Load of this path. LoadResource marks the result
        // as a prefab and caches it, so later loads give the same object while it lives.
        Host.RegisterResource("prefabs/ApplicationData", () =>
        {
            // Prefab objects are left out of Host's scene list, so they get no frames and are not
            // destroyed by scene loads.
            GameObject data = Host.Prefab(new GameObject("ApplicationData"));
            data.AddComponent(typeof(Levels));
            return data;
        });
        Host.RegisterResource("materials/NoteSliderActive", () => new Material("NoteSliderActive"));
        // These names are the ones Host.Load looks up. Registering a name twice keeps only the
        // last builder, since RegisterScene writes into a dictionary.
        Host.RegisterScene("OpeningVideo", OpeningVideoScene);
        Host.RegisterScene("Intro", IntroScene);
        Host.RegisterScene("LevelSelect", LevelSelectScene);
        Host.RegisterScene("LevelLoading", LevelLoadingScene);
        Host.RegisterScene("LevelEnd", LevelEndScene);
        // The level list is read through the game's own loader, on an object that never wakes.
        GameObject reader = Host.Prefab(new GameObject("LevelReader"));
        Levels levels = Add<Levels>(reader);
        // Null slots in sortedLevels are skipped. Each level adds a scene named by its
        // sceneToLoad, and two levels with the same sceneToLoad leave only the later builder.
        foreach (List<LevelData> list in levels.sortedLevels)
        {
            if (list == null) continue;
            foreach (LevelData level in list)
            {
                LevelData data = level;
                // The builder runs only when that scene is loaded, building from the LevelData
                // captured here.
                Host.RegisterScene(level.sceneToLoad, () => GameplayScene(data));
            }
        }
        // The reader is no longer needed once every gameplay scene is registered.
        Object.DestroyImmediate(reader);
    }

    // ------------------------------------------------------------------ helpers

    private static T Add<T>(GameObject go) where T : Component { return (T)go.AddComponent(typeof(T)); }

    /// <summary>
    /// The position is local to the parent, or a world position when parent is null. It is set
    /// after parenting so it is taken relative to the parent.
    /// </summary>
    private static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    private static GameObject Prefab(string name) { return Host.Prefab(new GameObject(name)); }

    /// <summary>An object drawn with a blank material of its own name.</summary>
    private static GameObject Art(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = Obj(name, parent, x, y, z);
        // Each call makes a material of its own, so no two objects share one.
        Add<MeshRenderer>(go).sharedMaterial = new Material(name);
        return go;
    }

    private static TextMesh Text(string name, GameObject parent, float x, float y, string text)
    {
        // Adding the TextMesh must give the object a renderer, since go.renderer is used right
        // after.
        GameObject go = Obj(name, parent, x, y);
        TextMesh mesh = Add<TextMesh>(go);
        mesh.text = text;
        go.renderer.sharedMaterial = new Material(name);
        return mesh;
    }

    /// <summary>
    /// The code relies on adding Quad also giving the object a renderer, as Quad's RequireComponent
    /// attributes ask. Setting size last rebuilds the mesh at the given width and height, centred
    /// on x, y.
    /// </summary>
    private static Quad QuadArt(string name, GameObject parent, float x, float y, float width, float height)
    {
        GameObject go = Obj(name, parent, x, y);
        Quad quad = Add<Quad>(go);
        go.renderer.sharedMaterial = new Material(name);
        quad.size = new Vector2(width, height);
        return quad;
    }

    /// <summary>
    /// The object stays at the parent's origin, and the GUITexture's 120-pixel square from x, y
    /// places the button. For example, PauseButton at 1900, 1390 covers 1900 to 2020 across and
    /// 1390 to 1510 up. The script type is added after the rectangle is set.
    /// </summary>
    private static GUITexture Button(string name, GameObject parent, Type type, float x, float y)
    {
        GameObject go = Obj(name, parent);
        GUITexture texture = Add<GUITexture>(go);
        texture.pixelInset = new Rect(x, y, 120, 120);
        go.AddComponent(type);
        return texture;
    }

    /// <summary>Sets a private serialized field, as the scene file would.</summary>
    private static void Set(object target, string field, object value)
    {
        // Walks from the object's own type up through its base types with DeclaredOnly. A private
        // field of a base class is therefore found too, and the most derived match wins. A
        // misspelt name throws MissingFieldException while the scene is built, and a value of the
        // wrong type makes SetValue throw.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f == null) continue;
            f.SetValue(target, value);
            return;
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    private static AudioClip Clip(string name, float seconds)
    {
        // A mono clip at 44100 Hz, with seconds truncated to whole samples. So 0.5 s gives 22050
        // samples and 600 s gives 26,460,000.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false, false);
    }

    private static void Common(params string[] sounds)
    {
        // Every scene gets this camera, tagged MainCamera and 50 units toward the viewer on z. It
        // also gets an SfxManager holding one half-second silent clip per given name, in the order
        // given. With no names, the list is empty.
        GameObject camera = Obj("Global Game Camera", null, 0, 0, -50);
        camera.tag = "MainCamera";
        Add<Camera>(camera);
        SfxManager sfx = Add<SfxManager>(Obj("SfxManager", null));
        sfx.sounds = Array.ConvertAll(sounds, s => new SfxData { name = s, audio = Clip(s, 0.5f) });
    }

    /// <summary>A particle effect; with parts, its emitters are the children Primary, Secondary and White.</summary>
    private static GameObject Effect(string name, bool parts, Type script = null)
    {
        // With parts, the root has no emitter of its own, and each of the three children has an
        // emitter and a material named after the part. Without parts, the emitter and a material
        // named after the effect sit on the root. Every emitter starts with emit off.
        GameObject effect = Prefab(name);
        foreach (string part in parts ? new[] { "Primary", "Secondary", "White" } : new string[0])
        {
            GameObject child = Art(part, effect);
            Add<ParticleEmitter>(child).emit = false;
        }
        if (!parts)
        {
            Add<ParticleEmitter>(effect).emit = false;
            Add<MeshRenderer>(effect).sharedMaterial = new Material(name);
        }
        if (script != null) effect.AddComponent(script);
        return effect;
    }

    private static void Effects(GameParticleEmitter emitter)
    {
        // The perfect and miss effects are single emitters, while the normal effect has the three
        // parts.
        emitter.perfectParticlePrefab = Effect("PerfectParticles", false);
        emitter.normalParticlePrefab = Effect("NormalParticles", true);
        emitter.missParticlePrefab = Effect("MissParticles", false);
    }

    private static GameObject Ring(string name)
    {
        // The code relies on DrawCircle giving the object a renderer, which then gets a material
        // of the ring's name.
        GameObject ring = Prefab(name);
        Add<DrawCircle>(ring);
        ring.renderer.sharedMaterial = new Material(name);
        return ring;
    }

    private static Board MakeBoard(GameObject parent)
    {
        GameObject go = Obj("Board", parent);
        Board board = Add<Board>(go);
        // _ringObject is private, so it is set by reflection, while the trail prefab goes in a
        // public field.
        Set(board, "_ringObject", Ring("Ring"));
        GameObject trail = Prefab("Trail");
        Add<TrailRenderer>(trail).sharedMaterial = new Material("Trail");
        board.TrailPrefab = trail;
        Add<FadeBoardOnDestroy>(go).fadeOutTime = 1;
        return board;
    }

    private static GameObject PulsePrefab()
    {
        GameObject pulse = Ring("Pulse");
        Add<Pulse>(pulse);
        return pulse;
    }

    /// <summary>A level item: collider, progress bar and mask, percentage, and the header texts.</summary>
    private static GameObject LevelItem(GameObject item)
    {
        // The item sits at x -853 and its parts are offset by 853. So the bar, mask and collider
        // centre land at world x 0, and the 1706-wide collider spans -853 to 853. The header texts
        // stay at the item's own left edge.
        item.transform.position = new Vector3(-853, 400, 0);
        Add<LevelSelectItem>(item).loopSpeed = 0.5f;
        BoxCollider box = Add<BoxCollider>(item);
        box.center = new Vector3(853, 0, 0);
        box.size = new Vector3(1706, 300, 10);
        GameObject bar = Obj("progress_bar", item, 853, -60);
        QuadArt("bar", bar, 0, 0, 1706, 20);
        QuadArt("mask", bar, 0, 0, 1706, 20);
        // The percentage sits at local 1760, just past the bar's right end at 1706.
        Text("progress", item, 1760, -60, "0%");
        GameObject header = Obj("header", item, 0, 60);
        Text("title", header, 0, 0, "");
        Text("by", header, 0, 0, "by");
        Text("artist", header, 0, 0, "");
        // time sits at the right end with its bracket at 1600, while title, by and artist share
        // local 0.
        Text("time", header, 1706, 0, "0:00");
        Text("(", header, 1600, 0, "(");
        return item;
    }

    // ------------------------------------------------------------------ scenes

    private static void OpeningVideoScene()
    {
        Common();
        Add<OpeningVideo>(Obj("OpeningVideo", null)).nextScene = "Intro";
    }

    private static void IntroScene()
    {
        Common("MenuClick", "NoteMiss");
        GameObject go = Obj("Intro", null);
        Intro intro = Add<Intro>(go);
        // _beatsPerMeasure is private on MetronomeEmpty, so it is set by reflection.
        Set(Add<MetronomeEmpty>(go), "_beatsPerMeasure", 4);
        Effects(Add<GameParticleEmitter>(go));
        intro.PulsePrefab = PulsePrefab();
        intro.primaryColor = new Color(0.2f, 0.8f, 1);
        intro.secondaryColor = new Color(0.9f, 0.1f, 0.6f);
        MakeBoard(go);
        // The note sits 5 units toward the camera, in front of the board. The Gray backdrop made
        // below sits at z 1, behind it.
        GameObject note = Art("StartingNote", go, 0, 0, -5);
        note.transform.localScale = new Vector3(60, 60, 1);
        Add<SphereCollider>(note);
        StartingNote starting = Add<StartingNote>(note);
        starting.startingRingIndex = 2;
        // 2π/240 makes one full turn over 240 steps of this speed.
        starting.angleUpdateSpeed = 2 * Mathf.PI / 240;
        starting.growTime = 1;
        starting.waitTime = 1;
        // maxScale is twice the starting scale of 60 × 60.
        starting.maxScale = new Vector3(120, 120, 1);
        Art("Gray", null, 0, 0, 1);
        intro.pulseLogo = Art("Logo", null, 0, 600);
    }

    private static void LevelSelectScene()
    {
        Common("ScrollClick", "MenuClick");
        GameObject menu = Obj("Menu", null);
        GameObject headings = Obj("headings", menu);
        // Both headings are placed at the same spot.
        Text("select_a_song", headings, -900, 650, "select a song");
        Text("song_loading", headings, -900, 650, "song loading");
        GameObject list = Obj("List", menu);
        GameObject store = Art("Store", list, 0, 0);
        Add<BoxCollider>(store).size = new Vector3(1800, 200, 10);
        GameObject banner = Obj("Kickstarter", menu, -300, -731);
        Kickstarter kickstarter = Add<Kickstarter>(banner);
        kickstarter.text = Add<TextMesh>(banner);
        banner.renderer.sharedMaterial = new Material("Kickstarter");
        Add<BoxCollider>(banner).size = new Vector3(600, 74, 10);
        // The dates are computed from today, twenty days back and ten days ahead, as
        // year-month-day text. Whenever the scene loads, today falls inside that window.
        kickstarter.startDate = DateTime.Now.Date.AddDays(-20).ToString("yyyy-MM-dd");
        kickstarter.endDate = DateTime.Now.Date.AddDays(10).ToString("yyyy-MM-dd");
        kickstarter.url = "http://crowdfunding.example/campaign";

        LevelSelect select = Add<LevelSelect>(list);
        select.itemPrefab = LevelItem(Prefab("LevelSelectItem"));
        GameObject music = Prefab("MenuMusic");
        // A ten-minute silent clip, the longest one made here.
        Add<AudioSource>(music).clip = Clip("MenuMusic", 600);
        Add<MenuMusic>(music);
        select.menuMusicPrefab = music;
        GameObject difficulty = Prefab("HudDifficulty");
        HudDifficulty hud = Add<HudDifficulty>(difficulty);
        hud.indicators = new HudDifficultyIndicator[5];
        for (int i = 0; i < 5; i++)
        {
            QuadArt("pip" + i, difficulty, 0, 0, 40, 40);
            // GetChild(i) finds the pip just made only because QuadArt appends each pip as the
            // next child and the prefab has no other children. Reordering these lines would bind
            // indicators to the wrong pips.
            hud.indicators[i] = Add<HudDifficultyIndicator>(difficulty.transform.GetChild(i).gameObject);
        }
        select.difficultyPrefab = difficulty;
        select.bandcampCTA = store;
        select.kickstarterCTA = kickstarter;
        LevelSelectTransition transition = Add<LevelSelectTransition>(list);
        transition.fadeTime = 0.5f;
        transition.titleFadeTime = 0.5f;
        transition.moveTime = 0.5f;
        transition.positionY = 300;
        transition.loadDelayTime = 2;
    }

    private static void LevelLoadingScene()
    {
        Common();
        // The item is built as a root at -853, 400 and then moved under the loading screen, which
        // sits at the world origin.
        GameObject item = LevelItem(Obj("LevelSelectItem", null));
        GameObject screen = Obj("LoadingScreen", null);
        item.transform.parent = screen.transform;
        Add<LoadingScreen>(screen).levelSelectItem = item;
    }

    private static void GameplayScene(LevelData data)
    {
        Common("NoteMiss", "PlayClick", "StopClick");
        GameObject go = Obj("Game", null);
        Game game = Add<Game>(go);
        Effects(Add<GameParticleEmitter>(go));
        DisplayHitCallout callouts = Add<DisplayHitCallout>(go);
        Add<PressDetection>(go);
        Add<ParticleEmitToPress>(go).PulseObject = Effect("PressParticles", true);
        Add<ClickPulse>(go).PulseObject = Effect("FlameBurst", true, typeof(FlameBurst));
        Add<GUIText>(Obj("MeasureText", go));
        game.PulsePrefab = PulsePrefab();
        GameObject flash = Prefab("PerfectFlash");
        Add<MeshRenderer>(flash).sharedMaterial = new Material("PerfectFlash");
        Add<PerfectFlash>(flash);
        game.perfectFlashPrefab = flash;
        GameObject callout = Prefab("HitCallout");
        Add<MeshRenderer>(callout).sharedMaterial = new Material("HitCallout");
        Add<HitCallout>(callout);
        callouts.calloutPrefab = callout;
        callouts.missMaterial = new Material("Miss");
        callouts.niceMaterial = new Material("Nice");
        callouts.perfectMaterial = new Material("Perfect");

        GameObject note = Prefab("Note");
        Quad noteQuad = Add<Quad>(note);
        note.renderer.sharedMaterial = new Material("Note");
        Note noteScript = Add<Note>(note);
        noteScript.noteActiveMaterial = new Material("NoteActive");
        GameObject trail = Obj("Trail", note);
        noteScript.trail = Add<TrailRenderer>(trail);
        trail.renderer.sharedMaterial = new Material("NoteTrail");
        game.NotePrefab = note;
        // The pool keys on the prefab's name, Note. Objects it makes are renamed to that name, so
        // PoolObject takes them back.
        Add<ObjectPool>(Obj("ObjectPool", null)).objectPrefabs = new[] { note };

        MakeBoard(go);
        GameObject levelObject = Obj("Level", go);
        Level level = Add<Level>(levelObject);
        level.levelName = data.title;
        level.MeasureGO = Prefab("Measure");
        Add<Measure>(level.MeasureGO);
        // MetronomeBgm and the AudioSource are read, not added. The code expects adding Level to
        // have brought both, and fails here otherwise.
        MetronomeBgm metronome = (MetronomeBgm)levelObject.GetComponent(typeof(MetronomeBgm));
        // With playOnAwake off, the music does not start when the object wakes.
        levelObject.audio.playOnAwake = false;
        // The clip runs for the level's length; for example, 90 s gives 3,969,000 samples at 44100
        // Hz.
        Set(metronome, "_bgm", Clip(data.title, data.lengthInSeconds));
        metronome.bpm = 120;
        metronome.beatsPerMeasure = 4;
        // As many whole measures as the clip holds, less one; two notes in each as the chart.
        _ = level.measures;
        // bpm and beatsPerMeasure are set before totalMeasures is read. At 120 bpm and four beats
        // a measure, each measure lasts 2 s, so a 90 s clip holds 45 measures and the chart gets
        // 44.
        level.totalMeasures = metronome.totalMeasures - 1;
        foreach (Measure measure in level.measures)
        {
            for (int i = 0; i < 2; i++)
            {
                NoteSpawner spawner = Add<NoteSpawner>(Obj("NoteSpawner", measure.gameObject));
                // The first spawner gets beat 4 and angles π/4 to π/2. The second gets beat 12 and
                // 5π/4 to 3π/2, the opposite quarter.
                spawner.beat = 4 + 8 * i;
                spawner.startingAngle = Mathf.PI * (i + 0.25f);
                spawner.endingAngle = Mathf.PI * (i + 0.5f);
                spawner.direction = NOTE_DIRECTION.CCW;
            }
        }

        GameObject hudObject = Obj("Hud", go);
        Hud hud = Add<Hud>(hudObject);
        hud.pauseButton = Button("PauseButton", hudObject, typeof(PauseButton), 1900, 1390).gameObject;
        hud.pauseMenu = Obj("PauseMenu", hudObject);
        Add<PauseMenu>(hud.pauseMenu);
        // Play, restart and stop sit 140 pixels apart, leaving 20 pixels between their 120-pixel
        // squares.
        hud.playButton = Button("PlayButton", hud.pauseMenu, typeof(PlayButton), 824, 768).gameObject;
        hud.restartButton = Button("RestartButton", hud.pauseMenu, typeof(RestartButton), 964, 768).gameObject;
        hud.stopButton = Button("StopButton", hud.pauseMenu, typeof(StopButton), 1104, 768).gameObject;
        // The overlay sits 20 units toward the camera, and its alpha is capped at 0.36.
        GameObject overlay = Art("Overlay", hud.pauseMenu, 0, 0, -20);
        Add<PauseOverlayFade>(overlay);
        Add<AlphaCap>(overlay).alphaMax = 0.36f;
        TextMesh artist = Text("ArtistName", hudObject, -1000, 700, "");
        Add<ArtistName>(artist.gameObject);
        hud.artistName = artist.gameObject;
        // The strip sits at world y -740, and both of its quads are 2048 wide and 10 high.
        GameObject progress = Obj("Progress", hudObject, 0, -740);
        QuadArt("Color", progress, 0, 0, 2048, 10);
        QuadArt("Mask", progress, 0, 0, 2048, 10);
        Add<ProgressItem>(progress);
    }

    private static void LevelEndScene()
    {
        Common("LevelEndPercent", "PlayClick", "StopClick");
        GameObject go = Obj("LevelEndHud", null);
        LevelEndHud hud = Add<LevelEndHud>(go);
        hud.topBottom = Obj("TopBottom", go);
        Art("Top", hud.topBottom, 0, 700);
        Art("Bottom", hud.topBottom, 0, -700);
        hud.leftRight = Obj("LeftRight", go);
        GameObject item = Obj("levelenditem", hud.leftRight, -853, 200);
        foreach (string bar in new[] { "progress_bar", "perfect_bar" })
        {
            // These bars are plain art scaled to 1706 × 20 rather than Quads. The progress bar is
            // at local y -60 and the perfect bar 200 below it, both centred at local x 853.
            GameObject holder = Obj(bar, item, 853, bar == "progress_bar" ? -60 : -260);
            Art("bar", holder).transform.localScale = new Vector3(1706, 20, 1);
            Art("mask", holder).transform.localScale = new Vector3(1706, 20, 1);
        }
        Text("progress", item, 1760, -60, "");
        GameObject perfect = Art("perfect", item, 137, -200);
        Text("percent", perfect, 0, 0, "");
        Text("perfect_msg", item, 0, -400, "perfect!");
        Art("record", item, 1500, 60);
        GameObject header = Obj("header", item, 0, 60);
        Text("title", header, 0, 0, "");
        Text("by", header, 0, 0, "by");
        Text("artist", header, 0, 0, "");
        Add<levelenditem>(item);
        hud.levelEndItem = item;
        // The six buttons lie along y 100, from ReverseButton at x 100 to ForwardButton at 1800.
        Button("ReverseButton", go, typeof(ReverseButton), 100, 100);
        Button("ClickTwitter", go, typeof(ClickTwitter), 600, 100);
        Button("CPButton", go, typeof(CPButton), 800, 100);
        Button("RestartButton", go, typeof(RestartButton), 1000, 100);
        Button("StopButton", go, typeof(StopButton), 1200, 100);
        Button("ForwardButton", go, typeof(ForwardButton), 1800, 100);
    }
}
