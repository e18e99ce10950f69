/*
 * Checks the audio manager by booting the game on the Host frame loop, stepping frames and then
 * reading what its AudioSources recorded. Nothing is actually played: PlayOneShot only appends the
 * clip and volume scale to oneShots, so these lists show which sounds played, on which source and
 * at what volume. Pitch, clip, loop and isPlaying are plain fields, so each assert reads the
 * manager's last setting directly. Each test starts from reset statics and an empty data folder,
 * so the prefs set before BootScene are the only saved settings.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Scene = MetaMgr.Scene;

public class AudioTests : GameTest
{
    /// <summary>
    /// Counts the one-shots on all sources together, so it measures how many requests got past the
    /// cap and delay checks, wherever they landed.
    /// </summary>
    static int Shots(AudioMgr m) { return m.mSource.Sum(s => s.oneShots.Count); }

    [Fact]
    public void BootPlaysTheWorldsAmbienceAndSoundsAtTheSavedVolumes()
    {
        // Stored before boot: the asserts below expect .4 as the ambience volume and .5 as the
        // scale of a one-shot.
        PlayerPrefs.SetFloat(PlatformMgr.kPrefVolSound, .5f);
        PlayerPrefs.SetFloat(PlatformMgr.kPrefVolMusic, .4f);
        BootScene();
        var m = AudioMgr.theMgr;
        // Two frames, so Start and at least one Update have run on the boot objects before
        // anything is checked.
        Step(2);
        // Every sound path names a clip under Resources.
        Assert.All(typeof(AudioMgr).GetFields().Where(f => f.Name.StartsWith("kSnd"))
            .SelectMany(f => f.GetValue(null) as AudioClip[] ?? new[] { (AudioClip)f.GetValue(null) }), Assert.NotNull);
        var amb = m.mSourceAmbience;
        Assert.Same(m.mAmbientSounds[0], amb.clip);
        Assert.True(amb.isPlaying);
        Assert.Equal(.4f, amb.volume);

        AudioMgr.PlaySound(AudioMgr.kSndAnchor);
        // The first sound goes to the second source, not the first, with the stored .5 as its
        // scale.
        Assert.Equal(new[] { (AudioMgr.kSndAnchor, .5f) }, m.mSource[1].oneShots.Select(s => (s.Key, s.Value)));
    }

    [Fact]
    public void SoundsTakeSourcesInTurnWithPitchUnderThePerFrameCapAndDelay()
    {
        BootScene();
        var m = AudioMgr.theMgr;
        var s = m.mSource;
        var a = AudioMgr.kSndAnchor;
        // Three play, the cap of 3; then the cap holds over a higher limit.
        for (int i = 0; i < 4; ++i)
            AudioMgr.PlaySound(a);
        AudioMgr.PlaySound(a, null, true, 0, 9);
        AudioMgr.PlayRandomSound(AudioMgr.kSndCant);
        // Each of the three sources holds exactly one shot, so sources are taken in turn rather
        // than the first being reused.
        Assert.Equal(new[] { 1, 1, 1 }, s.Select(x => x.oneShots.Count));
        // With default arguments each pitch is varied, and every one stays within 10% of 1.
        Assert.All(s, x => Assert.InRange(x.pitch, .9f, 1.1f));

        // The lower limit holds too; fixed pitch is 1.
        Step();
        for (int i = 0; i < 3; ++i)
            AudioMgr.PlaySound(a, null, false, 0, 1);
        // Step opens a new frame; with a limit of 1, only one of the three calls plays, taking the
        // total from 3 to 4.
        Assert.Equal(4, Shots(m));
        // That shot went to source 1, and the false argument left its pitch at exactly 1.
        Assert.Equal(1f, s[1].pitch);

        Step();
        AudioMgr.PlayRandomSound(AudioMgr.kSndCant, s[0], false);
        Assert.Contains(s[0].oneShots.Last().Key, AudioMgr.kSndCant);
        AudioMgr.PlaySound(a, s[0], true, .5f);
        // The pitch is set at the call even though the shot itself waits for its delay.
        Assert.InRange(s[0].pitch, .9f, 1.1f);
        // 25 frames at 1/60 s make about 0.42 s, short of the .5 s delay, so only the random sound
        // has been added (5); ten more frames make about 0.58 s and the delayed anchor plays (6).
        Step(25);
        Assert.Equal(5, Shots(m));
        Step(10);
        Assert.Equal(6, Shots(m));

        string log = Log(() => { AudioMgr.PlaySound((AudioClip)null); AudioMgr.PlayRandomSound(null); AudioMgr.PlaySoundLoop(null); });
        Assert.Contains("Attempting to play null sound", log);
        Assert.Contains("Attempting to play random null sound", log);
        Assert.Contains("Attempting to loop null sound", log);
        // Null requests log and play nothing, so the count stays at 6.
        Assert.Equal(6, Shots(m));
    }

    [Fact]
    public void LoopPlaysAndStopsAndFadesReachTheirTargets()
    {
        BootScene();
        var m = AudioMgr.theMgr;
        Step(); // MetaMgr routes, which reloads the prefs
        AudioMgr.sVolSound = .6f;
        AudioMgr.PlaySoundLoop(AudioMgr.kSndSlide[0], null, false);
        var src = m.mSource[1];
        Assert.True(src.isPlaying && src.loop);
        // The loop takes source 1, uses the .6 volume set just above, and has a pitch of exactly 1
        // because of the false argument.
        Assert.Equal((AudioMgr.kSndSlide[0], .6f, 1f), (src.clip, src.volume, src.pitch));
        AudioMgr.StopSoundLoop(src);
        Assert.False(src.isPlaying);

        m.StartCoroutine(AudioMgr.FadeSound(.4f, 1));
        m.StartCoroutine(AudioMgr.FadeMusic(1, 1));
        // Thirty frames are half of each one-second fade, so both values must lie strictly between
        // their start and target; the ambience source follows the music volume.
        Step(30);
        Assert.InRange(AudioMgr.sVolSound, .41f, .59f);
        Assert.InRange(m.mSourceAmbience.volume, .71f, .99f);
        // Seventy frames in all pass the full second, and the fades end exactly on their targets,
        // not only close to them.
        Step(40);
        Assert.Equal(.4f, AudioMgr.sVolSound);
        Assert.Equal(1f, AudioMgr.sVolMusic);
        Assert.Equal(1f, m.mSourceAmbience.volume);
    }

    [Fact]
    public void ScenesPickTheAmbienceReadTheVolumeOrTurnTheManagerOff()
    {
        // Before a manager exists only the stored volume changes.
        AudioMgr.OnGotoScene(Scene.kGame);
        AudioMgr.SetMusicVolume(.3f);
        Assert.Equal(.3f, AudioMgr.sVolMusic);

        BootScene();
        var m = AudioMgr.theMgr;
        var amb = m.mSourceAmbience;
        GameMgr.theWorld = 2;
        AudioMgr.OnGotoScene(Scene.kGame);
        // World 2 picks the second ambience clip.
        Assert.Same(m.mAmbientSounds[1], amb.clip);
        Assert.True(amb.isPlaying);

        // Same clip: not restarted, but the settings' volumes are read.
        amb.Stop();
        PlayerPrefs.SetFloat(PlatformMgr.kPrefVolSound, .1f);
        PlayerPrefs.SetFloat(PlatformMgr.kPrefVolMusic, .2f);
        AudioMgr.OnGotoScene(Scene.kMainMenu);
        Assert.False(amb.isPlaying);
        // The scene change reads both stored volumes, and the music volume goes to the ambience
        // source.
        Assert.Equal((.1f, .2f), (AudioMgr.sVolSound, amb.volume));

        GameMgr.theWorld = 0;
        AudioMgr.OnGotoScene(Scene.kMainMenu);
        Assert.Same(m.mAmbientSounds[0], amb.clip);
        // A world past the clips keeps the last one.
        GameMgr.theWorld = m.mAmbientSounds.Length + 1;
        AudioMgr.OnGotoScene(Scene.kMainMenu);
        Assert.Same(m.mAmbientSounds[^1], amb.clip);
        GameMgr.theWorld = 0;
        AudioMgr.OnGotoScene(Scene.kMainMenu);
        // Switching back to the first clip restarts the source that was stopped above.
        Assert.True(amb.isPlaying);

        PlayerPrefs.SetFloat(PlatformMgr.kPrefVolMusic, .8f);
        AudioMgr.OnGotoScene(Scene.kIntro);
        Assert.Equal(.8f, AudioMgr.sVolMusic);
        AudioMgr.SetMusicVolume(0);
        AudioMgr.OnGotoScene(Scene.kEnding);
        // kEnding reads the stored .8 back over the 0 just set, and it stops the ambience.
        Assert.Equal(.8f, AudioMgr.sVolMusic);
        Assert.False(amb.isPlaying);

        AudioMgr.OnGotoScene(Scene.kInterlude);
        Assert.True(m.gameObject.activeSelf);
        AudioMgr.OnGotoScene(Scene.kLoad);
        // kLoad deactivates the manager's GameObject, and the next game scene activates it again.
        Assert.False(m.gameObject.activeSelf);
        AudioMgr.OnGotoScene(Scene.kGame);
        Assert.True(m.gameObject.activeSelf);
    }
}
