/*
 * Runs the quiz that guards closed doors. getQuestion picks a random unshown question from the
 * subject stored in PlayerPrefs, shows the matching panel, stops enemies and pauses time.
 * checkCorrect then records the result in answered and correct, which Player1 polls. A right
 * answer resumes time and shows a panel that Update hides after perfectScreenTime. A wrong answer
 * keeps time paused and shows the correct answer until closeWScreen or TryAnotherQuestionGUI runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class QuestionManager : MonoBehaviour
{
    public GUISkin skin;

    /// <summary>
    /// Set by checkCorrect for either outcome; Player1 clears it after opening a door.
    /// </summary>
    public bool answered;
    public bool correct;

    public Question[] questions;
    Question chosenQuestion;

    /// <summary>
    /// Budget of questions for the level; Start clamps it and getQuestion spends one per question
    /// shown.
    /// </summary>
    public int questionsAvailable;
    public GameObject MQC; //multipleChoiceQuestion
    public GameObject ResultCP; //Result Correct Panel
    public GameObject ResultCW; //Result Wrong Screen
    public GameObject TrueFalseC; //TrueFalse Container

    /// <summary>
    /// Seconds, in scaled time, that the correct-answer panel stays up.
    /// </summary>
    public float perfectScreenTime = 1.0f;
    bool showPS = false;
    private float showPSCounter;

    //Indicator for the screens
    private bool currentlyShowingQuestion;

    public GameManager manager;

    public int correctAnswers;

    /// <summary>
    /// Subject chosen by the player, stored as an int under "EduField"; only questions of this
    /// field are asked.
    /// </summary>
    Question.EduField eduField;


    void Start()
    {
        // Zero, or a count above the array size, means every question may be used. With 8
        // questions, 0 and 12 both become 8.
        if(questionsAvailable > questions.Length || questionsAvailable==0)
        {
            questionsAvailable = questions.Length;
        }
        MQC.SetActive(false);
        ResultCP.SetActive(false);
        ResultCW.SetActive(false);
        TrueFalseC.SetActive(false);
        showPSCounter = perfectScreenTime;
        eduField = (Question.EduField)PlayerPrefs.GetInt("EduField");
    }

    // Update is called once per frame
    void Update()
    {
        // Counts down only after a right answer, when time runs again, so scaled deltaTime
        // advances.
        if (showPS)
        {
            
            showPSCounter = showPSCounter - Time.deltaTime;
            if (showPSCounter <= 0)
            {
                ResultCP.SetActive(false);
                showPSCounter = perfectScreenTime;
                showPS = false;
            }
        }
        
    }

    public void TryAnotherQuestionGUI()
    {
        // Closes the wrong-answer screen, which resumes time, then asks another question under the
        // same rules.
        closeWScreen();
        getQuestion();
    }

    public int getQuestion()
    {
        // Returns -1 with a notification when the budget is spent or no unshown question of the
        // subject remains. If a question is already on screen, it returns the count unchanged.
        if(questionsAvailable <= 0)
        {
            manager.showQuestionNotification();

            return -1;
        }
        if(currentlyShowingQuestion)
        {
            return questionsAvailable;
        }
        // This scan proves a match exists, so the random loop below always ends.
        bool anyLeft = false;
        foreach (Question question in questions)
        {
            if (!question.shown && question.educationField == eduField)
            {
                anyLeft = true;
                break;
            }
        }
        if (!anyLeft)
        {
            manager.showQuestionNotification();
            return -1;
        }
        int randomInt = 0;
        do
        {
            // Draws random indexes until one is unshown and in the subject. It then shows that
            // question by type, stops enemies and spends one from the budget.
            randomInt = UnityEngine.Random.Range(0, questions.Length);
            if (!questions[randomInt].shown && questions[randomInt].educationField == eduField)
            {
                chosenQuestion = questions[randomInt];
                if (chosenQuestion.type == Question.QuestionType.multiple_choice)
                {
                    displayMQuestion();
                }
                else if (chosenQuestion.type == Question.QuestionType.true_false)
                {
                    displayTFQuestion();
                }

                manager.stopEnemies();

                questionsAvailable--;
                return questionsAvailable;
            }
        } while (true);
    }

    void displayMQuestion()
    {
        MQC.SetActive(true);
        currentlyShowingQuestion = true;
        // Texts are found by object name and passed through EasyArabicCore before display.
        // Multiple choice needs at least four answers.
        GameObject.Find("QuestionText").GetComponentInChildren<TextMeshProUGUI>().text =
            EasyAlphabetArabic.EasyArabicCore.CorrectString(chosenQuestion.questionText, 0);
        GameObject.Find("Op1").GetComponentInChildren<TextMeshProUGUI>().text =
            EasyAlphabetArabic.EasyArabicCore.CorrectTextMeshPro(chosenQuestion.answers[0], 0);
        GameObject.Find("Op2").GetComponentInChildren<TextMeshProUGUI>().text =
            EasyAlphabetArabic.EasyArabicCore.CorrectTextMeshPro(chosenQuestion.answers[1], 0);
        GameObject.Find("Op3").GetComponentInChildren<TextMeshProUGUI>().text =
            EasyAlphabetArabic.EasyArabicCore.CorrectTextMeshPro(chosenQuestion.answers[2], 0);
        GameObject.Find("Op4").GetComponentInChildren<TextMeshProUGUI>().text =
            EasyAlphabetArabic.EasyArabicCore.CorrectTextMeshPro(chosenQuestion.answers[3], 0);
        // Marking the question shown keeps it from being picked again; the game stays paused while
        // the question is open.
        chosenQuestion.shown = true;
        Time.timeScale = 0.0f;
    }

    void displayTFQuestion()
    {
        TrueFalseC.SetActive(true);
        currentlyShowingQuestion = true;
        GameObject.Find("QuestionText").GetComponentInChildren<TextMeshProUGUI>().text =
            EasyAlphabetArabic.EasyArabicCore.CorrectString(chosenQuestion.questionText, 0);
        // True/false uses only the first two answers.
        GameObject.Find("Op1").GetComponentInChildren<TextMeshProUGUI>().text =
            EasyAlphabetArabic.EasyArabicCore.CorrectTextMeshPro(chosenQuestion.answers[0], 0);
        GameObject.Find("Op2").GetComponentInChildren<TextMeshProUGUI>().text =
            EasyAlphabetArabic.EasyArabicCore.CorrectTextMeshPro(chosenQuestion.answers[1], 0);
        chosenQuestion.shown = true;
        Time.timeScale = 0.0f;
    }

    public void checkCorrect(int chosenIndex)
    {
        // Compares the choice with correctIndex and counts right answers. Both question panels are
        // then hidden and answered is set for Player1 to read.
        if(chosenQuestion.correctIndex == chosenIndex)
        {
            correct = true;
            displayPResult();
            correctAnswers++;
        }
        else
        {
           displayWResult();
           correct = false;
        }
        MQC.SetActive(false);
        TrueFalseC.SetActive(false);
        currentlyShowingQuestion = false;
        answered = true;
    }



    void displayPResult()
    {
        showPS = true;
        ResultCP.SetActive(true);
        manager.QMCorrect();
        manager.QuestionAnswered();
        // Resumes time so the door can open and Update can count down the panel.
        Time.timeScale = 1f;

    }

    public void closeWScreen()
    {
        ResultCW.SetActive(false);
        // Reports the wrong answer to the manager and resumes time.
        manager.QMFalse();
        manager.QuestionAnswered();
        Time.timeScale = 1f;
    }
    void displayWResult()
    {
        ResultCW.SetActive(true);
        GameObject.Find("CorrectAnswerV").GetComponentInChildren<TextMeshProUGUI>().text = 
            EasyAlphabetArabic.EasyArabicCore.CorrectTextMeshPro(chosenQuestion.answers[chosenQuestion.correctIndex], 0);
        manager.QuestionNotAnswered();
        // Time stays paused until the player closes this screen.
        Time.timeScale = 0f;
        
    }

   
}
