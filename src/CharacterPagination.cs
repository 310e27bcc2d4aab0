/*
 * Shows one character object at a time and lets the player step forward or back through them with
 * wraparound, while keeping a high-score label in sync. Start shows index 0, each step plays a
 * click sound and re-shows the current index, and Update rewrites the label every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CharacterPagination : MonoBehaviour
{
    public GameObject[] Characters;
    private int characterSelected;
    public GameObject highScoreText;

    // Use this for initialization
    void Start()
    {
        characterSelected = 0;
        ShowCharacter(characterSelected);
    }

    void Update()
    {
        // Rewriting the label every frame means it follows any change of selection without the
        // step methods touching it.
        updateHighscore();
    }

    public int CharacterSelected
    {
        get
        {
            return characterSelected;
        }
        set
        {
            // Setting this does not call ShowCharacter, so the visible character stays as it was
            // until the next step.
            characterSelected = value;
        }
    }

    public void NextCharacter()
    {
        AudioManagerController.GetAudioManagerInstance().PlayClickButton();
        // With three characters, index 2 wraps to 0.
        if (characterSelected < Characters.Length - 1)
        {
            characterSelected += 1;
        }
        else
        {
            characterSelected = 0;
        }
        ShowCharacter(characterSelected);
        Debug.Log(characterSelected);
    }

    public void PreviousCharacter()
    {
        AudioManagerController.GetAudioManagerInstance().PlayClickButton();
        if (characterSelected > 0)
        {
            characterSelected -= 1;
        }
        else
        {
            // From index 0 this wraps to the last character.
            characterSelected = Characters.Length - 1;
        }
        ShowCharacter(characterSelected);
        Debug.Log(characterSelected);
    }

    private void updateHighscore()
    {
        // The label gets the saved high score only when this check returns true for the current
        // index; otherwise it is cleared.
        if(SaveController.GetInstance().isCharacterLocked(characterSelected))
        {
            highScoreText.GetComponent<Text>().text = "High Score: " + SaveController.GetInstance().getHighScore();
        }
        else
        {
            highScoreText.GetComponent<Text>().text = String.Empty;

        }

    }
    private void ShowCharacter(int index)
    {
        // Hiding everything first leaves exactly the chosen character active.
        HideAll();
        Characters[index].SetActive(true);
    }

    private void HideAll()
    {
        for (int i = 0; i < Characters.Length; i += 1)
        {
            Characters[i].SetActive(false);
        }
    }
}
