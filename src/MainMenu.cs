/*
 * Runs the main menu: it sets first-play defaults, restores the chosen field of study and the
 * sound and music settings from PlayerPrefs, and starts, stops or loads scenes when the player
 * acts. Field toggles only change the in-memory eduField, and nothing is stored until SaveEduField
 * runs. playNewGame stores the field and opens the "Levels Map" scene, where LevelsMap reads it
 * back. Music and sound are stored as the ints 1 and 0 under "EnableMusic" and "EnableSound". The
 * settings toggles are found by the names "MusicOpt" and "SoundOpt", so they must be active in the
 * scene when their handlers run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    private Question.EduField eduField ;
    public GameManager gameManager;
    public GameObject aboutPanel,settingsPanel;
    private void Awake()
    {
        // Caps the frame rate at 30 for the whole application, not only for this scene.
        Application.targetFrameRate = 30;
    }
    // Start is called before the first frame update
    void Start()
    {
        // GetInt returns 0 when the key is missing, so this branch runs on a fresh install until
        // SaveFirstPlayDefaults stores the key.
        if(PlayerPrefs.GetInt("FirstTimeLoad") == 0)
        {
            GameManager.SaveFirstPlayDefaults();
            GetComponent<AudioSource>().Play();
        }
        // Restores the toggle selection before the player can press play, so the in-memory field
        // matches the stored one.
        displayEduField();
        if (PlayerPrefs.GetInt("EnableMusic") == 1)
        {
            GetComponent<AudioSource>().Play();
        }

    }

    /// <summary>
    /// Copies the stored flags onto the toggles. Any value other than 1, including a missing key,
    /// shows the toggle as off.
    /// </summary>
    void displaySettings()
    {
        int playSound = PlayerPrefs.GetInt("EnableSound");
        int playMusic = PlayerPrefs.GetInt("EnableMusic");
        print(playMusic.ToString() + " PlayMusic " + playSound.ToString() + " playSound");
        if(playMusic == 1)
        {
            GameObject.Find("MusicOpt").GetComponent<Toggle>().isOn = true;
        }
        else
        {
            GameObject.Find("MusicOpt").GetComponent<Toggle>().isOn = false;
        }
        if (playSound == 1)
        {
            GameObject.Find("SoundOpt").GetComponent<Toggle>().isOn = true;
        }
        else
        {
            GameObject.Find("SoundOpt").GetComponent<Toggle>().isOn = false;
        }
    }
    void saveSettings()
    {
        if (GameObject.Find("MusicOpt").GetComponent<Toggle>().isOn)
        {
            PlayerPrefs.SetInt("EnableMusic", 1);
        }
        else
        {
            PlayerPrefs.SetInt("EnableMusic", 0);
        }
        if (GameObject.Find("SoundOpt").GetComponent<Toggle>().isOn)
        {
            PlayerPrefs.SetInt("EnableSound", 1);
        }
        else
        {
            PlayerPrefs.SetInt("EnableSound", 0);
        }


    }


    public void closeSettings()
    {
        settingsPanel.SetActive(false);
    }
    public void exitGame()
    {
        Application.Quit();
    }
    public void goToSettings()
    {
        // The panel is activated first because GameObject.Find does not return inactive objects,
        // and displaySettings needs to find the toggles.
        settingsPanel.SetActive(true);
        displaySettings();
    }

    public void playNewGame()
    {
        SaveEduField();
        GameManager.GoToLevelByName("Levels Map");
    }
    /// <summary>
    /// Loads the scene index stored under "Level Completed in {field}" for the current field, then
    /// stores the field.
    /// </summary>
    public void repeatLevel()
    {
        GameManager.GoToLevel(PlayerPrefs.GetInt("Level Completed in " + eduField));
        SaveEduField();
    }

    /// <summary>
    /// Handles only the switch-on event. The matching off event from the previously selected toggle
    /// is ignored, so the toggle turned on last decides the field.
    /// </summary>
    public void onTogHistoryChanged(bool val)
    {
        if (val == true)
        {
            eduField = Question.EduField.history;
        }
    }
    public void onTogTechChanged(bool val)
    {
        if (val == true)
        {
            eduField = Question.EduField.technology;
        }
    }
    public void onTogRelegionChanged(bool val)
    {
        if (val == true)
        {
            eduField = Question.EduField.relegion;
        }
    }
    public void onTogArabicLangChanged(bool val)
    {
        if (val == true)
        {
            eduField = Question.EduField.arabic_language;
        }
    }

    /// <summary>
    /// Writes the preference at once and starts the menu music only if it is not already playing,
    /// so turning the toggle on again does not restart the track.
    /// </summary>
    public void onTogMusicChanged()
    {
        bool isChecked = GameObject.Find("MusicOpt").GetComponent<Toggle>().isOn;
        if (isChecked)
        {
            PlayerPrefs.SetInt("EnableMusic", 1);
            if (!GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            PlayerPrefs.SetInt("EnableMusic", 0);
            GetComponent<AudioSource>().Stop();

        }

    }
    public void onTogSoundChanged()
    {
        bool isChecked = GameObject.Find("SoundOpt").GetComponent<Toggle>().isOn;
        if (isChecked)
        {
            PlayerPrefs.SetInt("EnableSound", 1);
        }
        else
        {
            PlayerPrefs.SetInt("EnableSound", 0);
        }


    }
    public void onTogEnglishLangChanged(bool val)
    {
        if (val == true)
        {
            eduField = Question.EduField.english_lang;
        }
    }


    public void SaveEduField()
    {
        PlayerPrefs.SetInt("EduField", (int)eduField);
    }

    /// <summary>
    /// Turns on the toggle for the stored field. An unknown stored value turns on the History
    /// toggle.
    /// </summary>
    public void displayEduField()
    {
        eduField = (Question.EduField)PlayerPrefs.GetInt("EduField");


        switch (eduField)
        {
            case Question.EduField.history:
                GameObject.Find("HistoryTog").GetComponent<Toggle>().isOn = true;
                break;
            case Question.EduField.technology:
                GameObject.Find("TechTog").GetComponent<Toggle>().isOn = true;
                break;
            case Question.EduField.relegion:
                GameObject.Find("RelegionTog").GetComponent<Toggle>().isOn = true;
                break;
            case Question.EduField.arabic_language:
                GameObject.Find("ArabicTog").GetComponent<Toggle>().isOn = true;
                break;

            case Question.EduField.english_lang:
                GameObject.Find("EnglishTog").GetComponent<Toggle>().isOn = true;
                break;
            default:
                GameObject.Find("HistoryTog").GetComponent<Toggle>().isOn = true;
                break;

        }



    }
}
