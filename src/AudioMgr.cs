/*
 * Keeps one persistent audio manager alive across scenes and exposes static helpers that play
 * clips through it. The first instance to run Awake becomes theMgr, loads every clip from
 * Resources into the static fields, applies the saved music volume and survives scene loads; later
 * instances destroy themselves. One-shot requests take a source from mSource in round-robin order
 * and start a coroutine on theMgr, so theMgr must exist before any play call. A per-frame counter,
 * reset in Update, limits how many one-shots start. Volumes are static, read from PlayerPrefs, and
 * OnGotoScene picks the ambient track and activates or deactivates the manager for each scene.
 */
using UnityEngine;
using System.Collections;

public class AudioMgr : MonoBehaviour {

    /// <summary>
    /// Hard cap on one-shots started per frame, applied even when a caller passes a higher
    /// maxConcurrent.
    /// </summary>
    public const int kMaxConcurrentSounds = 3;
    /// <summary>
    /// Incremented only when a clip actually starts in PlaySoundAtDelay, not when it is requested.
    /// </summary>
    public static int sNumSoundsPlayedThisFrame = 0;
    
    public static AudioMgr theMgr = null;
    /// <summary>
    /// Starts at 0 and PickSource advances it before use, so the first pick is index 1 when there
    /// are several sources.
    /// </summary>
    public static int sSrcIndex = 0;

    // Audio sources
    public AudioSource[] mSource;
    public AudioSource mSourceAmbience;
    public AudioClip[] mAmbientSounds;

    // Volume control
	public static float sVolSound = 1f;
	public static float sVolMusic = 1f;

    // Sounds
    public static AudioClip kSndPause;
    public static AudioClip kSndUnpause;
    public static AudioClip kSndZoomIn;
    public static AudioClip kSndZoomOut;
    public static AudioClip kSndMegapyramid;
    public static AudioClip kSndYankaisRiff;
    public static AudioClip kSndYankaisInterlude;
    public static AudioClip kSndAnchor;
    public static AudioClip kSndUndo;
    public static AudioClip kSndMindTransfer;
	public static AudioClip[] kSndImpact;
    public static AudioClip[] kSndRollComplete;
    public static AudioClip kSndPreviewRoll;
    public static AudioClip kSndPreviewSlide;
    public static AudioClip[] kSndCant;
    public static AudioClip[] kSndSlide;
    public static AudioClip[] kSndFall;
    public static AudioClip kSndOccupyFloaty;
    public static AudioClip kSndOccupySpaceBlock;
    public static AudioClip kSndShatter;
    public static AudioClip kSndOctaFling;
    public static AudioClip kSndIcyBreak;
    public static AudioClip kSndColorBlock;
    public static AudioClip kSndElevate;
    public static AudioClip kSndDelevate;
    public static AudioClip kSndBuildBridge;
    public static AudioClip kSndEvaporate;
    public static AudioClip kSndBtnSelect;
    public static AudioClip kSndGoalReady;

    
    // Load the saved volumes before the first scene loads.
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void OnBeforeSceneLoadRuntimeMethod()
    {
        // Runs before any Awake, so the static volumes hold saved values even before a manager
        // exists; the fallback here is 1, while the LoadPreferences call in Awake rereads them
        // with a fallback of 0.7.
        sVolSound = PlayerPrefs.GetFloat(PlatformMgr.kPrefVolSound, 1);
        sVolMusic = PlayerPrefs.GetFloat(PlatformMgr.kPrefVolMusic, 1);
    }

    // Singleton
    void Awake()
    {
        if (theMgr == null)
        {
            theMgr = this;

            // theMgr is already assigned here, so the SetMusicVolume call inside reaches the
            // ambience source.
            LoadPreferences();

            // load sounds
            kSndPause = Resources.Load("Sounds/pause") as AudioClip;
            kSndUnpause = Resources.Load("Sounds/unpause") as AudioClip;
            kSndZoomIn = Resources.Load("Sounds/zoomin") as AudioClip;
            kSndZoomOut = Resources.Load("Sounds/zoomout") as AudioClip;
            kSndMegapyramid = Resources.Load("Sounds/wingamebuildup") as AudioClip;
            kSndYankaisRiff = Resources.Load("Sounds/yankaisriff") as AudioClip;
            kSndYankaisInterlude = Resources.Load("Sounds/yankaisinterlude") as AudioClip;
            kSndAnchor = Resources.Load("Sounds/anchor") as AudioClip;
            kSndUndo = Resources.Load("Sounds/undo") as AudioClip;
            kSndMindTransfer = Resources.Load("Sounds/mindtransfer") as AudioClip;
            kSndImpact = new AudioClip[4];
            kSndImpact[0] = Resources.Load("Sounds/Impact/impact0") as AudioClip;
            kSndImpact[1] = Resources.Load("Sounds/Impact/impact1") as AudioClip;
            kSndImpact[2] = Resources.Load("Sounds/Impact/impact2") as AudioClip;
            kSndImpact[3] = Resources.Load("Sounds/Impact/impact3") as AudioClip;
            kSndRollComplete = new AudioClip[4];
            kSndRollComplete[0] = Resources.Load("Sounds/Steps/step1") as AudioClip;
            kSndRollComplete[1] = Resources.Load("Sounds/Steps/step2") as AudioClip;
            kSndRollComplete[2] = Resources.Load("Sounds/Steps/step3") as AudioClip;
            kSndRollComplete[3] = Resources.Load("Sounds/Steps/step4") as AudioClip;
            kSndPreviewRoll = Resources.Load("Sounds/previewroll") as AudioClip;
            kSndPreviewSlide = Resources.Load("Sounds/previewslide") as AudioClip;
            kSndOccupyFloaty = Resources.Load("Sounds/occupyfloaty") as AudioClip;
            kSndOccupySpaceBlock = Resources.Load("Sounds/occupyspaceblock") as AudioClip;
            kSndShatter = Resources.Load("Sounds/shatter") as AudioClip;
            kSndOctaFling = Resources.Load("Sounds/octafling") as AudioClip;
            kSndIcyBreak = Resources.Load("Sounds/icybreak") as AudioClip;
            kSndColorBlock = Resources.Load("Sounds/colorblock") as AudioClip;
            kSndElevate = Resources.Load("Sounds/elevate") as AudioClip;
            kSndDelevate = Resources.Load("Sounds/delevate") as AudioClip;
            kSndBuildBridge = Resources.Load("Sounds/buildbridge") as AudioClip;
            kSndCant = new AudioClip[4];
            kSndCant[0] = Resources.Load("Sounds/Cants/cant1") as AudioClip;
            kSndCant[1] = Resources.Load("Sounds/Cants/cant2") as AudioClip;
            kSndCant[2] = Resources.Load("Sounds/Cants/cant3") as AudioClip;
            kSndCant[3] = Resources.Load("Sounds/Cants/cant4") as AudioClip;
            kSndSlide = new AudioClip[1];
            kSndSlide[0] = Resources.Load("Sounds/slide") as AudioClip;
            kSndFall = new AudioClip[2];
            kSndFall[0] = Resources.Load("Sounds/Falls/fall1") as AudioClip;
            kSndFall[1] = Resources.Load("Sounds/Falls/fall2") as AudioClip;
            kSndGoalReady = Resources.Load("Sounds/goalready") as AudioClip;
            kSndEvaporate = Resources.Load("Sounds/evaporate") as AudioClip;
            kSndBtnSelect = Resources.Load("Sounds/btn_select") as AudioClip;

            SetMusicVolume(sVolMusic);

            // Only the surviving instance persists; copies placed in later scenes reach the else
            // branch.
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
	
	// Update is called once per frame
	void Update () {
        // Restarts the per-frame budget checked by PlaySound and PlayRandomSound.
        sNumSoundsPlayedThisFrame = 0;
    }

    public static void PlaySound(AudioClip snd, AudioSource src = null, bool randomPitch = true, float delay=0, int maxConcurrent = kMaxConcurrentSounds)
    {
        // Both limits are compared to the frame counter, so whichever of the two is lower takes
        // effect. Once the counter has reached it, further requests this frame are dropped.
        if (sNumSoundsPlayedThisFrame >= kMaxConcurrentSounds || sNumSoundsPlayedThisFrame >= maxConcurrent)
            return;

        // The source is chosen and its pitch changed before the null-clip check, so a null clip
        // still advances the round-robin index.
        if (src == null)
            src = PickSource(randomPitch);
        else if (randomPitch)
            src.pitch = Random.Range(0.9f, 1.1f);
        if (snd == null)
        {
            Debug.Log("Attempting to play null sound");
            return;
        }

        // The coroutine runs on theMgr, so Awake must already have run.
        theMgr.StartCoroutine(PlaySoundAtDelay(snd, src, randomPitch, delay)); 
    }

    /// <summary>
    /// Forwards without a maxConcurrent argument, so only kMaxConcurrentSounds limits array plays.
    /// </summary>
    public static void PlaySound(AudioClip[] snds, AudioSource src = null, bool randomPitch = true, float delay = 0)
    {
        PlayRandomSound(snds, src, randomPitch, delay);
    }

    public static void PlayRandomSound(AudioClip[] snds, AudioSource src = null, bool randomPitch = true, float delay = 0)
    {
        if (sNumSoundsPlayedThisFrame >= kMaxConcurrentSounds)
            return;

        if (src == null)
            src = PickSource(randomPitch);
        else if (randomPitch)
            src.pitch = Random.Range(0.9f, 1.1f);
        if (snds == null)
        {
            Debug.Log("Attempting to play random null sound");
            return;
        }
        // The integer Random.Range excludes its upper bound, so for four clips it returns an index
        // from 0 to 3.
        theMgr.StartCoroutine(PlaySoundAtDelay(snds[Random.Range(0, snds.Length)], src, randomPitch, delay));
    }

    /// <summary>
    /// With zero delay, StartCoroutine runs this body at once up to the increment, so the counter
    /// rises before PlaySound returns and later calls in the same frame see it. A delayed clip
    /// counts toward the frame it fires in, and it plays even if that frame's budget is spent,
    /// because the budget is checked only at request time.
    /// </summary>
    static IEnumerator PlaySoundAtDelay(AudioClip snd, AudioSource src, bool randomPitch = true, float delay = 0)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);
        sNumSoundsPlayedThisFrame++;
        // The volume scale is read when the clip starts, so a later FadeSound does not change a
        // clip already playing.
        src.PlayOneShot(snd, sVolSound);
    }

    /// <summary>
    /// Bypasses the per-frame counter, and the source keeps the sVolSound value from when the loop
    /// started; StopSoundLoop needs this same source passed back in to stop it.
    /// </summary>
    public static void PlaySoundLoop(AudioClip snd, AudioSource src = null, bool randomPitch = true)
    {
        if (src == null)
            src = PickSource(randomPitch);
        else if (randomPitch)
            src.pitch = Random.Range(0.9f, 1.1f);
        if (snd == null)
        {
            Debug.Log("Attempting to loop null sound");
            return;
        }
        src.clip = snd;
        src.loop = true;
        src.volume = sVolSound;
        src.Play();
    }

    static AudioSource PickSource(bool randomPitch)
    {
        // With three sources the picks go 1, 2, 0, 1, spreading overlapping sounds across sources.
        sSrcIndex = (sSrcIndex + 1) % theMgr.mSource.Length;
        if (randomPitch)
            theMgr.mSource[sSrcIndex].pitch = 1 + Random.Range(-0.1f, 0.1f);
        else
            theMgr.mSource[sSrcIndex].pitch = 1;
        return theMgr.mSource[sSrcIndex];
    }

    public static void StopSoundLoop(AudioSource src = null)
    {
        src.Stop();
    }

    public static void SetMusicVolume(float val)
    {
        // The static value is stored even when no manager exists yet; the ambience source is
        // updated only once theMgr is set.
        sVolMusic = val;

        if (theMgr != null)
            theMgr.mSourceAmbience.volume = val;
    }

    /// <summary>
    /// speed is the total change, so dividing by len gives a per-second rate that ends the fade in
    /// about len seconds; from 1 to 0 over 2 seconds a 0.02 s frame lowers the volume by 0.01. An
    /// overshoot snaps to the target and stops, and the caller must run this with StartCoroutine.
    /// </summary>
    public static IEnumerator FadeSound(float vol, float len)
    {
        float speed = (vol - sVolSound);
        while (vol != sVolSound)
        {
            sVolSound += (Time.deltaTime * speed) / len;

            if ((speed > 0 && sVolSound > vol) || (speed < 0 && sVolSound < vol))
            {
                sVolSound = vol;
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Same stepping as FadeSound, but through SetMusicVolume, so the ambience source follows each
    /// frame.
    /// </summary>
    public static IEnumerator FadeMusic(float vol, float len)
    {
        float speed = (vol - sVolMusic);
        while (vol != sVolMusic)
        {
            SetMusicVolume(sVolMusic + (Time.deltaTime * speed) / len);

            if ((speed > 0 && sVolMusic > vol) || (speed < 0 && sVolMusic < vol))
            {
                SetMusicVolume(vol);
                yield break;
            }
            yield return null;
        }
    }

    public static void LoadPreferences()
    {
        sVolSound = PlayerPrefs.GetFloat(PlatformMgr.kPrefVolSound, .7f);
        SetMusicVolume(PlayerPrefs.GetFloat(PlatformMgr.kPrefVolMusic, .7f));
    }

    public static void OnGotoScene(MetaMgr.Scene scene)
    {
        if (theMgr == null)
            return;

        // Game and main menu keep the manager active and refresh the volumes from PlayerPrefs each
        // time.
        if (scene == MetaMgr.Scene.kGame || scene == MetaMgr.Scene.kMainMenu)
        {
			theMgr.gameObject.SetActive (true);
            LoadPreferences(); // to catch slider changes in main menu

            // World 1 maps to index 0; a world of 0 or below clamps to 0, and a world past the
            // list uses the last track.
            int indx = Mathf.Clamp(GameMgr.theWorld - 1, 0, theMgr.mAmbientSounds.Length - 1);
            // The clip restarts only when it changes, so the ambience plays on across scenes of
            // the same world.
            if (theMgr.mSourceAmbience.clip != theMgr.mAmbientSounds[indx])
            {
                theMgr.mSourceAmbience.clip = theMgr.mAmbientSounds[indx];
                theMgr.mSourceAmbience.Play();
            }
        }
        else if (scene == MetaMgr.Scene.kInterlude)
        {
        }
        else if (scene == MetaMgr.Scene.kIntro)
        {
            // Assigns the field directly rather than through SetMusicVolume, so the ambience
            // source's volume is left as it was.
            sVolMusic = PlayerPrefs.GetFloat(PlatformMgr.kPrefVolMusic, .7f);
        }
        else if (scene == MetaMgr.Scene.kEnding)
        {
            sVolMusic = PlayerPrefs.GetFloat(PlatformMgr.kPrefVolMusic, .7f);
            if (theMgr && theMgr.mSourceAmbience)
                theMgr.mSourceAmbience.Stop();
        }
		else
		{
			// Coroutines cannot start on an inactive object, so PlaySound calls made during these
			// scenes do not play.
			theMgr.gameObject.SetActive (false);
		}
    }
}
