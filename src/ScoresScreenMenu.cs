using UnityEngine;

public class ScoresScreenMenu : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// Hides the parent object, meaning the whole panel, after the click sound.
    /// </summary>
    public void Hide()
    {
        AudioManagerController.GetAudioManagerInstance().PlayClickButton();
        this.transform.parent.gameObject.SetActive(false);
    }

}
