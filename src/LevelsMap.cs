/*
 * Drives the level-selection screen for the field of study saved in PlayerPrefs under "EduField".
 * On Start it first locks every level button, then, for the five known fields, unlocks each level
 * that has a saved positive score plus the next one. Both passes find buttons by the names
 * "Level1" to "Level{GameManager.levelCounter}" and switch the same four child objects, so those
 * objects must exist in every scene that uses this script. Choosing a level starts an asynchronous
 * scene load that drives the loading screen's slider and the "Percentage" text.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelsMap : MonoBehaviour
{

    private Question.EduField eduField;
    public GameObject loadingScreen;
    public Slider slider;
    // Start is called before the first frame update
    void Start()
    {
        // Casts the stored int straight back to the enum, so the int must be one written by
        // MainMenu.SaveEduField. A missing key reads as 0.
        eduField = (Question.EduField)PlayerPrefs.GetInt("EduField");
        // Locking has to run before unlocking, because activateLevels only switches buttons on and
        // never locks one.
        disableLevels();
        display();

        
    }

    /// <summary>
    /// Counts every level whose score key for this field is above zero and unlocks it, then also
    /// unlocks level count+1. For example, with 5 levels and scores on levels 1 and 2, levels 1 to
    /// 3 end up playable.
    /// </summary>
    void activateLevels()
    {
        int maxLevelCompleted = 0;
        for (int i = 1; i <= GameManager.levelCounter; i++)
        {
 
            if (PlayerPrefs.GetInt("Score in " + eduField + " For Level" + i.ToString()) > 0)
            {
                GameObject mylevel = GameObject.Find("Level" + i.ToString());
                mylevel.GetComponent<Button>().interactable = true;
                mylevel.transform.GetChild(0).gameObject.active = true;
                mylevel.transform.GetChild(1).gameObject.active = false;
                mylevel.transform.GetChild(2).gameObject.active = true;
                mylevel.transform.GetChild(3).gameObject.active = false;
                maxLevelCompleted++;
            }
        }

        // Skipped once every level is scored, since "Level{levelCounter+1}" would not be found.
        if(maxLevelCompleted < GameManager.levelCounter)
        {
            GameObject mylevel = GameObject.Find("Level" + (maxLevelCompleted+1).ToString());
            mylevel.GetComponent<Button>().interactable = true;
            mylevel.transform.GetChild(0).gameObject.active = true;
            mylevel.transform.GetChild(1).gameObject.active = false;
            mylevel.transform.GetChild(2).gameObject.active = true;
            mylevel.transform.GetChild(3).gameObject.active = false;
        }
    }
    /// <summary>
    /// Children 0 and 2 are hidden and 1 and 3 shown, which is the reverse of what activateLevels
    /// sets.
    /// </summary>
    void disableLevels()
    {
        for (int i = 1; i <= GameManager.levelCounter; i++)
        {
            GameObject mylevel = GameObject.Find("Level" + i.ToString());
            mylevel.GetComponent<Button>().interactable = false;
            mylevel.transform.GetChild(0).gameObject.active = false;
            mylevel.transform.GetChild(1).gameObject.active = true;
            mylevel.transform.GetChild(2).gameObject.active = false;
            mylevel.transform.GetChild(3).gameObject.active = true;




        }
    }

    public void returnToMainMenu()
    {
        GameManager.GoToLevel((int)GameManager.levels.Menu);
    }
    public void goToLevel(int i)
    {
        StartCoroutine(LoadAsync(i));

    }

    /// <summary>
    /// Unity stops reporting load progress at 0.9 until the scene activates, so dividing by 0.9
    /// scales it to the full bar. For example, a raw 0.45 becomes 0.5 and shows "50%".
    /// </summary>
    IEnumerator LoadAsync(int Level)
    {
        loadingScreen.SetActive(true);
        AsyncOperation operation = SceneManager.LoadSceneAsync(Level);
        while (!operation.isDone)
        {
            float progress = Mathf.Clamp01(operation.progress / .9f);
            slider.value = progress;
            GameObject.Find("Percentage").GetComponent<TextMeshProUGUI>().text = (progress * 100).ToString() + "%";
            yield return null;

        }
    }
    /// <summary>
    /// Each of the five listed fields unlocks levels in the same way. Any other stored value leaves
    /// every level locked.
    /// </summary>
    void display()
    {
        switch (eduField)
        {
            case Question.EduField.history:
                activateLevels();
                break;

            case Question.EduField.technology:
                activateLevels();
                break;
            case Question.EduField.relegion:
                activateLevels();
                break;

            case Question.EduField.arabic_language:
                activateLevels();
                break;


                case Question.EduField.english_lang:

                activateLevels();
                break;

            default:
                break;
        }
    }


    // Update is called once per frame
    void Update()
    {
        
    }


}
