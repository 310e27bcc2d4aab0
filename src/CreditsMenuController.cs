using UnityEngine;

public class CreditsMenuController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Opens the link in the device's default browser. It is meant to be wired to a UI button.
    /// </summary>
    public void PlayOnLoopLink()
    {
        Application.OpenURL("http://www.playonloop.com");
    }
}
