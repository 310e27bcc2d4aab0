/*
 * Stores high scores, the sound and music switches and character locks in a binary file in the
 * persistent data folder. Save holds the data with its defaults, and SaveBinder limits which types
 * reading may produce. SaveController owns one Save, loads it in Awake and writes it back after
 * each change. Score slot 0 holds positive infinity, so a descending sort keeps it on top and slot
 * 1 holds the best real score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

[System.Serializable]
public class Save
{
    private List<float> highscoreList;
    private bool soundEnabled;
    private bool musicEnabled;
    private List<bool> charactersLocked;

    public Save()
    {
        this.highscoreList = new List<float>();
        this.highscoreList.Add(float.PositiveInfinity);// NEVER GONNA GIVE UP position

        this.soundEnabled = true;
        this.musicEnabled = true;

        this.charactersLocked = new List<bool>();
        this.charactersLocked.Add(false); //default puppy can't be locked

        // Default layout: seven score slots (infinity, then six zeros) and six lock flags
        // (character 0 unlocked, characters 1 to 5 locked).
        for (int i = 1; i <= 6; i++)
        {
            this.highscoreList.Add(0);
        }

        for (int i = 0; i < 5; i++)
        {
            this.charactersLocked.Add(true);
        }
    }

    public List<float> HighscoreList
    {
        get
        {
            return this.highscoreList;
        }

        set
        {
            this.highscoreList = value;
        }
    }

    public bool SoundEnabled
    {
        get
        {
            return this.soundEnabled;
        }

        set
        {
            this.soundEnabled = value;
        }
    }

    public bool MusicEnabled
    {
        get
        {
            return this.musicEnabled;
        }

        set
        {
            this.musicEnabled = value;
        }
    }

    public List<bool> CharactersLocked
    {
        get
        {
            return this.charactersLocked;
        }

        set
        {
            this.charactersLocked = value;
        }
    }
}

// Only lets the save file's own types be read back
sealed class SaveBinder : SerializationBinder
{
    /// <summary>
    /// Matches types by full name. The two list types are matched by prefix, so the assembly
    /// details after the element type name need not match, and any other type stops deserialization
    /// with an exception.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(Save).FullName)
        {
            return typeof(Save);
        }
        if (typeName.StartsWith("System.Collections.Generic.List`1[[System.Single,", StringComparison.Ordinal))
        {
            return typeof(List<float>);
        }
        if (typeName.StartsWith("System.Collections.Generic.List`1[[System.Boolean,", StringComparison.Ordinal))
        {
            return typeof(List<bool>);
        }
        throw new SerializationException("Unexpected type in save file: " + typeName);
    }
}

public class SaveController : MonoBehaviour {

    private Save save; 
    private static GameObject saveController;

    /// <summary>
    /// Searches for the object named SaveManager on each call.
    /// </summary>
    public static SaveController GetInstance()
    {
        return GameObject.Find("SaveManager").GetComponent<SaveController>();
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if (saveController == null)    //if doesn't exist, when awake, assign the game object passed by unity
        {
            saveController = gameObject;
        }
        else
        {
            DestroyObject(gameObject);     // If already existing, destroy the new object and keep the old
        }

        // Runs for every instance, including a duplicate being destroyed. Loading and then
        // persisting creates the file with defaults on first launch and writes the loaded data
        // back on later launches.
        this.save = new Save();

        if (this.loadFileExists())
        {
            Debug.Log("File found");
            loadSaveFile();
        }

        this.persistSave();
    }

    // Use this for initialization
    void Start () {
		
	}

    public bool loadFileExists()
    {
        return File.Exists(Application.persistentDataPath + "/save.octo");
    }

    public void loadSaveFile()
    {
        this.save = new Save();

        if (File.Exists(Application.persistentDataPath + "/save.octo"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveBinder();
            using FileStream file = File.Open(Application.persistentDataPath + "/save.octo", FileMode.Open);

            Save bfSave = (Save) bf.Deserialize(file);

            // Copies over the defaults by index, so a stored list shorter than the default keeps
            // default values in the slots it lacks.
            for(int i = 0; i < bfSave.HighscoreList.Count; i++)
            {
                this.save.HighscoreList[i] = bfSave.HighscoreList[i];
            }

            this.save.SoundEnabled = bfSave.SoundEnabled;
            this.save.MusicEnabled = bfSave.MusicEnabled;

            for (int i = 0; i < bfSave.CharactersLocked.Count; i++)
            {
                this.save.CharactersLocked[i] = bfSave.CharactersLocked[i];
            }

            file.Close();
        }
    }

    public void ResetSaveFile()
    {
        if (File.Exists(Application.persistentDataPath + "/save.octo"))
        {
            // Only the file is removed; the in-memory save stays, so the next persistSave writes
            // it back.
            File.Delete(Application.persistentDataPath + "/save.octo");
        }
    }

    public void updateScoreList(float newScore)
    {
        // The score is rounded first, and a value already in the list is ignored without saving;
        // for example, a first score of 0 matches a default slot.
        if (!this.save.HighscoreList.Contains(Mathf.Round(newScore)))
        {
            // After the descending sort, slot 6 holds the lowest entry, so it is overwritten and
            // the list sorted again: [∞,50,40,30,20,10,0] with 35 becomes [∞,50,40,35,30,20,10].
            this.save.HighscoreList[6] = Mathf.Round(newScore);
            this.save.HighscoreList.Sort();
            this.save.HighscoreList.Reverse();

            this.persistSave();
        }
    }

    /// <summary>
    /// Moves entries from pos through slot 5 down by one, putting newValue at pos and dropping the
    /// old slot 5 value, with slot 6 left untouched; for example, pos 2 and value 45 on
    /// [∞,50,40,30,20,10,0] give [∞,50,45,40,30,20,0].
    /// </summary>
    private void updateOthers(int pos, float newValue)
    {
        float tmp;
        float prev = newValue;
        for (int i = pos; i <= 5; i++) // index 0 is used for NEVER GONNA GIVE U UP!!
        {
            tmp = this.save.HighscoreList[i];
            this.save.HighscoreList[i] = prev;
            prev = tmp;
        }
    }

    public List<bool> getCharactersLocked()
    {
        return this.save.CharactersLocked;
    }

    public void unlockCharacter(int index)
    {
        this.save.CharactersLocked[index] = false;
        persistSave();
    }

    public void toggleSound()
    {
        this.save.SoundEnabled = !this.save.SoundEnabled;
        persistSave();
    }

    public void toggleMusic()
    {
        this.save.MusicEnabled = !this.save.MusicEnabled;
        persistSave();
    }

    public bool isCharacterLocked(int index)
    {
        return this.save.CharactersLocked[index];
    }

    public List<float> getScores()
    {
        return this.save.HighscoreList;
    }

    public bool isSoundEnabled()
    {
        return this.save.SoundEnabled;
    }

    public bool isMusicEnabled()
    {
        return this.save.MusicEnabled;
    }

    public int getHighScore()
    {
        // The cast truncates, but stored scores are already whole numbers because updateScoreList
        // rounds them.
        return (int)this.save.HighscoreList[1];
    }

    private void persistSave()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // Uses the same path that loadFileExists and loadSaveFile read; it is called after every
        // change so the file follows the in-memory data.
        FileStream file = File.OpenWrite(Application.persistentDataPath + "/save.octo");

        bf.Serialize(file, this.save);
        file.Close();
    }

    public void LogSavedData()
    {
        Debug.Log("sound enabled: " + save.SoundEnabled);
        Debug.Log("music enabled: " + save.MusicEnabled);

        for(int i = 1; i <= 5; i++)
        {
            Debug.Log(save.HighscoreList[i]);
        }

        for (int i = 0; i < 6; i++)
        {
            Debug.Log(save.CharactersLocked[i]);
        }
    }
    
}
