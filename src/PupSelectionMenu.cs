using UnityEngine;
using MoreMountains.Tools;

public class PupSelectionMenu : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SelectLevel(int pupIndex)
    {
        //SFX
        AudioManagerController.GetAudioManagerInstance().PlayClickButton();

        // The button's index picks the character, then the "SkyTheory" level loads. This throws if
        // no MasterManager exists.
        MasterManager.GetMasterManager().setPupSelected(pupIndex);
        Singleton<MoreMountains.InfiniteRunnerEngine.Map>.Instance.GoToLevel("SkyTheory");
    }
}
