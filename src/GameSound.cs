/*
 * Plays a sound effect or music clip on a new GameObject that carries this component, and removes
 * that object after the clip's length or after a volume fade. A fade starts from FadeOut, from the
 * skip-win-animation event when useSkipSound is set, or from a scene load. Update then lowers the
 * volume linearly each frame until the object is destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GameSound : MonoBehaviour
{
	private AudioSource audio;
    private bool fading = false;
    private float fade_time = 0.3f;
    public float volume = 1.0f;
    private float fade_coef = 3.33f;
    private bool useSkipSound = true;

    private void Awake()
    {
        audio = GetComponent<AudioSource>();
    }

    void Start()
    {
        if (useSkipSound)
        {
            EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimation, OnSkipAnimation);
        }

        audio.volume = volume;
    }

    void OnDestroy()
    {
        if (useSkipSound)
        {
            EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimation, OnSkipAnimation);
        }
    }

    void OnSkipAnimation(EventMessage mes)
    {
        FadeOut(0.1f);
    }

    void OnLevelWasLoaded(int level)
    {
        FadeOut(0.5f);        
    }

    static public GameSound PlayFX(AudioClip clip, bool loop = false, bool useSkipSound = true)
    {
        if (clip == null)
            return null;

        if (!GameSettings.FXEnable)
            return null;

        // AddComponent runs Awake at once, so obj.audio is already set here; Start runs later, so
        // the useSkipSound value assigned below still decides whether the skip listener is added.
        GameSound obj = new GameObject(clip.name).AddComponent<GameSound>();
        DontDestroyOnLoad(obj.gameObject);
        obj.audio.clip = clip;
        obj.audio.loop = loop;
        obj.audio.Play();
        obj.useSkipSound = useSkipSound;

        Destroy(obj.gameObject, clip.length);

        return obj;
    }

    static public GameSound PlayMusic(AudioClip clip, bool loop = false, bool useSkipSound = false)
    {
        if (clip == null)
            return null;

        if (!GameSettings.MusicEnable)
            return null;

        GameSound obj = new GameObject(clip.name).AddComponent<GameSound>();
        obj.audio.clip = clip;
        obj.audio.loop = loop;
        obj.audio.Play();
        obj.useSkipSound = useSkipSound;

        // Looping music gets no timed destroy; FadeOut is one way to remove it.
        if (!loop)
            Destroy(obj.gameObject, clip.length);

        return obj;    
    }

    public void FadeOut(float fade_time = 0.3f)
    {
        if (this == null)
            return;

        fading = true;
        // This slope brings the current volume to zero in fade_time seconds: volume 0.6 over 0.3 s
        // gives 2 per second, and Update sets the volume to remaining time times 2.
        fade_coef = audio.volume / fade_time;
        this.fade_time = fade_time;
    }

    void Update()
    {
        if (fading)
        {
            fade_time -= Time.deltaTime;
            if (fade_time <= 0)
            {
                fading = false;
                Destroy(gameObject);
            }
            else
            {
                audio.volume = fade_time * fade_coef;
            }
        }
    }

    void OnApplicationQuit()
    {
        Destroy(gameObject);
    }
}
