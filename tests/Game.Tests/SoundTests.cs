/*
 * Checks the SoundManager's music shuffle and its ways of playing effects, partly by reading the
 * simulation log. Started builds a manager with named music tracks and steps once. Played pulls
 * track names out of music log lines and Warnings counts warning lines, so tests check both what
 * was logged and the state of each AudioSource. Private sources are read by field name with Get.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static MenusKit;

public class SoundTests : EngineTest
{
    static SoundManager Started(params string[] music)
    {
        SoundManager sm = null;
        Simulation.Build(() => sm = Sounds(music));
        Simulation.Step();
        return sm;
    }

    /// <summary>
    /// Splits each matching line on spaces and keeps the third token: "Log: music m2" gives
    /// ["Log:", "music", "m2"], so m2.
    /// </summary>
    static List<string> Played() => Simulation.Logs.Where(l => l.StartsWith("Log: music ")).Select(l => l.Split(' ')[2]).ToList();

    static int Warnings() => Simulation.Logs.Count(l => l.StartsWith("Warning:"));

    [Fact]
    public void A1_MusicPlaysShuffledTracksInTurnAndSfxPlayByIndex()
    {
        // A fixed seed makes the shuffle order repeatable.
        Random.InitState(7);
        SoundManager sm = Started("m1", "m2", "m3");
        Simulation.Run(14.5f);
        List<string> played = Played();
        Assert.InRange(played.Count, 13, 15);
        // Every complete group of three consecutive tracks must hold all three names, so each pass
        // is a full shuffle. A partial final group is skipped by the i + 3 <= Count bound.
        for (int i = 0; i + 3 <= played.Count; i += 3)
        {
            Assert.Equal(3, played.Skip(i).Take(3).Distinct().Count());
        }

        sm.Play(1);
        Assert.True(sm.sfxSource.isPlaying);

        // The positional Play spawns a TemporaryAudio object at the given point, playing one of
        // the listed clips. The object is gone once the clip's length has passed, which Unity's ==
        // null reports for destroyed objects.
        sm.Play(new[] { 0, 2 }, new Vector3(1f, 2f, 3f));
        AudioSource temp = GameObject.Find("TemporaryAudio").GetComponent<AudioSource>();
        Assert.Equal((new Vector3(1f, 2f, 3f), true), (temp.transform.position, temp.isPlaying));
        Assert.Contains(temp.clip, new[] { sm.audioClips[0], sm.audioClips[2] });
        Simulation.Run(temp.clip.length + 0.05f);
        Assert.True(temp == null);

        var looped = Get<AudioSource>(sm, "loopedSFXSource");
        sm.PlayLoopedSFX(2);
        Simulation.Run(2.5f);
        Assert.Equal((sm.audioClips[2], true, true), (looped.clip, looped.loop, looped.isPlaying));
        // StopLoopedSFX fades the loop: volume is about half at 0.25 s, and by 0.55 s the loop has
        // stopped with volume back at 1 for the next one.
        sm.StopLoopedSFX();
        Simulation.Run(0.25f);
        Assert.InRange(looped.volume, 0.4f, 0.6f);
        Simulation.Run(0.3f);
        Assert.Equal((false, 1f), (looped.isPlaying, looped.volume));

        var oneShot = Get<AudioSource>(sm, "oneShotSource");
        sm.PlayOneShot(0);
        Simulation.Step();
        // A second one-shot while the first is playing is refused with a warning, and the first
        // clip stays.
        sm.PlayOneShot(1);
        Assert.Equal((sm.audioClips[0], true), (oneShot.clip, oneShot.isPlaying));
        Assert.Contains("Warning: One-shot AudioSource is already playing. Sound effect will not be played.", Simulation.Logs);
        Simulation.Run(0.5f);
        sm.PlayOneShot(1);
        Assert.Same(sm.audioClips[1], oneShot.clip);
    }

    [Fact]
    public void A1_BackgroundMusicPlaysBeforeTheTracksAndANewLoopOutlivesAFade()
    {
        SoundManager sm = null;
        // The 2 s background clip plays first with no track logged; m1 follows after it ends.
        Simulation.Build(() => (sm = Sounds("m1")).backgroundMusic = Clip("bg", 2f));
        Simulation.Step();
        Assert.Equal(("bg", 0), (sm.musicSource.clip.name, Played().Count));
        Simulation.Run(2.1f);
        Assert.Equal(new[] { "m1" }, Played());
        var looped = Get<AudioSource>(sm, "loopedSFXSource");
        sm.PlayLoopedSFX(2);
        sm.StopLoopedSFX();
        // The loop is restarted 0.25 s into a fade. 0.5 s later, after that fade would have ended,
        // the new loop still plays at full volume.
        Simulation.Run(0.25f);
        sm.PlayLoopedSFX(2);
        Simulation.Run(0.5f);
        Assert.Equal((true, 1f), (looped.isPlaying, looped.volume));
    }

    [Fact]
    public void A1_AReshuffleNeverRepeatsTheLastTrack()
    {
        for (int seed = 0; seed < 6; seed++)
        {
            Simulation.Reset();
            Random.InitState(seed);
            Started("m1", "m2", "m3");
            Simulation.Run(11.5f);
            List<string> played = Played();
            // i steps through the first index of each new shuffle, and that track must differ from
            // the last track of the shuffle before.
            for (int i = 3; i < played.Count; i += 3)
            {
                Assert.NotEqual(played[i - 1], played[i]);
            }
        }
    }

    [Fact]
    public void A1_BadIndicesWarnAndPlayNothing()
    {
        SoundManager sm = Started("m1");
        var looped = Get<AudioSource>(sm, "loopedSFXSource");
        var oneShot = Get<AudioSource>(sm, "oneShotSource");
        // Counted after start-up, so only warnings from the six calls below count, one per call.
        int before = Warnings();
        sm.Play(9);
        sm.Play(-1);
        sm.Play(new int[0]);
        sm.Play(new[] { 4 });
        sm.PlayLoopedSFX(9);
        sm.PlayOneShot(9);
        Assert.Equal(6, Warnings() - before);
        Assert.Contains("Warning: Array indices are empty.", Simulation.Logs);
        Assert.Contains("Warning: Background music is not set.", Simulation.Logs);
        Assert.Contains("Warning: Index 4 is not valid for AudioClip list.", Simulation.Logs);
        Assert.Null(GameObject.Find("TemporaryAudio"));
        Assert.Equal((false, false, false), (sm.sfxSource.isPlaying, looped.isPlaying, oneShot.isPlaying));

        // a cooldown not yet over plays nothing and warns nothing
        sm.Play(0, 2f, 1f);
        sm.Play(new[] { 0 }, Vector3.zero, 2f, 1f);
        Assert.Equal(6, Warnings() - before);
        Assert.False(sm.sfxSource.isPlaying);
        Assert.Null(GameObject.Find("TemporaryAudio"));
    }
}
