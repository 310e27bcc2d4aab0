/*
 * Shows a character slot as locked or unlocked, and unlocks it when the saved best score is high
 * enough. LateUpdate sets the padlock, select button and hint text every frame from
 * SaveController, so the display reflects an unlock on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterLock : MonoBehaviour {

    public GameObject lockpad;
    public GameObject selectButton;
    public int index;
    public Text displayCharacterInfo;
    public ParticleSystem particleEffect;

    public CharacterPagination cp;

    /// <summary>
    /// Score needed for each character index; index 0 is free, and valid indices run from 0 to 5.
    /// </summary>
    protected int[] pointRequired = { 0, 50, 100, 200, 400, 600 };
	// Use this for initialization
	void Start () {
        particleEffect.Stop();
	}

    public void unlockCharacter(int index)
    {
        if (SaveController.GetInstance().getHighScore() >= this.pointRequired[index])
        {
            SaveController.GetInstance().unlockCharacter(index);
            AudioManagerController.GetAudioManagerInstance().PlayUnlockPuppy();

            this.particleEffect.Play();
        }
        else
        {
            AudioManagerController.GetAudioManagerInstance().PlayUnlockError();
        }
    }

    void LateUpdate()
    {
        if (SaveController.GetInstance().isCharacterLocked(this.index ))
        {
            this.lockpad.SetActive(true);
            this.selectButton.SetActive(false);

            // For example, index 3 needs 200: a best score of 150 shows the red hint, while 200 or
            // more asks for a click.
            if (SaveController.GetInstance().getHighScore() >= this.pointRequired[this.index])
            {
                this.displayCharacterInfo.text = "Click to Unlock!!";
                this.displayCharacterInfo.color = Color.white;
            }
            else
            {
                this.displayCharacterInfo.text = "Score " + pointRequired[this.index] + " to Unlock";
                this.displayCharacterInfo.color = Color.red;
            }
        }
        else
        {
            this.lockpad.SetActive(false);
            this.selectButton.SetActive(true);
        }
    }
}
