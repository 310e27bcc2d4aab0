/*
 * Plays the menu background music through the start, level-selection and loading scenes and stops
 * it elsewhere. One persistent instance is kept through a static field, as in the other managers.
 * After each scene load it decides from the current and previous scene names, and it applies the
 * saved music setting whenever it restarts playback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioMenuManagerController : MonoBehaviour {

    private static GameObject audioManagerInstance;
    public AudioSource audioSourceMusic;

    private string lastSceneName;

    public void DisableBackgroundMusic()
    {
        this.audioSourceMusic.mute = true;
    }

    public void EnableBackgroundMusic()
    {
        this.audioSourceMusic.mute = false;
    }

    public static AudioMenuManagerController getAudioMenuManagerController()
    {
        return audioManagerInstance.GetComponent<AudioMenuManagerController>();
    }

    #region MonoBehaviour methods

    void Awake()
    {
        DontDestroyOnLoad(gameObject);


        if (audioManagerInstance == null)    //if doesn't exist, when awake, assign the game object passed by unity
        {
            audioManagerInstance = gameObject;
        }
        else
        {
            DestroyObject(gameObject);     // If already existing, destroy the new object and keep the old
        }

        // Treats the first load as coming from the start screen, so if LoadingScreen is the first
        // scene reached, the music keeps playing.
        lastSceneName = "StartScreen";
    }

    #endregion

    void OnLevelWasLoaded()
    {
        // For example, StartScreen to LoadingScreen keeps the music, but a game scene to
        // LoadingScreen stops it, as does any scene outside the three menu scenes.
        if ((SceneManager.GetActiveScene().name != "LevelSelection" && SceneManager.GetActiveScene().name != "StartScreen" && SceneManager.GetActiveScene().name != "LoadingScreen")
                || (SceneManager.GetActiveScene().name == "LoadingScreen" && lastSceneName != "LevelSelection" && lastSceneName != "StartScreen"))
        {
            audioSourceMusic.Stop();
        }
        else if(audioSourceMusic.isPlaying == false)
        {
            this.audioSourceMusic.Play();

            if (SaveController.GetInstance().isMusicEnabled())
            {
                getAudioMenuManagerController().EnableBackgroundMusic();
            }
            else
            {
                getAudioMenuManagerController().DisableBackgroundMusic();
            }
        }
        
        lastSceneName = SceneManager.GetActiveScene().name;
    }
}
