// The game's scenes, built in code as the engine would load them from its scene files: every object that
// a script finds by name or holds in a field, the UI wired to its handlers, the questions, and the
// animator clips with their end events. Art and sound are blank placeholders named after what they are.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        Engine.AddScene("Main Menu", MainMenuScene);
        // The order of registration sets the scene indexes: Main Menu is 0, Level n is n, and
        // Levels Map comes last. With levelCounter at 3, Levels Map gets index 4.
        for (int n = 1; n <= GameManager.levelCounter; n++)
        {
            // The loop variable is copied because a for loop has one variable shared by every
            // lambda. Without the copy, every level scene would be built with levelCounter + 1.
            int level = n;
            Engine.AddScene("Level " + level, () => LevelScene(level));
        }
        Engine.AddScene("Levels Map", LevelsMapScene);
    }

    /// <summary>
    /// The parent is set before the position, and the position setter turns the world point (x, 0,
    /// z) into the local one. A null tag keeps "Untagged", and active is applied last.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, string tag = null, bool active = true, float x = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.transform.position = new Vector3(x, 0, z);
        go.tag = tag ?? go.tag;
        go.SetActive(active);
        return go;
    }

    static TextMeshProUGUI Label(string name, GameObject parent, string text = "")
    {
        var label = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// A text of null adds no label, while "" adds an empty one on the button's own object.
    /// </summary>
    static Button Btn(string name, GameObject parent, UnityAction onClick, string text = null)
    {
        var button = Obj(name, parent).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        if (text != null) button.gameObject.AddComponent<TextMeshProUGUI>().text = text;
        return button;
    }

    static Toggle Tog(string name, GameObject parent, UnityAction<bool> changed)
    {
        var toggle = Obj(name, parent).AddComponent<Toggle>();
        toggle.onValueChanged.AddListener(changed);
        return toggle;
    }

    /// <summary>
    /// The trigger flag decides how Engine.Contact reports a touch: if either side is a trigger the
    /// scripts get OnTriggerEnter, otherwise OnCollisionEnter.
    /// </summary>
    static GameObject Box(GameObject go, bool trigger)
    {
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        return go;
    }

    static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip { name = n }).ToArray();

    /// <summary>
    /// A prefab is taken out of the scene's object list, so Find, show and the frame loop never see
    /// it; only its copies made by Instantiate take part. A positive lifeTime adds a Destroy
    /// component with that time.
    /// </summary>
    static GameObject Prefab(string name, float lifeTime, string tag = null)
    {
        var prefab = Obj(name, tag: tag);
        if (lifeTime > 0) prefab.AddComponent<Destroy>().lifeTime = lifeTime;
        Engine.Prefab(prefab);
        return prefab;
    }

    static void MainMenuScene()
    {
        var go = Obj("MainMenu");
        var music = go.AddComponent<AudioSource>();
        (music.clip, music.loop) = (Clips("Menu Music")[0], true);
        var menu = go.AddComponent<MainMenu>();
        var subjects = go.AddComponent<ToggleGroup>();
        // The five subject toggles share one ToggleGroup.
        Tog("HistoryTog", null, menu.onTogHistoryChanged).group = subjects;
        Tog("TechTog", null, menu.onTogTechChanged).group = subjects;
        Tog("RelegionTog", null, menu.onTogRelegionChanged).group = subjects;
        Tog("ArabicTog", null, menu.onTogArabicLangChanged).group = subjects;
        Tog("EnglishTog", null, menu.onTogEnglishLangChanged).group = subjects;
        Btn("Play", null, menu.playNewGame);
        Btn("Repeat", null, menu.repeatLevel);
        Btn("Settings", null, menu.goToSettings);
        Btn("Exit", null, menu.exitGame);
        // The settings panel starts inactive, so its toggles and Close cannot be clicked until a
        // script activates it.
        menu.settingsPanel = Obj("SettingsPanel", active: false);
        // These wrappers drop the toggle's bool, because the handlers take none.
        Tog("MusicOpt", menu.settingsPanel, _ => menu.onTogMusicChanged());
        Tog("SoundOpt", menu.settingsPanel, _ => menu.onTogSoundChanged());
        Btn("Close", menu.settingsPanel, menu.closeSettings);
    }

    static void LevelsMapScene()
    {
        var map = Obj("LevelsMap").AddComponent<LevelsMap>();
        for (int n = 1; n <= GameManager.levelCounter; n++)
        {
            int level = n;
            // Clicking "Level2" calls goToLevel(2), because each lambda captures its own copy of
            // the level number.
            var button = Btn("Level" + level, null, () => map.goToLevel(level)).gameObject;
            // Each level button carries four children: an open and a locked label, and an open and
            // a locked look object.
            Label("Level" + level + "Open", button, "Level " + level + " open");
            Label("Level" + level + "Locked", button, "Level " + level + " locked");
            Obj("Level" + level + "OpenLook", button);
            Obj("Level" + level + "LockedLook", button);
        }
        Btn("Back", null, map.returnToMainMenu);
        // The loading screen starts inactive and holds the slider and the Percentage label.
        map.loadingScreen = Obj("LoadingScreen", active: false);
        map.slider = Obj("Slider", map.loadingScreen).AddComponent<Slider>();
        Label("Percentage", map.loadingScreen);
    }

    /// <summary>
    /// The type follows from the number of answers: two give true_false, any other count gives
    /// multiple_choice. correctIndex counts from 0 in answers, so the World War II question with
    /// index 1 expects "1945".
    /// </summary>
    static Question Q(Question.EduField field, string text, int correctIndex, params string[] answers) => new Question
    {
        educationField = field,
        type = answers.Length == 2 ? Question.QuestionType.true_false : Question.QuestionType.multiple_choice,
        questionText = text,
        answers = answers,
        correctIndex = correctIndex,
    };

    /// <summary>
    /// There are three questions for each of the five fields, two multiple choice and one
    /// true/false, fifteen in all.
    /// </summary>
    static Question[] Questions() => new[]
    {
        Q(Question.EduField.history, "In which year did World War II end?", 1, "1939", "1945", "1918", "1950"),
        Q(Question.EduField.history, "Who was the first president of the United States?", 0, "George Washington", "Abraham Lincoln", "Thomas Jefferson", "John Adams"),
        Q(Question.EduField.history, "The pyramids of Giza were built in ancient Egypt.", 0, "True", "False"),
        Q(Question.EduField.technology, "What does CPU stand for?", 2, "Computer Power Unit", "Core Program Utility", "Central Processing Unit", "Central Print Unit"),
        Q(Question.EduField.technology, "Which of these is an input device?", 0, "Keyboard", "Monitor", "Printer", "Speaker"),
        Q(Question.EduField.technology, "RAM keeps its data when the power is off.", 1, "True", "False"),
        Q(Question.EduField.relegion, "كم عدد أركان الإسلام؟", 3, "ثلاثة", "أربعة", "ستة", "خمسة"),
        Q(Question.EduField.relegion, "في أي شهر يصوم المسلمون؟", 0, "رمضان", "شعبان", "رجب", "شوال"),
        Q(Question.EduField.relegion, "الصلوات المفروضة خمس في اليوم", 0, "صح", "خطأ"),
        Q(Question.EduField.arabic_language, "ما جمع كلمة كتاب؟", 0, "كتب", "كاتب", "مكتبة", "كتابة"),
        Q(Question.EduField.arabic_language, "ما ضد كلمة كبير؟", 1, "طويل", "صغير", "قديم", "جميل"),
        Q(Question.EduField.arabic_language, "كلمة شمس اسم", 0, "صح", "خطأ"),
        Q(Question.EduField.english_lang, "What is the past tense of go?", 0, "went", "goed", "gone", "going"),
        Q(Question.EduField.english_lang, "Which word is a noun?", 3, "run", "quickly", "blue", "apple"),
        Q(Question.EduField.english_lang, "Happy is an adjective.", 0, "True", "False"),
    };

    /// <summary>
    /// Every level is built the same way; only currentLevel differs.
    /// </summary>
    static void LevelScene(int level)
    {
        var gm = Obj("GameManager").AddComponent<GameManager>();
        gm.gameObject.AddComponent<AudioSource>();
        gm.currentLevel = level;
        // The level timer starts at 90.
        gm.startTime = 90;
        gm.audioClip = Clips("Alert", "Level Music", "Enemy Killed", "Reward", "Wrong Answer", "Failed", "Level Complete");
        (gm.timerWarningColor, gm.defaultTimerColor) = (Color.red, Color.white);

        // DeathParticles copies remove themselves 2 seconds after they are made. Impact has
        // lifetime 0, so it gets no Destroy component.
        var deathParticles = Prefab("DeathParticles", 2);
        var impact = Prefab("Impact", 0);
        // Projectile copies are tagged "enemy" and carry a trigger box and a speed of 4.
        var projectilePrefab = Prefab("Projectile", 0, "enemy");
        var projectile = projectilePrefab.AddComponent<Projectile>();
        (projectile.impactEffect, projectile.speed) = (impact, 4);
        Box(projectilePrefab, true);

        var playerObj = Obj("Player");
        // The player starts turned 90 degrees about the vertical axis.
        playerObj.transform.rotation = Quaternion.Euler(0, 90, 0);
        var player = playerObj.AddComponent<Player1>();
        var animator = playerObj.AddComponent<Animator>();
        // whileTrue maps a bool parameter to the clip that plays while it holds. onTrigger maps a
        // trigger to its clip, that clip's length and the event sent at its end: for example, Take
        // Damage lasts 0.5 s and ends with TakeDamageEnded.
        animator.whileTrue["IsRunning"] = "Run";
        animator.onTrigger["Attack 01"] = ("Attack01", 1f, "");
        animator.onTrigger["Take Damage"] = ("Take Damage", 0.5f, "TakeDamageEnded");
        animator.onTrigger["Die"] = ("Die", 1f, "DieEnd");
        animator.onTrigger["Defend"] = ("Defend", 1f, "");
        playerObj.AddComponent<Rigidbody>();
        playerObj.AddComponent<AudioSource>();
        Box(playerObj, false);
        Obj("Body", playerObj).AddComponent<SkinnedMeshRenderer>();
        // The sword, shield and sensor are children of the player that start inactive. The sword
        // and sensor have trigger boxes, so contacts with them raise OnTriggerEnter.
        player.sowred = Box(Obj("Sword", playerObj, active: false), true);
        player.sowred.AddComponent<sword>().gameManager = gm;
        player.shield = Obj("Shield", playerObj, active: false);
        player.Sensor = Box(Obj("Sensor", playerObj, active: false), true);
        player.Sensor.AddComponent<SensorLayer>();
        player.moveSpeed = 5;
        player.manager = gm;
        player.audioClip = Clips("Coin", "Player Death", "Goal", "Pick Up", "Enemy Death", "Spare", "Reward End");
        // timerRewards starts as an empty list.
        player.timerRewards = new List<string>();
        player.deathParticles = deathParticles;
        player.killOnTouch = Prefab("WeaponEffect", 0);
        player.protectVE = Prefab("ProtectionEffect", 0);
        player.joystick = Obj("Joystick").AddComponent<UltimateJoystick>();
        gm.player = player;

        gm.cameraObj = Obj("Camera");
        // The camera starts at (-6, 10, 0).
        gm.cameraObj.transform.position = new Vector3(-6, 10, 0);
        gm.cameraObj.AddComponent<AudioSource>();
        gm.cameraObj.AddComponent<CameraController>().player = playerObj;

        var qm = Obj("QuestionManager").AddComponent<QuestionManager>();
        (qm.manager, qm.questions, qm.questionsAvailable) = (gm, Questions(), 3);
        player.Qmanager = gm.qestionManager = qm;
        qm.MQC = Obj("MultipleChoice");
        qm.TrueFalseC = Obj("TrueFalse");
        // Each panel gets a QuestionText label and 4 or 2 answer buttons named Op1 upward. Both
        // panels have an Op1 and an Op2, and Find returns the first active one in creation order,
        // which is MultipleChoice's while that panel is active.
        foreach (var (panel, options) in new[] { (qm.MQC, 4), (qm.TrueFalseC, 2) })
        {
            Label("QuestionText", panel);
            for (int i = 0; i < options; i++)
            {
                int index = i;
                // Op1 checks index 0, Op2 index 1 and so on, since each lambda captures its own
                // index.
                Btn("Op" + (i + 1), panel, () => qm.checkCorrect(index), "");
            }
        }
        qm.ResultCP = Obj("CorrectPanel");
        Label("CorrectText", qm.ResultCP, "Correct!");
        qm.ResultCW = Obj("WrongPanel");
        Label("WrongText", qm.ResultCW, "Wrong! The right answer:");
        Label("CorrectAnswerV", qm.ResultCW);
        Btn("Close", qm.ResultCW, qm.closeWScreen);
        Btn("TryAnother", qm.ResultCW, qm.TryAnotherQuestionGUI);

        var instructions = Obj("Instructions");
        Label("InstructionsText", instructions, "Open each door with a right answer, dodge the enemies and reach the goal in time.");
        Btn("Start", instructions, gm.startPlay);
        var status = Obj("Status");
        foreach (var name in new[] { "lblTimeV", "lblQuestionV", "lblLivesV", "lblCoinsV" }) Label(name, status);
        // Each power-up label is a holder under Status with a value label as its child. The holder
        // is what GameManager receives.
        GameObject PowerUpLabel(string name, string valueName)
        {
            var label = Obj(name, status);
            Label(valueName, label);
            return label;
        }
        gm.WeaponLabel = PowerUpLabel("WeaponLabel", "lblWeaponV");
        gm.StopEnemyLabel = PowerUpLabel("StopEnemyLabel", "lblStopV");
        gm.protectionLabel = PowerUpLabel("ProtectionLabel", "lblProtectionV");
        gm.speedLabel = PowerUpLabel("SpeedLabel", "lblSpeedV");
        gm.slowLabel = PowerUpLabel("SlowLabel", "lblSlowV");
        // The attack panel starts hidden inside Status.
        gm.AttackPanel = Obj("AttackPanel", status, active: false);
        Btn("Settings", status, gm.goToSettings);
        gm.settingsPanel = Obj("SettingsPanel", active: false);
        Tog("MusicOpt", gm.settingsPanel, _ => gm.onTogMusicChanged());
        Tog("SoundOpt", gm.settingsPanel, _ => gm.onTogSoundChanged());
        Btn("CloseSettings", gm.settingsPanel, gm.closeSettings);
        gm.questionNotificationP = Obj("QuestionNotification", active: false);
        Label("NotificationText", gm.questionNotificationP, "No questions left");
        // The coin counter and heart panels start inactive.
        gm.CoinCounterP = Obj("CoinCounter", active: false);
        Label("CoinCounterPlbl", gm.CoinCounterP, "0");
        gm.HeartGeneratedP = Obj("HeartPanel", active: false);
        Label("HeartText", gm.HeartGeneratedP, "+1 life");
        gm.ResultC = Obj("Results");
        foreach (var name in new[] { "RemainingTV", "CollectedCoinsV", "SoulsAvailableV", "TotalCountV" }) Label(name, gm.ResultC);
        gm.RibbonVFX = Obj("Ribbon");
        gm.FinishLevelControls = Obj("FinishControls", active: false);
        // FinishControls starts inactive and FailedPanel active. Both have a Repeat and a Menu
        // button, so clicking by name reaches whichever is active first in creation order. Repeat
        // passes true here and false on the failed panel.
        Btn("Next", gm.FinishLevelControls, gm.LoadNextLevel);
        Btn("Repeat", gm.FinishLevelControls, () => gm.repeatLevel(true));
        Btn("Menu", gm.FinishLevelControls, gm.returnToMainMenu);
        gm.failedLevelC = Obj("FailedPanel");
        Label("FailedText", gm.failedLevelC, "Level failed");
        Btn("Repeat", gm.failedLevelC, () => gm.repeatLevel(false));
        Btn("Menu", gm.failedLevelC, gm.returnToMainMenu);

        gm.coinParent = Obj("Coins");
        // There are 13 coins tagged "coin" at x = 1 to 13, z = 2, each with a trigger box.
        for (int i = 1; i <= 13; i++) Box(Obj("Coin" + i, gm.coinParent, "coin", x: i, z: 2), true);
        // There are three doors tagged "closed door" at x = 5, 10 and 15. Their solid boxes make a
        // touch with the player a collision.
        for (int i = 1; i <= 3; i++) Box(Obj("Door" + i, tag: "closed door", x: 5 * i), false).AddComponent<Animation>();

        gm.enemiesParent = Obj("Enemies");
        var patrolPoints = Obj("PatrolPoints");
        for (int i = 1; i <= 2; i++)
        {
            // Enemy-Death1 and Enemy-Death2 sit on layer 9 with trigger boxes.
            var enemyObj = Box(Obj("Enemy-Death" + i, gm.enemiesParent, "enemy"), true);
            enemyObj.layer = 9;
            var enemyAnimator = enemyObj.AddComponent<Animator>();
            enemyAnimator.whileTrue["IsRunning"] = "Run";
            enemyAnimator.whileTrue["IsWalking"] = "Walk";
            foreach (var attack in new[] { "Double Attack", "Slash Attack 01", "Slash Attack 02", "Jump Attack" })
            {
                // All four attack triggers end with the AttackEnd event.
                enemyAnimator.onTrigger[attack] = (attack, 1f, "AttackEnd");
            }
            var enemy = enemyObj.AddComponent<EnemyDeath>();
            (enemy.defaultSpeed, enemy.attackType, enemy.deathParticles) = (2, (EnemyDeath.AttackType)i, deathParticles);
            // Enemy i patrols between x = 5i + 2, z = 3 (PatroliA) and z = -3 (PatroliB): for
            // example, Enemy-Death1 uses points at x = 7.
            enemy.patrolPoints = new[] { 3f, -3f }.Select(z => Obj("Patrol" + i + (z > 0 ? "A" : "B"), patrolPoints, x: 5 * i + 2, z: z).transform).ToArray();
        }

        gm.spikesParent = Obj("Spikes");
        // The spike at x = 8 is tagged "enemy" and has a delayTime of 4.
        var spike = Box(Obj("Spike1", gm.spikesParent, "enemy", x: 8), true);
        spike.AddComponent<Animation>();
        spike.AddComponent<Trap>().delayTime = 4;

        gm.canonParent = Obj("Cannons");
        // The cannon at (12, 6) aims at a solid target at (12, -6), uses the Projectile prefab and
        // has a delayTime of 5.
        var canon = Obj("Canon1", gm.canonParent, x: 12, z: 6).AddComponent<Canon>();
        (canon.delayTime, canon.projectile) = (5, projectilePrefab);
        canon.target = Box(Obj("CanonTarget1", x: 12, z: -6), false);

        // Each entry gives an object name, its tag and how many to make, twelve pick-ups in all.
        // The first of each kind shares the point (4, 0, -2) and the second (5, 0, -2).
        var pickUps = new[] { ("Weapon", "weapon", 2), ("ExtraTime", "extraTime", 1), ("Protection", "protection", 2), ("Speed", "extraSpeed", 2),
            ("StopEnemies", "stopEnemies", 2), ("SlowEnemies", "slowEnemies", 2), ("Soul", "soul", 1) };
        foreach (var (name, tag, count) in pickUps)
        {
            for (int i = 1; i <= count; i++)
            {
                var pickUp = Box(Obj(name + i, tag: tag, x: 3 + i, z: -2), true);
                pickUp.AddComponent<Animation>();
                pickUp.AddComponent<Gifts>();
            }
        }
        // The goal is a trigger tagged "goal" at x = 20.
        Box(Obj("Goal", tag: "goal", x: 20), true);

        var touches = Obj("TouchInfo").AddComponent<InfoTouches>();
        touches.leftText = Obj("LeftTouchText", touches.gameObject).AddComponent<Text>();
        touches.rightText = Obj("RightTouchText", touches.gameObject).AddComponent<Text>();
        // LeftTouch and RightTouch are the touch areas that drag and release reach by name.
        touches.leftController = Obj("LeftTouch").AddComponent<SimpleTouchController>();
        touches.rightController = Obj("RightTouch").AddComponent<SimpleTouchController>();
    }
}
