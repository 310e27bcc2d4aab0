/*
 * Keeps one persistent music source and one effects source across scenes. Awake stores the first
 * instance in a static field that GetAudioManagerInstance reads and destroys later copies. On
 * Start and after every scene load, the mute flags of both sources are set from the sound and
 * music settings held by SaveController. The scene name then picks the menu or game track, and
 * other scenes keep whatever is playing. Effect methods play one-shot clips on the effects source,
 * so the clips overlap and obey its mute.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManagerController : MonoBehaviour {

    private static GameObject audioManager;
    public AudioSource audioSourceMusic;
    public AudioSource audioSourceEffects;
    public AudioClip coin;
    public AudioClip die;
    private AudioClip flap = null;
    public AudioClip speedBoost;
    public AudioClip clickButton;
    public AudioClip unlockPuppy;
    public AudioClip unlockError;
    public AudioClip menuMusic;
    public AudioClip gameMusic;
    private static string lastSceneName = null;
    

    public void PlayMenuMusic()
    {
        this.audioSourceMusic.clip = this.menuMusic;
        
        if(this.audioSourceMusic.clip != this.menuMusic || !audioSourceMusic.isPlaying)
        {
            audioSourceMusic.Play();
        }
    }

    public void PlayGameMusic()
    {
        this.audioSourceMusic.clip = this.gameMusic;

        if (this.audioSourceMusic.clip != this.gameMusic || !audioSourceMusic.isPlaying)
        {
            audioSourceMusic.Play();
        }
    }

    // Use this for initialization
    void Start () {

        if (SaveController.GetInstance().isSoundEnabled())
        {
            EnableSounds();
        }
        else
        {
            DisableSounds();
        }

        if (SaveController.GetInstance().isMusicEnabled())
        {
            EnableMusic();
        }
        else
        {
            DisableMusic();
        }
    }

    public void DisableSounds()
    {
        this.audioSourceEffects.mute = true;
    }

    public void EnableSounds()
    {
        this.audioSourceEffects.mute = false;
    }

    public static AudioManagerController GetAudioManagerInstance()
    {
        // Relies on Awake having already run somewhere; before that the static field is still
        // null.
        return audioManager.GetComponent<AudioManagerController>();
    }

    public void DisableMusic()
    {
        // Mute silences the source without stopping it, so enabling music again continues from the
        // current position.
        this.audioSourceMusic.mute = true;
    }

    public void EnableMusic()
    {
        this.audioSourceMusic.mute = false;
    }

    #region MonoBehaviour Methods

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if (audioManager == null)    //if doesn't exist, when awake, assign the game object passed by unity
        {
            audioManager = gameObject;
        }
        else
        {
            DestroyObject(gameObject);     // If already existing, destroy the new object and keep the old
        }
    }

    #endregion

    public void PlayUnlockPuppy()
    {
        // PlayOneShot doesn't replace the source's clip, so effects can overlap each other while
        // the effects source's mute setting still applies.
        this.audioSourceEffects.PlayOneShot(this.unlockPuppy);
    }

    public void PlayUnlockError()
    {
        this.audioSourceEffects.PlayOneShot(this.unlockError);
    }

    public void PlayClickButton()
    {
        this.audioSourceEffects.PlayOneShot(this.clickButton);
    }

    public void PlayCoin()
    {
        this.audioSourceEffects.PlayOneShot(this.coin);
    }

    public void PlayDie()
    {
        this.audioSourceEffects.PlayOneShot(this.die);
    }

    public void PlayFlap()
    {
        this.audioSourceEffects.PlayOneShot(this.flap);
    }

    public void PlaySpeedBoost()
    {
        this.audioSourceEffects.PlayOneShot(this.speedBoost);
    }

    void OnLevelWasLoaded()
    {
        string scene = SceneManager.GetActiveScene().name;
        print("antes: " + lastSceneName);
        
        // Scene names must match exactly: loading SkyTheory switches to the game track, and any
        // scene other than these two leaves the current music unchanged.
        if (scene == "StartScreen")
        {
            this.PlayMenuMusic();
        }
        else if(scene == "SkyTheory")
        {
            this.PlayGameMusic();
        }

        // The settings are applied again after every load, so a toggle made in the previous scene
        // takes effect here.
        if (SaveController.GetInstance().isSoundEnabled())
        {
            EnableSounds();
        }
        else
        {
            DisableSounds();
        }

        if (SaveController.GetInstance().isMusicEnabled())
        {
            EnableMusic();
        }
        else
        {
            DisableMusic();
        }
        
    }
}
