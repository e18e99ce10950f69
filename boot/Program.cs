// The start: does the host's part of booting the game on the stand-in engine, as Unity would with the
// boot scene, and prints where MetaMgr routed. The first argument is the data folder
// (persistentDataPath), "./data" by default.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Returns 0 once a scene other than the load scene has been loaded, and 1 if none was loaded
/// within ten steps or the host quit first.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // The folder is made absolute against the working directory and created before the startup
        // methods run.
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
        Directory.CreateDirectory(Application.persistentDataPath);
        // These are the startup methods of the game's assembly, where GameMgr.LoadLevelList and
        // VFXMgr's pref reading are declared.
        Host.RunStartupMethods(typeof(MetaMgr).Assembly);

        MetaMgr.Scene? routed = null;
        // The handler is subscribed before LoadScene so the load scene's own load is seen: that
        // load gets the boot objects built, and any other index is taken as MetaMgr's routing.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.buildIndex == (int)MetaMgr.Scene.kLoad)
                BuildBootScene();
            else
                routed = (MetaMgr.Scene)scene.buildIndex;
        };

        SceneManager.LoadScene((int)MetaMgr.Scene.kLoad);
        // At most ten frames, so routing that needs more steps counts as a failure.
        for (int frame = 0; frame < 10 && routed == null && !Host.sHasQuit; ++frame)
            Host.Step();

        Console.WriteLine("scene: " + (routed?.ToString() ?? "none") + ", world: " + GameMgr.theWorld + ", level: " + GameMgr.theLvl
            + ", mode: " + GameMgr.sMode + ", colour scheme: " + MatMgr.sCurrentColorScheme + ", music volume: " + AudioMgr.sVolMusic);
        return routed == null ? 1 : 0;
    }

    /// <summary>The boot scene's objects, as the scene holds them.</summary>
    public static void BuildBootScene()
    {
        // CameraBgMgr is created before MatMgr, so its Awake has subscribed to
        // MatMgr.OnColorSchemeChanged before MatMgr wakes.
        new GameObject("CameraBgMgr").AddComponent<CameraBgMgr>();

        var matGo = new GameObject("MatMgr");
        // The object stays inactive while its fields are filled, so Awake and OnEnable run only at
        // SetActive(true) and find them set.
        matGo.SetActive(false);
        var mat = matGo.AddComponent<MatMgr>();
        mat.mMatPlayerMotionTrail = new Material();
        mat.mMatAnchor = new Material();
        mat.mMatAnchorTrail = new Material();
        mat.mMesh = new[] { new Mesh { name = "tetra" }, new Mesh { name = "octa" }, new Mesh { name = "space" } };
        matGo.SetActive(true);

        var audioGo = new GameObject("AudioMgr");
        audioGo.SetActive(false);
        var audio = audioGo.AddComponent<AudioMgr>();
        audio.mSource = new[] { audioGo.AddComponent<AudioSource>(), audioGo.AddComponent<AudioSource>(), audioGo.AddComponent<AudioSource>() };
        audio.mSourceAmbience = audioGo.AddComponent<AudioSource>();
        audio.mAmbientSounds = new AudioClip[6];
        // Worlds 1 to 6 go to indices 0 to 5; for example, world 3 is mAmbientSounds[2], named
        // "ambience3".
        for (int world = 1; world <= 6; ++world)
            audio.mAmbientSounds[world - 1] = new AudioClip { name = "ambience" + world };
        audioGo.SetActive(true);

        new GameObject("SaveMgr").AddComponent<SaveMgr>();
        // MetaMgr is added last, so every other boot manager has woken before it does.
        new GameObject("MetaMgr").AddComponent<MetaMgr>();
    }
}
