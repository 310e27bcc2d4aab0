/*
 * Keeps a single object alive across scene loads and stores which entry of PlayableCharacters was
 * picked, so a later scene can read it through GetMasterManager and getPupSelected.
 */
using System.Collections.Generic;
using MoreMountains.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.UI;

public class MasterManager: MonoBehaviour
{

    public List<MoreMountains.InfiniteRunnerEngine.PlayableCharacter> PlayableCharacters;

    static GameObject gameMasterInstance = null;

    private static PlayableCharacter pupSelected;

    public void setPupSelected(int num)
    {
        // An index outside PlayableCharacters throws; being static, the pick outlives this
        // instance.
        pupSelected = PlayableCharacters[num];
    }

    public PlayableCharacter getPupSelected()
    {
        return pupSelected;
    }

    public static MasterManager GetMasterManager()
    {
        if (gameMasterInstance == null)
        {
            return null;
        }
        return gameMasterInstance.GetComponent<MasterManager>();
    }

    private void Awake()
    {

        DontDestroyOnLoad(this.gameObject);

        if (gameMasterInstance == null)
        {
            gameMasterInstance = this.gameObject;
        }
        else
        {
            // A second copy, such as one from reloading the menu scene, removes itself, so the
            // first instance and its list stay in use.
            DestroyObject(this.gameObject);
        }

    }
}
