/*
 * Places each visual effect or helper component on its own object and checks what it does over
 * time. Most tests start from the emptied world of Bare.World; the last one loads a level. Time
 * advances through World.Do waits or single Host.Step frames. Components come from Bare.Make,
 * which fills fields on a prefab before instantiating, so set-up lambdas take effect before the
 * copy wakes. Effects that remove themselves are checked with Assert.False, since a destroyed
 * Unity object converts to false.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The effects and helpers, each placed on an object in the running engine stand-in.</summary>
public class EffectTests
{
    /// <summary>
    /// Builds T through Bare.Make with a MeshRenderer beside it, then gives the instance's renderer
    /// a shared material. Effects that fade or tint then have a material to read. The material is
    /// set after instantiation, on the copy, not on the prefab.
    /// </summary>
    private static T WithArt<T>(System.Action<T> setup = null) where T : Component
    {
        T component = Bare.Make<T>(setup, typeof(MeshRenderer));
        component.renderer.sharedMaterial = new Material("Art");
        return component;
    }

    [Fact]
    public void ShortLivedEffectsRemoveThemselves()
    {
        Bare.World();
        ClickObject click = WithArt<ClickObject>();
        FlameScript flame = WithArt<FlameScript>();
        HitCallout callout = WithArt<HitCallout>();
        PressClip press = WithArt<PressClip>();
        // At 0.05 s the flame still exists, and the callout has risen to y 1.5, checked to three
        // decimal places.
        World.Do("wait 0.05");
        Assert.True(flame);
        Assert.Equal(1.5f, callout.transform.position.y, 3);
        // At 0.55 s in total the flame is gone. The click is still shrinking, with scale x between
        // 0.01 and 0.2, and the press clip is about half faded, with alpha between 0.4 and 0.5.
        World.Do("wait 0.5");
        Assert.False(flame);
        Assert.InRange(click.transform.localScale.x, 0.01f, 0.2f);
        Assert.InRange(press.renderer.material.color.a, 0.4f, 0.5f);
        // By 1.05 s the other three effects have removed themselves as well.
        World.Do("wait 0.5");
        Assert.False(click);
        Assert.False(callout);
        Assert.False(press);
    }

    [Fact]
    public void ParticleScriptsTurnTheirParticles()
    {
        Bare.World();
        OrientParticlesToCenter orient = Bare.Make<OrientParticlesToCenter>(null, typeof(ParticleEmitter));
        orient.particleEmitter.emit = false;
        // A single particle moving at 45 degrees in the XY plane. Emission is off, so no new
        // particles join it before the one step, and its rotation is expected to become 45.
        orient.particleEmitter.particles = new[] { new Particle { velocity = new Vector3(1, 1, 0), energy = 5 } };
        // changePercent is set to 1, and both particles are expected to be turned after the first
        // step.
        RightAngleParticles right = Bare.Make<RightAngleParticles>(r => r.changePercent = 1, typeof(ParticleEmitter));
        right.particleEmitter.emit = false;
        right.particleEmitter.particles = new[]
        {
            new Particle { position = new Vector3(10, 5, 0), velocity = new Vector3(3, 4, 0), energy = 5 },
            new Particle { position = new Vector3(-10, 0, 0), velocity = new Vector3(-3, 0, 0), energy = 5 }
        };
        Host.Step();
        Assert.Equal(45f, orient.particleEmitter.particles[0].rotation, 1);
        Vector3 turned = right.particleEmitter.particles[0].velocity;
        // The first particle starts at speed 5, from (3, 4). After the step it is expected to move
        // at 100 along a single axis.
        Assert.Equal(100f, turned.magnitude, 2);
        Assert.True(turned.x == 0 || turned.y == 0);
        // The second particle, moving left, may end up still going left or turned up, either way
        // at speed 100.
        Assert.Contains(right.particleEmitter.particles[1].velocity, new[] { 100 * Vector3.left, 100 * Vector3.up });
    }

    [Fact]
    public void CapsLimitsAndGlitchesHoldTheirValues()
    {
        Bare.World();
        // 0.36 is the alpha the material must be held at once 0.3 s have passed.
        AlphaCap cap = WithArt<AlphaCap>(a => a.alphaMax = 0.36f);
        ChildLimiter limiter = Bare.Make<ChildLimiter>(l => l.childLimit = 2);
        // Five children are put under a limit of two; after the wait only two remain.
        for (int i = 0; i < 5; i++) new GameObject("child" + i).transform.parent = limiter.transform;
        MusicGlitchEffect glitch = Bare.Make<MusicGlitchEffect>(null);
        Host.Step();
        // Glitch drops the pitch to 0.96 at once. Within 0.3 s the pitch is back to 1 and the
        // component has destroyed itself.
        glitch.Glitch();
        Assert.Equal(0.96f, glitch.audio.pitch);
        World.Do("wait 0.3");
        Assert.Equal(0.36f, cap.renderer.material.color.a);
        Assert.Equal(2, limiter.transform.childCount);
        Assert.Equal(1f, glitch.audio.pitch);
        Assert.False(glitch);
    }

    [Fact]
    public void FlashesFadesAndIndicatorsShowAndHide()
    {
        Bare.World();
        PerfectFlash flash = WithArt<PerfectFlash>();
        FadeOnDestroy fade = WithArt<FadeOnDestroy>(f => f.fadeOutTime = 0.2f);
        // The second fade ignores a load of the Intro scene. After Host.Load("Intro") only the
        // first one is gone within 0.3 s, against its fadeOutTime of 0.2 s.
        FadeOnDestroy ignoring = WithArt<FadeOnDestroy>(f => { f.fadeOutTime = 0.2f; f.levelLoadToIgnore = "Intro"; });
        HitTypeIndicator indicator = Bare.Make<HitTypeIndicator>(h =>
        {
            // The line, type and num parts are separate objects made during set-up, so the
            // instantiated indicator still points at them.
            h.line = (Quad)new GameObject("line").AddComponent(typeof(Quad));
            h.type = (TextMesh)new GameObject("type").AddComponent(typeof(TextMesh));
            h.num = (TextMesh)new GameObject("num").AddComponent(typeof(TextMesh));
        });
        Assert.False(flash.renderer.enabled);
        flash.Flash();
        Assert.True(flash.renderer.enabled);
        indicator.SetType("PERFECT");
        indicator.SetNum(7);
        indicator.SetVisible(false);
        // SetType is expected to lower-case its text, SetNum to write the number as a string, and
        // SetVisible(false) to switch off the number's renderer.
        Assert.Equal("perfect", indicator.type.text);
        Assert.Equal("7", indicator.num.text);
        Assert.False(indicator.num.renderer.enabled);
        // The flash turns its renderer off again within 0.1 s.
        World.Do("wait 0.1");
        Assert.False(flash.renderer.enabled);
        Host.Load("Intro");
        World.Do("wait 0.3");
        Assert.False(fade);
        Assert.True(ignoring);
    }

    [Fact]
    public void ClickEmitsWhileTouchedAndTrackingSendsEvents()
    {
        Bare.World();
        // waitTime 0.05 is shorter than the 0.1 s wait below, so emission has stopped by then.
        Click click = Bare.Make<Click>(c => c.waitTime = 0.05f, typeof(ParticleEmitter));
        click.particleEmitter.emit = false;
        // The drag ends 100 pixels right and below its start at (1024, 768). The click is expected
        // to follow it to (100, 100, 0).
        World.Do("drag 1024 768 1124 868");
        Assert.True(click.particleEmitter.emit);
        Assert.Equal(new Vector3(100, 100, 0), click.transform.position);
        World.Do("wait 0.1");
        Assert.False(click.particleEmitter.emit);
        LevelData level = new LevelData { title = "Song" };
        // 0.999 is reported as Complete 99 and 0.5 as Perfect 50, so the fractions are written as
        // whole percents with the remainder dropped: 99.9 gives 99.
        Tracking.LevelScore(level, 0.999f, 0.5f);
        Tracking.Link("Store");
        Assert.Contains("analytics Levels Song Score Complete 99", World.Output);
        Assert.Contains("analytics Levels Song Score Perfect 50", World.Output);
        Assert.Contains("analytics External Link Store", World.Output);
    }

    [Fact]
    public void TouchesInALevelBurstParticlesAndPulses()
    {
        World.Load("MorningTide");
        // Half a second into the level, a tap 200 pixels right of 1024 spawns the press particles.
        // Their first primary particle sits near x 200.
        World.Do("wait 0.5", "tap 1224 968");
        GameObject press = GameObject.Find("PressParticles(Clone)");
        ParticleEmitter primary = press.transform.Find("Primary").particleEmitter;
        Assert.NotEmpty(primary.particles);
        Assert.InRange(primary.particles[0].position.x, 195f, 205f);
        Assert.NotNull(GameObject.Find("FlameBurst(Clone)"));
        // The flame burst spawned by the tap is gone after another 0.6 s.
        World.Do("wait 0.6");
        Assert.Null(GameObject.Find("FlameBurst(Clone)"));
    }
}
