using UnityEngine;
using UnityEngine.UI;

public class StartScreenMenuController : MonoBehaviour {
	
	public GameObject xCloseSound;
	public GameObject xCloseMusic;
	public GameObject ScoresScreen;
	public Text ScoresText;
	public GameObject CreditsScreen;
	
	// Use this for initialization
	void Start () {
		// Apply the saved sound and music state on open so the indicators and audio sources match
		// the stored choice.
		atualizaSom();	
	}
	
	/// <summary>
	/// Method to toggle sound on/off. And call an update
	/// </summary>
	public void ToggleSound() {
		AudioManagerController.GetAudioManagerInstance().PlayClickButton();
		SaveController.GetInstance().toggleSound();
		// Refresh only after toggling, so the indicators show the newly saved state.
		atualizaSom();
	}

	/// <summary>
	/// Method to toggle music on/off. And call an update
	/// </summary>
	public void ToggleMusic() {
		AudioManagerController.GetAudioManagerInstance().PlayClickButton();
		SaveController.GetInstance().toggleMusic();
		atualizaSom();
	}

	/// <summary>
	/// Gets the state and enable or disable the sound objects 
	/// Enables or disables the audio manager sources.
	/// </summary>
	public void atualizaSom() {
		// The X marker is shown when the channel is off. The null checks let the menu work without
		// markers assigned.
		if (SaveController.GetInstance().isSoundEnabled()) {
			if(xCloseSound != null){
				xCloseSound.SetActive(false);
			}
			AudioManagerController.GetAudioManagerInstance().EnableSounds();
		}
		else {
			if(xCloseSound != null){
				xCloseSound.SetActive(true);
			}
			AudioManagerController.GetAudioManagerInstance().DisableSounds();
		}
		
		if (SaveController.GetInstance().isMusicEnabled()) {
			if(xCloseMusic != null){
				xCloseMusic.SetActive(false);
			}
			AudioManagerController.GetAudioManagerInstance().EnableMusic();
		}
		else {
			if(xCloseMusic != null){
				xCloseMusic.SetActive(true);
			}
			AudioManagerController.GetAudioManagerInstance().DisableMusic();
		}
	}
	
	
	///ScoresScreen calls
	public void showScores(){
		AudioManagerController.GetAudioManagerInstance().PlayClickButton();
		ScoresScreen.SetActive(true);
		updateScoresText();
	}
	
	private void updateScoresText(){
		// Clear first, since the loop appends and reopening would otherwise stack scores.
		ScoresText.text = string.Empty;
		
		// Reads indices 1 to 5, so index 0 is never shown.
		for(int i=1;i <= 5;i++){
			ScoresText.text += Mathf.Round(SaveController.GetInstance().getScores()[i]) + "\n";	
		}
	}
	
	///CreditsScreen calls
	public void showCredits(){
		AudioManagerController.GetAudioManagerInstance().PlayClickButton();
		CreditsScreen.SetActive(true);
	}
	
	//Call Rate Us
	public void RateUs(){
		AudioManagerController.GetAudioManagerInstance().PlayClickButton();
		Application.OpenURL("market://details?id=com.example.skyrun");   
	}
}
