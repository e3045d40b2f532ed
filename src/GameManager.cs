/*
 * Runs one level of a timed game: it counts down the level clock, keeps the on-screen labels
 * current, tracks lives (souls) and coins, expires the player's timed power-ups, and sends
 * commands to every enemy, spike trap and cannon under three parent objects. Awake freezes time,
 * and startPlay resumes it, so the countdown holds still until then. Progress lives in PlayerPrefs
 * under keys built from the subject and the level number. GetStoredValues reads the previous
 * level's lives and coins when "winningState" is 1, SaveGame writes them on a win, and
 * saveGameDefaults resets them on a failure. Ending the level sets finished, which halts all
 * per-frame work in Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;


public class GameManager : MonoBehaviour
{

    public int currentScore;

    public int highScore;

    /// <summary>
    /// Level number used in save keys and as the scene build index in repeatLevel. GetStoredValues
    /// raises it to 1 if it is below 1.
    /// </summary>
    public int currentLevel;

    public int unlockedLevel;

    /// <summary>
    /// Indices used here: 0 repeats during the low-time alert, 1 is the looping background track on
    /// the camera, 2 plays when an enemy is killed, 3 plays for a correct answer and a new heart, 4
    /// plays for an unanswered question, 5 plays on failure and on question notices, and 6 plays on
    /// finishing.
    /// </summary>
    public AudioClip[] audioClip;

    /// <summary>
    /// Remaining seconds of the slow and speed rewards. Each is reset to its full duration when it
    /// runs out.
    /// </summary>
    private float slowTimeCounter;
    private float speedTimeCounter;

    /// <summary>
    /// Number of levels per subject. CompleteLevel treats a currentLevel at or above this as the
    /// last level, and the reset loops cover levels 1 to this value.
    /// </summary>
    public static int levelCounter = 5;

    /// <summary>
    /// Menu is the scene build index that returnToMainMenu loads.
    /// </summary>
    public enum levels { Menu = 0 }

    /// <summary>
    /// Value of showCCounter at the last tick of the coin counter, so that ticks are spaced at
    /// least CounterFreq seconds apart.
    /// </summary>
    private float prevCCounter;
    public GameObject cameraObj;
    public Color timerWarningColor;
    public Color defaultTimerColor;
    private string currentTime;
    /// <summary>
    /// Remaining level time in seconds. Update counts it down, and calculateScore turns it into
    /// points.
    /// </summary>
    public float startTime;
    /// <summary>
    /// Once true, Update skips all of its work, so the end-of-level code runs only once.
    /// </summary>
    private bool finished;
    /// <summary>
    /// Guards the alert coroutine so that it starts only once per level.
    /// </summary>
    private bool alert;
    /// <summary>
    /// Handle kept so that each way of ending the level can stop the alert. It stays null if the
    /// clock never reached 10 seconds.
    /// </summary>
    private Coroutine alertMethod;
    public GameObject coinParent;
    private int totalCoins;
    private int coinCount;
    /// <summary>
    /// Subject read from PlayerPrefs. Its enum name is part of every per-subject save key.
    /// </summary>
    private Question.EduField eduField;
    /// <summary>
    /// Second stage of the bonus-life popup: the heart panel is showing and counting down.
    /// </summary>
    private bool showHC;

    /// <summary>
    /// First stage of the bonus-life popup: the coin counter panel is animating.
    /// </summary>
    private bool showCC;
    private float showHCCounter;
    private float showCCounter;
    /// <summary>
    /// Number shown by the coin counter animation. It climbs toward coinsForHeart.
    /// </summary>
    private int coinsCounterForHeart;
    public GameObject enemiesParent;
    public GameObject spikesParent;

    public GameObject canonParent;
    private float enemyStopTimerCounter;
    /// <summary>
    /// Player lives. Die ends the level when this reaches exactly 0.
    /// </summary>
    public int souls;
    public Player1 player;
    public QuestionManager qestionManager;
    public GameObject ResultC;
    public GameObject RibbonVFX;
    public GameObject failedLevelC;
    public GameObject WeaponLabel;
    public GameObject StopEnemyLabel;

    public GameObject protectionLabel;
    public GameObject AttackPanel;

    public GameObject speedLabel;
    public GameObject slowLabel;
    public GameObject settingsPanel;

    public GameObject questionNotificationP;

    public GameObject HeartGeneratedP;

    public GameObject CoinCounterP;

    public GameObject FinishLevelControls;



    public float WeaponTime = 6f;
    /// <summary>
    /// Countdown for the weapon reward. Start resets it to WeaponTime.
    /// </summary>
    private float WeaponTimeCounter = 6f;


    public float protectionTime = 6f;
    private float protectionTimeCounter = 6f;

    public float slowTime = 6f;
    public float speedTime = 6f;

    /// <summary>
    /// Seconds between ticks of the coin counter. With the defaults (0.5 here and a perfecCCTime of
    /// 1), the counter ticks at about 0.5 s and 1.0 s and shows roughly 2 before the panel closes.
    /// </summary>
    public float CounterFreq = 0.5f;

    /// <summary>
    /// Seconds that the heart panel stays up after the coin counter finishes.
    /// </summary>
    public float perfectSHTime = 1f;

    public float perfecCCTime = 1f;

    /// <summary>
    /// Coins needed for an extra life. addCoin compares against it with ==.
    /// </summary>
    public int coinsForHeart = 12;

    /// <summary>
    /// Amount passed to each enemy's increaseSpeedBy on a wrong answer.
    /// </summary>
    public float enemySpeedFactor = 1f;

    /// <summary>
    /// Amount subtracted from each trap's delayTime on a wrong answer, as long as the result stays
    /// at 3 or more.
    /// </summary>
    public float spikesSpeedFactor = 0.5f;

    public float canonSpeedFactor = 1f;

    public float enemySlowTimeR = 4f;

    /// <summary>
    /// Amount added to each trap's delayTime by slowPikes. Calls add up.
    /// </summary>
    public float spikesSlowTimeR = 4f;

    /// <summary>
    /// Amount added to each cannon's delayTime by slowCanon. Calls add up.
    /// </summary>
    public float canonSlowTimeR = 4f;


    /// <summary>
    /// Duration in seconds of the stop-enemies reward.
    /// </summary>
    public float enemyStopTimer = 10f;

    /// <summary>
    /// Mirrors of the EnableSound and EnableMusic preferences, where 1 means on. GetStoredValues
    /// overwrites them, so a missing key (GetInt returns 0) turns them off.
    /// </summary>
    private int playSoundsEnabled = 1;
    private int playMusicEnabled = 1;


    /// <summary>
    /// Freezes the game so that nothing moves and Time.deltaTime stays 0 until startPlay runs.
    /// </summary>
    void Awake()
    {
        Time.timeScale = 0;
    }

    void Start()
    {
        // The result, ribbon and failure panels start hidden and are shown only when the level
        // ends.
        ResultC.SetActive(false);
        RibbonVFX.SetActive(false);
        failedLevelC.SetActive(false);

        // Loads the carried-over lives and coins before the counters are set up.
        GetStoredValues();

        totalCoins = coinParent.transform.childCount;

        // Every reward countdown starts at its full duration.
        WeaponTimeCounter = WeaponTime;
        enemyStopTimerCounter = enemyStopTimer;
        protectionTimeCounter = protectionTime;
        slowTimeCounter = slowTime;
        speedTimeCounter = speedTime;
        showHC = false;
        showCC = false;
        showHCCounter = perfectSHTime;
        // The coin counter time counts up from 0, unlike the other counters, which count down.
        showCCounter = 0;
        coinsCounterForHeart = 0;
    }

    /// <summary>
    /// Unfreezes time and hides the object named Instructions. Music starts here only if it is
    /// enabled and not already playing.
    /// </summary>
    public void startPlay()
    {
        Time.timeScale = 1;
        GameObject.Find("Instructions").SetActive(false);

        playBackground();

    }

    /// <summary>
    /// Reads the audio flags and the subject, then decides the starting lives and coins. For
    /// example, at currentLevel 3 after a win it reads "Souls in &lt;subject&gt; For Level2" and
    /// "Coins in &lt;subject&gt; For Level2", the keys SaveGame wrote when level 2 was finished.
    /// </summary>
    private void GetStoredValues()
    {
        playMusicEnabled = PlayerPrefs.GetInt("EnableMusic");
        playSoundsEnabled = PlayerPrefs.GetInt("EnableSound");
        eduField = (Question.EduField)PlayerPrefs.GetInt("EduField");

        // Keeps the level at 1 or above, so the level-1 branch and the currentLevel - 1 key suffix
        // never see 0.
        if (currentLevel < 1)
        {
            currentLevel = 1;
        }

        // winningState 1 means the previous level was won, so lives and coins carry forward. Level
        // 1 always starts with 3 lives and 0 coins.
        if (PlayerPrefs.GetInt("winningState") == 1)
        {
            if (currentLevel == 1)
            {
                souls = 3;
                coinCount = 0;
            }

            else
            {
                souls = PlayerPrefs.GetInt("Souls in " + eduField + " For Level" + (currentLevel - 1));
                coinCount = PlayerPrefs.GetInt("Coins in " + eduField + " For Level" + (currentLevel - 1));
            }
            

        }

        else
        {
            // After a failure or on a fresh start, the level begins with 3 lives and 0 coins.
            souls = 3;
            coinCount = 0;
        }

    }

    /// <summary>
    /// Plays a clip on this object's AudioSource without touching loop, so it keeps whatever loop
    /// value the two-argument overload last set.
    /// </summary>
    private void playSound(int clip)
    {
        if(playSoundsEnabled == 1)
        {
            gameObject.GetComponent<AudioSource>().clip = audioClip[clip];
            gameObject.GetComponent<AudioSource>().Play();
        }
        
    }




    /// <summary>
    /// Acts only when the object's string form contains "Enemy-Death". Die runs before Destroy, and
    /// Destroy takes effect only after the current frame, so Die still works on a live object.
    /// </summary>
    public void KillEnemy(GameObject enemy)
    {
        print(enemy);
        if (enemy.ToString().Contains("Enemy-Death"))
        {
            enemy.GetComponent<EnemyDeath>().Die();
            Destroy(enemy);
            playSound(2, false);
        }

    }

    void ResetAccScore()
    {
        // Clears the score keys for every level. These keys do not include the subject,
        // unlike the "Score in ..." keys that calculateAccScore reads.
        for (int i = 1; i <= levelCounter; i++)
        {
            PlayerPrefs.SetInt("Level " + i.ToString() + " score", 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // All timers and popups below stop updating once the level has ended.
        if (!finished)
        {
            // On time-out the clock is clamped to 0 so the labels and the score never go negative.
            // The player is then terminated and the level failed. Because finished becomes true,
            // this runs only once.
            if (startTime <= 0)
            {
                startTime = 0;
                player.Terminate();
                FailedLevel();
            }

            else
            {
                // Uses scaled frame time, so while the settings panel sets timeScale to 0 the
                // clock holds still.
                startTime -= Time.deltaTime;
                currentTime = string.Format("{0:0.0}", startTime);
                displaySC();

                // At 10 seconds left the repeating alert starts once, the same threshold at which
                // displaySC turns the time label to the warning color.
                if (startTime <= 10 && !alert)
                {
                    alertMethod = StartCoroutine(playAlert());
                    alert = true;
                }
            }



            // Reward timers tick only while the player's tag is "timerReward". Each reward in
            // timerRewards has its own counter, so several can run at once.
            if (player.transform.tag == "timerReward")
            {
                if (player.timerRewards.Contains("killonTouch"))
                {
                    WeaponTimeCounter -= Time.deltaTime;

                    // On expiry the effect is removed and the counter is reset to full, so the
                    // next pickup starts with the whole duration.
                    if (WeaponTimeCounter <= 0)
                    {
                        player.removeWeaponEffect();
                        WeaponTimeCounter = WeaponTime;

                        AttackPanel.SetActive(false);
                    }
                }


                if (player.timerRewards.Contains("stopEnemies"))
                {
                    enemyStopTimerCounter -= Time.deltaTime;

                    // When the stop reward runs out, initiateEnemies restarts enemies, traps and
                    // cannons together.
                    if (enemyStopTimerCounter <= 0)
                    {
                        player.removeStopTimeReward();
                        enemyStopTimerCounter = enemyStopTimer;
                        initiateEnemies();
                    }
                }

                if (player.timerRewards.Contains("protection"))
                {
                    protectionTimeCounter -= Time.deltaTime;

                    if (protectionTimeCounter <= 0)
                    {
                        player.removeProtection();
                        protectionTimeCounter = protectionTime;
                    }
                }


                if (player.timerRewards.Contains("speed"))
                {
                    speedTimeCounter -= Time.deltaTime;
                    if (speedTimeCounter <= 0)
                    {
                        player.removeIncreasedSpeed();
                        speedTimeCounter = speedTime;
                    }
                }

                if (player.timerRewards.Contains("slowEnemies"))
                {
                    slowTimeCounter -= Time.deltaTime;
                    // When the slow reward runs out, all hazards go back to their default speeds.
                    if (slowTimeCounter <= 0)
                    {

                        player.removeSlowEnemies();
                        slowTimeCounter = slowTime;
                        returnToDefaultSpeed();

                    }
                }
            }

            // The heart panel timer runs only after the coin counter stage has ended.
            if (showHC)
            {
                if (!showCC)
                {
                    showHCCounter -= Time.deltaTime;
                    if (showHCCounter <= 0)
                    {
                        HeartGeneratedP.SetActive(false);
                        showHCCounter = perfectSHTime;
                        showHC = false;
                    }
                }
            }


            if (showCC)
            {

                showCCounter += Time.deltaTime;
                // Ticks at most once per CounterFreq seconds and never past coinsForHeart. The
                // label is found by name, so it must be active.
                if (coinsCounterForHeart < coinsForHeart && (showCCounter - prevCCounter) >= CounterFreq)
                {
                    prevCCounter = showCCounter;
                    coinsCounterForHeart += 1;

                    GameObject.Find("CoinCounterPlbl").GetComponent<TextMeshProUGUI>().text = coinsCounterForHeart.ToString();

                }

                // After perfecCCTime the coin panel gives way to the heart panel. The counters are
                // reset so that the next bonus animates from 0, and control passes to the heart
                // stage.
                if (showCCounter >= perfecCCTime)
                {
                    CoinCounterP.SetActive(false);
                    HeartGeneratedP.SetActive(true);
                    playSound(3);

                    coinsCounterForHeart = 0;
                    showCCounter = 0;
                    prevCCounter = 0;

                    showCC = false;

                    showHC = true;


                }
            }
        }
        

    }

    /// <summary>
    /// Plays the success clip only when qestionManager reports a correct answer, but always gives
    /// the player movement back.
    /// </summary>
    public void QuestionAnswered()
    {
        if (qestionManager.correct)
        {
            playSound(3);
        }
        

        player.enableMovment(true);
    }

    public void QuestionNotAnswered()
    {
        playSound(4);
    }

    /// <summary>
    /// Extends only the first active reward in this order: killonTouch, stopEnemies, protection,
    /// speed, slowEnemies. It adds one full duration. For example, a weapon counter at 2.5 with
    /// WeaponTime 6 becomes 8.5. With speed and slow both active, only speed is extended.
    /// </summary>
    public void addExtraRewardTime()
    {
        if (player.timerRewards.Contains("killonTouch"))
        {
            WeaponTimeCounter += WeaponTime;
        }

        else if (player.timerRewards.Contains("stopEnemies"))
        {
            enemyStopTimerCounter += enemyStopTimer;
        }

        else if (player.timerRewards.Contains("protection"))
        {
            protectionTimeCounter += protectionTime;
        }

        else if (player.timerRewards.Contains("speed"))
        {
            speedTimeCounter += speedTime;
        }

        else if (player.timerRewards.Contains("slowEnemies"))
        {
            slowTimeCounter += slowTime;
        }
    }

    /// <summary>
    /// Refreshes the labels for time, questions, lives and coins, plus the reward countdowns. It
    /// runs every frame while the clock counts down, and from Die on the last life. Each label is
    /// found by name, so the objects must be active.
    /// </summary>
    private void displaySC()
    {

        GameObject.Find("lblTimeV").GetComponentInChildren<TextMeshProUGUI>().text = string.Format("{0:0.0}", startTime);

        GameObject.Find("lblQuestionV").GetComponentInChildren<TextMeshProUGUI>().text = qestionManager.questionsAvailable.ToString();
       

        GameObject.Find("lblLivesV").GetComponentInChildren<TextMeshProUGUI>().text = souls.ToString();

        GameObject.Find("lblCoinsV").GetComponentInChildren<TextMeshProUGUI>().text = coinCount.ToString();


        // The questions label turns to the warning color at 2 or fewer questions. Nothing here
        // sets it back.
        if (qestionManager.questionsAvailable <= 2)
        {
            GameObject.Find("lblQuestionV").GetComponentInChildren<TextMeshProUGUI>().color = timerWarningColor;
        }

        if (startTime <= 10)
        {
            GameObject.Find("lblTimeV").GetComponentInChildren<TextMeshProUGUI>().color = timerWarningColor;
        }
        else
        {
            GameObject.Find("lblTimeV").GetComponentInChildren<TextMeshProUGUI>().color = defaultTimerColor;
        }

        // The lives label shows the warning color at 1 life or fewer, and the default color
        // otherwise.
        if (souls <= 1)
        {
            GameObject.Find("lblLivesV").GetComponentInChildren<TextMeshProUGUI>().color = timerWarningColor;
        }
        else
        {
            GameObject.Find("lblLivesV").GetComponentInChildren<TextMeshProUGUI>().color = defaultTimerColor;
        }

        // Each reward label is shown only while that reward is active, with its countdown to one
        // decimal place.
        if (player.transform.tag == "timerReward")
        {
            if (player.timerRewards.Contains("killonTouch"))
            {
                WeaponLabel.SetActive(true);

                GameObject.Find("lblWeaponV").GetComponentInChildren<TextMeshProUGUI>().text = string.Format("{0:0.0}", WeaponTimeCounter);
            }

            else
            {
                WeaponLabel.SetActive(false);
            }


            if (player.timerRewards.Contains("stopEnemies"))
            {
                StopEnemyLabel.SetActive(true);
                GameObject.Find("lblStopV").GetComponentInChildren<TextMeshProUGUI>().text = string.Format("{0:0.0}", enemyStopTimerCounter);
            }

            else
            {
                StopEnemyLabel.SetActive(false);
            }

            if (player.timerRewards.Contains("protection"))
            {
                protectionLabel.SetActive(true);
                GameObject.Find("lblProtectionV").GetComponentInChildren<TextMeshProUGUI>().text = string.Format("{0:0.0}", protectionTimeCounter);
            }

            else
            {
                protectionLabel.SetActive(false);
            }

            if (player.timerRewards.Contains("speed"))
            {
                speedLabel.SetActive(true);
                GameObject.Find("lblSpeedV").GetComponentInChildren<TextMeshProUGUI>().text = string.Format("{0:0.0}", speedTimeCounter);
            }

            else
            {
                speedLabel.SetActive(false);
            }

            if (player.timerRewards.Contains("slowEnemies"))
            {
                slowLabel.SetActive(true);
                GameObject.Find("lblSlowV").GetComponentInChildren<TextMeshProUGUI>().text = string.Format("{0:0.0}", slowTimeCounter);
            }

            else
            {
                slowLabel.SetActive(false);
            }
        }

        else
        {
            // Without the "timerReward" tag, every reward label is hidden.
            WeaponLabel.SetActive(false);
            StopEnemyLabel.SetActive(false);
            protectionLabel.SetActive(false);
            speedLabel.SetActive(false);
            slowLabel.SetActive(false);
        }


    }

    /// <summary>
    /// Loops without end, playing clip 0 every 2 seconds of scaled time until it is stopped when
    /// the level ends. A pause in settings holds the wait.
    /// </summary>
    IEnumerator playAlert()
    {
        for (;;)
        {
            playSound(0, false);
            yield return new WaitForSeconds(2);
        }
    }




    /// <summary>
    /// Takes one life. At exactly 0 the level fails. Otherwise an attack death respawns through the
    /// player's delayed coroutine, and a fall respawns at once. If souls is already below 0,
    /// neither branch runs.
    /// </summary>
    public void Die(Player1.deathType death)
    {
        souls--;

        if (souls == 0)
        {
            // Refreshes the labels one last time so they show 0 lives, because Update stops
            // refreshing once FailedLevel sets finished.
            displaySC();


            FailedLevel();
            player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY;
        }

        else if (souls > 0)
        {
            if(death == Player1.deathType.attacked)
            {
                StartCoroutine(player.createNewLifeWithDelay());
            }
            
            else if(death == Player1.deathType.fall)
            {
                player.createNewLife();
            }

        }
    }

    public void addSoul()
    {
        souls += 1;
    }






    /// <summary>
    /// Calls returnToDefaultSpeed on each enemy child that has EnemyDeath, then raises the delays
    /// of traps and cannons through slowPikes and slowCanon.
    /// </summary>
    public void slowEnemies()
    {


        if (enemiesParent.activeInHierarchy == true)
        {
            for (int i = 0; i < enemiesParent.transform.childCount; i++)
            {
                GameObject gameObj = enemiesParent.transform.GetChild(i).gameObject;

                print("slowing enemies");

                if (gameObj.GetComponent<EnemyDeath>())
                    gameObj.GetComponent<EnemyDeath>().returnToDefaultSpeed();
            }
        }
        slowPikes();
        slowCanon();


    }

    /// <summary>
    /// Restores each enemy, cannon and trap to its own default speed.
    /// </summary>
    public void returnToDefaultSpeed()
    {
        if (enemiesParent.activeInHierarchy == true)
        {
            for (int i = 0; i < enemiesParent.transform.childCount; i++)
            {
                GameObject gameObj = enemiesParent.transform.GetChild(i).gameObject;
                gameObj.GetComponent<EnemyDeath>().returnToDefaultSpeed();
            }
        }
        returnDefaultCanonSpeed();
        returnDefaultSPikes();
    }


    /// <summary>
    /// A correct answer restarts the hazards unless the stop reward is active, so the freeze is not
    /// cut short.
    /// </summary>
    public void QMCorrect()
    {
        if (!player.timerRewards.Contains("stopEnemies"))
        {
            initiateEnemies();
        }

    }


    /// <summary>
    /// A wrong answer restarts and speeds up the hazards, unless a stop or slow reward is active.
    /// </summary>
    public void QMFalse()
    {

        if (!player.timerRewards.Contains("stopEnemies") && !player.timerRewards.Contains("slowEnemies"))
        {
            initiateEnemies();
            increaseEnemiesSpeed();
        }
    }

    /// <summary>
    /// Each hazard group is processed only while its parent is active in the hierarchy. Enemies are
    /// enabled first, then traps, then cannons.
    /// </summary>
    public void initiateEnemies()
    {

        if (enemiesParent.activeInHierarchy == true)
        {
            for (int i = 0; i < enemiesParent.transform.childCount; i++)
            {
                GameObject gameObj = enemiesParent.transform.GetChild(i).gameObject;



                gameObj.GetComponent<EnemyDeath>().enableMovment(true);
            }
        }
        initiateSpikes();
        startCanon();
    }

    public void stopSpikes()
    {
        if (spikesParent.activeInHierarchy == true)
        {
            for (int i = 0; i < spikesParent.transform.childCount; i++)
            {
                GameObject gameObj = spikesParent.transform.GetChild(i).gameObject;
                // GetComponentInChildren searches the child and its descendants, so the Trap can
                // sit anywhere under each child.
                gameObj.GetComponentInChildren<Trap>().stopSpikes();
            }
        }
    }

    private void initiateSpikes()
    {

        if (spikesParent.activeInHierarchy == true)
        {
            for (int i = 0; i < spikesParent.transform.childCount; i++)
            {
                GameObject gameObj = spikesParent.transform.GetChild(i).gameObject;
                gameObj.GetComponentInChildren<Trap>().startSpikes();
            }
        }
    }

    /// <summary>
    /// Adds spikesSlowTimeR to each trap's delayTime. Repeated calls stack: two calls with the
    /// default 4 add 8.
    /// </summary>
    public void slowPikes()
    {
        if (spikesParent.activeInHierarchy == true)
        {
            for (int i = 0; i < spikesParent.transform.childCount; i++)
            {
                GameObject gameObj = spikesParent.transform.GetChild(i).gameObject;
                gameObj.GetComponentInChildren<Trap>().delayTime += spikesSlowTimeR;
            }
        }
    }

    public void returnDefaultSPikes()
    {
        if (spikesParent.activeInHierarchy == true)
        {
            for (int i = 0; i < spikesParent.transform.childCount; i++)
            {
                GameObject gameObj = spikesParent.transform.GetChild(i).gameObject;
                gameObj.GetComponentInChildren<Trap>().returnToDefaultSpeed();
            }
        }
    }

    /// <summary>
    /// Adds canonSlowTimeR to each cannon's delayTime. Calls stack the same way as for traps.
    /// </summary>
    public void slowCanon()
    {
        if (canonParent.activeInHierarchy == true)
        {
            for (int i = 0; i < canonParent.transform.childCount; i++)
            {
                GameObject gameObj = canonParent.transform.GetChild(i).gameObject;
                gameObj.GetComponentInChildren<Canon>().delayTime += canonSlowTimeR;
            }
        }
    }

    public void returnDefaultCanonSpeed()
    {
        if (canonParent.activeInHierarchy == true)
        {
            for (int i = 0; i < canonParent.transform.childCount; i++)
            {
                GameObject gameObj = canonParent.transform.GetChild(i).gameObject;
                gameObj.GetComponentInChildren<Canon>().returnToDefaultSpeed();
            }
        }
    }

    public void stopCanon()
    {
        if (canonParent.activeInHierarchy == true)
        {
            for (int i = 0; i < canonParent.transform.childCount; i++)
            {
                GameObject gameObj = canonParent.transform.GetChild(i).gameObject;
                gameObj.GetComponentInChildren<Canon>().stopCanon();
            }
        }
    }

    public void startCanon()
    {
        if (canonParent.activeInHierarchy == true)
        {
            for (int i = 0; i < canonParent.transform.childCount; i++)
            {
                GameObject gameObj = canonParent.transform.GetChild(i).gameObject;
                gameObj.GetComponentInChildren<Canon>().startCanon();
            }
        }
    }

    /// <summary>
    /// Lowers each cannon's delay by canonSpeedFactor only if the result stays at 3 or more. For
    /// example, with a factor of 1 a delay of 4.5 goes to 3.5 and then stays there, because 2.5
    /// would fall below the floor.
    /// </summary>
    public void increaseCanonSpeed()
    {
        if (canonParent.activeInHierarchy == true)
        {
            for (int i = 0; i < canonParent.transform.childCount; i++)
            {
                GameObject gameObj = canonParent.transform.GetChild(i).gameObject;
                if (gameObj.GetComponentInChildren<Canon>().delayTime - canonSpeedFactor >= 3)
                {
                    gameObj.GetComponentInChildren<Canon>().delayTime -= canonSpeedFactor;
                }
            }
        }
    }

    /// <summary>
    /// Same rule for traps. With the default factor of 0.5, a delay of 4 steps to 3.5 and then to
    /// 3.0, and after that it no longer changes.
    /// </summary>
    public void increaseSpikesSpeed()
    {
        if (spikesParent.activeInHierarchy == true)
        {
            for (int i = 0; i < spikesParent.transform.childCount; i++)
            {
                GameObject gameObj = spikesParent.transform.GetChild(i).gameObject;
                if (gameObj.GetComponentInChildren<Trap>().delayTime - spikesSpeedFactor >= 3)
                {
                    gameObj.GetComponentInChildren<Trap>().delayTime -= spikesSpeedFactor;
                }
            }
        }
    }

    /// <summary>
    /// Raises each enemy's speed by enemySpeedFactor, then speeds up the traps and cannons.
    /// </summary>
    public void increaseEnemiesSpeed()
    {
        if (enemiesParent.activeInHierarchy == true)
        {
            for (int i = 0; i < enemiesParent.transform.childCount; i++)
            {
                GameObject gameObj = enemiesParent.transform.GetChild(i).gameObject;

                if (gameObj.GetComponent<EnemyDeath>())
                {
                    gameObj.GetComponent<EnemyDeath>().increaseSpeedBy(enemySpeedFactor);
                }
            }
        }
        increaseSpikesSpeed();
        increaseCanonSpeed();
    }

    /// <summary>
    /// Disables enemy movement, then stops the traps and cannons.
    /// </summary>
    public void stopEnemies()
    {
        if (enemiesParent.activeInHierarchy == true)
        {
            for (int i = 0; i < enemiesParent.transform.childCount; i++)
            {
                GameObject gameObj = enemiesParent.transform.GetChild(i).gameObject;
                gameObj.GetComponent<EnemyDeath>().enableMovment(false);
            }
        }
        stopSpikes();
        stopCanon();
    }



    /// <summary>
    /// Sets timeScale to 1 whatever its value was before the panel opened.
    /// </summary>
    public void closeSettings()
    {
        Time.timeScale = 1;
        settingsPanel.SetActive(false);
    }

    /// <summary>
    /// The panel is activated before displaySettings because GameObject.Find only finds active
    /// objects, and the toggles live inside it.
    /// </summary>
    public void goToSettings()
    {
        Time.timeScale = 0;
        settingsPanel.SetActive(true);


        displaySettings();
    }

    /// <summary>
    /// Sets the toggles from the stored flags. Assigning isOn raises the toggle's value-changed
    /// event when the value actually changes.
    /// </summary>
    private void displaySettings()
    {
        if (playMusicEnabled == 1)
        {
            GameObject.Find("MusicOpt").GetComponent<Toggle>().isOn = true;
        }

        else
        {
            GameObject.Find("MusicOpt").GetComponent<Toggle>().isOn = false;
        }

        if (playSoundsEnabled == 1)
        {
            GameObject.Find("SoundOpt").GetComponent<Toggle>().isOn = true;
        }

        else
        {
            GameObject.Find("SoundOpt").GetComponent<Toggle>().isOn = false;
        }
    }


    /// <summary>
    /// Stores the choice, copies it to the player and to the local flag, and starts or stops the
    /// camera music to match.
    /// </summary>
    public void onTogMusicChanged()
    {
        bool isOn = GameObject.Find("MusicOpt").GetComponent<Toggle>().isOn;

        if (isOn)
        {
            PlayerPrefs.SetInt("EnableMusic", 1);
            player.playMusicEnabled = 1;
            playMusicEnabled = 1;
            playBackground();
        }

        else
        {
            PlayerPrefs.SetInt("EnableMusic", 0);
            player.playMusicEnabled = 0;
            playMusicEnabled = 0;
            stopBackgroundMusic();
        }
    }

    /// <summary>
    /// Changes only future sounds. A clip that is already playing is not stopped.
    /// </summary>
    public void onTogSoundChanged()
    {
        bool isOn = GameObject.Find("SoundOpt").GetComponent<Toggle>().isOn;

        if (isOn)
        {
            PlayerPrefs.SetInt("EnableSound", 1);
            player.playSoundEnabled = 1;
            playSoundsEnabled = 1;
        }

        else
        {
            PlayerPrefs.SetInt("EnableSound", 0);
            player.playSoundEnabled = 0;
            playSoundsEnabled = 0;
        }
    }



    /// <summary>
    /// Starts clip 1 looping on the camera's AudioSource. The isPlaying check keeps a running track
    /// from restarting.
    /// </summary>
    private void playBackground()
    {
        if (playMusicEnabled == 1 && !cameraObj.GetComponent<AudioSource>().isPlaying)
        {
            cameraObj.GetComponent<AudioSource>().clip = audioClip[1];
            cameraObj.GetComponent<AudioSource>().Play();
            cameraObj.GetComponent<AudioSource>().loop = true;
        }
    }

    private void stopBackgroundMusic()
    {
        cameraObj.GetComponent<AudioSource>().Stop();
    }

    private void stopSound(int clip)
    {

        gameObject.GetComponent<AudioSource>().clip = audioClip[clip];
        gameObject.GetComponent<AudioSource>().Stop();
    }

    /// <summary>
    /// Same as the one-argument overload, but it also sets loop, and that setting stays on the
    /// AudioSource for later plays.
    /// </summary>
    private void playSound(int clip, bool loop)
    {
        if (playSoundsEnabled == 1)
        {
            gameObject.GetComponent<AudioSource>().clip = audioClip[clip];
            gameObject.GetComponent<AudioSource>().loop= loop;
            gameObject.GetComponent<AudioSource>().Play();
        }
    }


    /// <summary>
    /// With the default levelCounter of 5, levels 1 to 4 end through finishLevel and level 5 ends
    /// through finishGame.
    /// </summary>
    public void CompleteLevel()
    {
        if (currentLevel < levelCounter)
        {
            finishLevel();
        }

        else
        {
            finishGame();
        }
    }

    /// <summary>
    /// Matches finishLevel except that the finish clip loops.
    /// </summary>
    void finishGame()
    {
        // Setting finished first stops Update from running the timers and labels during the
        // wrap-up.
        finished = true;
        displayRS();
        stopBackgroundMusic();


        if (alertMethod != null)
        {
            StopCoroutine(alertMethod);
        }


        // Writes winningState 1, so the next level's GetStoredValues carries this level's lives
        // and coins forward.
        SaveGame();

        player.enableMovment(false);
        // Found by name, so Status must still be active at this point.
        GameObject.Find("Status").SetActive(false);
        player.joystick.DisableJoystick();
        RibbonVFX.SetActive(true);
        FinishLevelControls.SetActive(true);

        playSound(6,true);

    }

    /// <summary>
    /// Ends a level that is not the last one: shows the results, stops the music and the alert,
    /// saves progress and locks the player's controls.
    /// </summary>
    void finishLevel()
    {
        finished = true;
        displayRS();
        stopBackgroundMusic();


        if (alertMethod != null)
        {
            StopCoroutine(alertMethod);
        }


        SaveGame();



        player.enableMovment(false);
        player.joystick.DisableJoystick();
        RibbonVFX.SetActive(true);
        FinishLevelControls.SetActive(true);
        GameObject.Find("Status").SetActive(false);
        playSound(6);

    }

    /// <summary>
    /// On levels 1 to 4 it shows the breakdown and the total. On later levels it shows only the
    /// total. The label named CollectedCoinsV receives correctAnswers, and SoulsAvailableV receives
    /// questionsAvailable.
    /// </summary>
    void displayRS()
    {
        ResultC.SetActive(true);



        if (currentLevel <= 4)
        {
            GameObject.Find("RemainingTV").GetComponentInChildren<TextMeshProUGUI>().text = string.Format("{0:0.0}", startTime);


            GameObject.Find("CollectedCoinsV").GetComponentInChildren<TextMeshProUGUI>().text = qestionManager.correctAnswers.ToString();

            GameObject.Find("SoulsAvailableV").GetComponentInChildren<TextMeshProUGUI>().text = qestionManager.questionsAvailable.ToString();


            GameObject.Find("TotalCountV").GetComponentInChildren<TextMeshProUGUI>().text = calculateAccScore().ToString();
        }

        else
        {
            GameObject.Find("TotalCountV").GetComponentInChildren<TextMeshProUGUI>().text = calculateAccScore().ToString();
        }

    }

    /// <summary>
    /// On failure, saveGameDefaults resets the carried lives and coins for every level of this
    /// subject and clears winningState, so the next attempt starts fresh.
    /// </summary>
    void FailedLevel()
    {
        finished = true;
        failedLevelC.SetActive(true);
        stopBackgroundMusic();
        if (alertMethod != null)
        {
            StopCoroutine(alertMethod);
        }
        playSound(5);
        saveGameDefaults();

    }

    /// <summary>
    /// Shows the notice panel if it is hidden. Clip 5 plays on every call, even when the panel is
    /// already up.
    /// </summary>
    public void showQuestionNotification()
    {
        if (!questionNotificationP.active)
        {
            questionNotificationP.SetActive(true);
        }

        playSound(5);
    }

    /// <summary>
    /// Adds the stored scores of levels 1 to currentLevel - 1 for this subject to the live score.
    /// At level 3 that is the Level1 score plus the Level2 score plus calculateScore(). Missing
    /// keys count as 0.
    /// </summary>
    int calculateAccScore()
    {
        int AccScore = 0;
        for (int i = 1; i < currentLevel; i++)
        {
            print(currentLevel);
            AccScore += PlayerPrefs.GetInt("Score in " + eduField + " For Level" + i);
        }

        AccScore += calculateScore();

        return AccScore;
    }

    int calculateScore()
    {
        // For example, 12.34 s left, 2 questions remaining and 3 correct answers give 123.4 + 20 +
        // 60 = 203.4, which the cast truncates to 203.
        float val = startTime * 10 + qestionManager.questionsAvailable * 10 + qestionManager.correctAnswers * 20;
        return (int)val;
    }


    /// <summary>
    /// When the count reaches coinsForHeart exactly, coins go back to 0, a life is added and the
    /// coin counter animation starts. With the default of 12, the 12th coin does this.
    /// </summary>
    public void addCoin()
    {
        coinCount++;

        if(coinCount == coinsForHeart)
        {
            coinCount = 0;
            CoinCounterP.SetActive(true);
            showCC = true;
            souls++;
        }
    }



    /// <summary>
    /// Static, so it needs no instance. It wipes every preference, then seeds level 0 and a Level1
    /// score of 0 for each of the five subjects, clears winningState and turns music and sound on.
    /// </summary>
    public static void SaveFirstPlayDefaults()
    {
        PlayerPrefs.DeleteAll();

        PlayerPrefs.SetInt("Level Completed in " + Question.EduField.history, 0);
        PlayerPrefs.SetInt("Level Completed in " + Question.EduField.relegion, 0);
        PlayerPrefs.SetInt("Level Completed in " + Question.EduField.technology, 0);
        PlayerPrefs.SetInt("Level Completed in " + Question.EduField.arabic_language, 0);
        PlayerPrefs.SetInt("Level Completed in " + Question.EduField.english_lang, 0);


        PlayerPrefs.SetInt("Score in " + Question.EduField.history + " For Level1", 0);
        PlayerPrefs.SetInt("Score in " + Question.EduField.relegion + " For Level1", 0);
        PlayerPrefs.SetInt("Score in " + Question.EduField.technology + " For Level1", 0);
        PlayerPrefs.SetInt("Score in " + Question.EduField.arabic_language + " For Level1", 0);
        PlayerPrefs.SetInt("Score in " + Question.EduField.english_lang + " For Level1", 0);

        PlayerPrefs.SetInt("winningState", 0);

        PlayerPrefs.SetInt("FirstTimeLoad", 1);

        PlayerPrefs.SetInt("EnableMusic", 1);

        PlayerPrefs.SetInt("EnableSound", 1);
    }

    /// <summary>
    /// Saves under the current level number. The next level reads these keys with currentLevel - 1,
    /// so the two must stay in step. The stored score covers this level only.
    /// </summary>
    void SaveGame()
    {
        PlayerPrefs.SetInt("Level Completed in " + eduField, currentLevel);
        PlayerPrefs.SetInt("Souls in " + eduField + " For Level" + currentLevel, souls);
        PlayerPrefs.SetInt("Coins in " + eduField + " For Level" + currentLevel, coinCount);
        PlayerPrefs.SetInt("Score in " + eduField + " For Level" + currentLevel, calculateScore());

        PlayerPrefs.SetInt("winningState", 1);
    }



    /// <summary>
    /// Loads the scene named "Levels Map" rather than the next build index.
    /// </summary>
    public void LoadNextLevel()
    {
        print("loading next level");

        GoToLevelByName("Levels Map");
    }

    public void returnToMainMenu()
    {
        GoToLevel((int)levels.Menu);
    }

    /// <summary>
    /// After a loss, or a win on level 1, the defaults are reset so the replay starts with 3 lives
    /// and 0 coins. After a win on a later level, winningState stays 1, so the replay reads the
    /// lives and coins carried in from the previous level.
    /// </summary>
    public void repeatLevel(bool winningState)
    {
        if (winningState)
        {
            if (currentLevel == 1)
            {
                saveGameDefaults();
            }
        }

        else
        {
            saveGameDefaults();
        }


        // Loads by build index, so each level's scene must sit at the index equal to its level
        // number.
        GoToLevel(currentLevel);
    }

    public void saveGameDefaults()
    {
        // Writes 3 lives and 0 coins for every level from 1 to levelCounter in the current
        // subject.
        for (int i = 1; i <= levelCounter; i++)
        {
            PlayerPrefs.SetInt("Souls in " + eduField + " For Level" + i, 3);
            PlayerPrefs.SetInt("Coins in " + eduField + " For Level" + i, 0);
        }

        PlayerPrefs.SetInt("winningState", 0);
    }


    /// <summary>
    /// Wraps SceneManager.LoadScene by build index. Static, so other objects can call it without an
    /// instance.
    /// </summary>
    public static void GoToLevel(int level)
    {
        SceneManager.LoadScene(level);
    }

    public static void GoToLevelByName(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }
}
