/*
 * Drives the game through the Play helpers one user action at a time. Start or Returning presets
 * saved preferences, given as a key followed by its value as the later Pref reads of the same keys
 * show, and opens the main menu. Do feeds scripted clicks, drags, touches, falls and waits. The
 * asserts then read scene objects, texts, sounds, animation clips and saved preferences. Positions
 * are traced from the waits in steps of 1/30 s.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test for each job, played as a user plays it.</summary>
public class JobTests : Play
{
    [Fact]
    public void FirstStartSavesDefaultsAndPlaysMenuMusic()
    {
        // No FirstTimeLoad key is preset, so this counts as the first start, and the preset score
        // and music setting must both be overwritten by the defaults asserted below.
        Start("Score in history For Level1 50", "EnableMusic 0");
        Assert.Equal(1, Pref("FirstTimeLoad"));
        Assert.Equal(0, Pref("Score in history For Level1"));
        Assert.Equal(1, Pref("EnableMusic"));
        Assert.Equal(1, Pref("EnableSound"));
        Assert.Equal("Menu Music", Sound("MainMenu"));
    }

    [Fact]
    public void SavedSubjectShowsOnAndASwitchedOnToggleBecomesTheSubject()
    {
        Returning(3);
        Assert.True(Get<Toggle>("ArabicTog").isOn);
        Assert.False(Get<Toggle>("HistoryTog").isOn);
        // Switching TechTog on must switch ArabicTog off, and a second click on it must leave it
        // on rather than off.
        Do("click TechTog");
        Assert.False(Get<Toggle>("ArabicTog").isOn);
        Do("click TechTog");
        Assert.True(Get<Toggle>("TechTog").isOn);
        // The subject is only checked after Play saves it, and technology is expected as 1.
        Do("click Play");
        Assert.Equal(1, Pref("EduField"));
    }

    [Fact]
    public void PlaySavesTheSubjectAndOpensTheLevelsMap()
    {
        // A score on English Level1 alone must open Level2 once English is chosen, and English is
        // saved as 4.
        Returning(0, "Score in english_lang For Level1 40");
        Do("click EnglishTog", "click Play");
        Assert.Equal("Levels Map", Scene);
        Assert.Equal(4, Pref("EduField"));
        Assert.True(Get<Button>("Level2").interactable);
    }

    [Fact]
    public void RepeatOpensTheLastCompletedLevelOfTheSubject()
    {
        // The completed-level count saved for technology, 2, decides which scene Repeat loads.
        Returning(0, "Level Completed in technology 2");
        Do("click TechTog", "click Repeat");
        Assert.Equal("Level 2", Scene);
        Assert.Equal(1, Pref("EduField"));
    }

    [Fact]
    public void MenuSettingsShowSaveAndStartOrStopTheMusic()
    {
        // FirstTimeLoad 1 marks a returning player, so the saved music-off setting is kept and the
        // menu starts silent.
        Start("FirstTimeLoad 1", "EnableMusic 0", "EnableSound 1");
        Assert.Null(Sound("MainMenu"));
        Do("click Settings");
        Assert.False(Get<Toggle>("MusicOpt").isOn);
        Assert.True(Get<Toggle>("SoundOpt").isOn);
        // Each toggle click saves its new state at once and the music starts without closing the
        // panel; the second MusicOpt click stops it again.
        Do("click MusicOpt", "click SoundOpt");
        Assert.Equal(1, Pref("EnableMusic"));
        Assert.Equal(0, Pref("EnableSound"));
        Assert.Equal("Menu Music", Sound("MainMenu"));
        Do("click MusicOpt", "click Close");
        Assert.Null(Sound("MainMenu"));
        Assert.False(Active("SettingsPanel"));
    }

    [Fact]
    public void ExitEndsTheGame()
    {
        Start();
        Do("click Exit");
        Assert.True(Game.over);
    }

    [Fact]
    public void MapOpensEachScoredLevelAndTheNext()
    {
        // Returning(0) leaves history as the subject. Its two scored levels open, and Level3 opens
        // as the one after their count of two, not because of the technology score.
        Returning(0, "Score in history For Level1 100", "Score in history For Level2 90", "Score in technology For Level3 80");
        Do("click Play");
        var open = Enumerable.Range(1, 5).Select(i => Get<Button>("Level" + i).interactable).ToArray();
        Assert.Equal(new[] { true, true, true, false, false }, open);
        // A locked button shows its children 1 and 3 and hides 0 and 2, so this test depends on
        // that child order.
        var locked = Obj("Level4").transform;
        Assert.False(locked.GetChild(0).gameObject.activeSelf || locked.GetChild(2).gameObject.activeSelf);
        Assert.True(locked.GetChild(1).gameObject.activeSelf && locked.GetChild(3).gameObject.activeSelf);
    }

    [Fact]
    public void OpeningALevelShowsTheLoadingScreenThenTheLevel()
    {
        Returning(0);
        Do("click Play", "click Level1");
        Assert.True(Active("LoadingScreen"));
        // After 0.03 s the slider stands at a third and the label shows the same percentage; 0.1 s
        // more completes the load.
        Do("wait 0.03");
        Assert.Equal(1 / 3f, Get<Slider>("Slider").value, 3);
        Assert.StartsWith("33.3", Text("Percentage"));
        Do("wait 0.1");
        Assert.Equal("Level 1", Scene);
    }

    [Fact]
    public void BackReturnsToTheMainMenu()
    {
        Returning(0);
        Do("click Play", "click Back");
        Assert.Equal("Main Menu", Scene);
    }

    [Fact]
    public void TheLevelWaitsFrozenUntilStart()
    {
        Returning(0);
        // After 2.2 s of waiting the timer still reads 90.0, because the level holds
        // Time.timeScale at 0 while the instructions are up.
        Do("click Play", "click Level1", "wait 0.2", "wait 2");
        Assert.Equal("90.0", Text("lblTimeV"));
        Assert.True(Active("Instructions"));
        Assert.Null(Sound("Camera"));
        Do("click Start");
        Assert.False(Active("Instructions"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Level Music", Sound("Camera"));
    }

    [Fact]
    public void TimerAndHudCountDownWarnAndFailOnTimeOut()
    {
        Returning(0);
        PlayLevel(1);
        Do("wait 1");
        // One second in, only the timer has moved, from 90 to 89.
        Assert.Equal(new[] { "89.0", "3", "3", "0" }, new[] { "lblTimeV", "lblQuestionV", "lblLivesV", "lblCoinsV" }.Select(Text));
        Assert.Equal(Color.white, Get<TMPro.TextMeshProUGUI>("lblTimeV").color);
        // At 81 s in, with 9 s left, the label has turned red and the alert plays; 9.2 s more pass
        // the 90 s limit and fail the level.
        Do("wait 80");
        Assert.Equal(Color.red, Get<TMPro.TextMeshProUGUI>("lblTimeV").color);
        Assert.Equal("Alert", Sound("GameManager"));
        Do("wait 9.2");
        Assert.True(Active("FailedPanel"));
    }

    [Fact]
    public void JoystickMovesAndTurnsThePlayerFasterWithMoreDeflection()
    {
        Returning(0);
        PlayLevel(1);
        // Full upward deflection for one second carries the player 5 units along x.
        Do("drag Joystick 0 1", "wait 1");
        Assert.Equal(5f, Position("Player").x, 1);
        float x = Position("Player").x;
        // The drag adds 5/30 at once; after that, half deflection gives 2.5 units in a second,
        // half the full speed.
        Do("drag Joystick 0 0.5");
        Assert.Equal(x + 5 / 30f, Position("Player").x, 3);
        Do("wait 1");
        Assert.Equal(x + 5 / 30f + 2.5f, Position("Player").x, 3);
        // Pushing left turns the player to yaw 0 and carries it 5 units along z, while the camera
        // keeps its offset.
        Do("drag Joystick -1 0", "wait 1");
        Assert.Equal(0f, Obj("Player").transform.rotation.eulerAngles.y, 1);
        Assert.Equal(5f, Position("Player").z, 1);
        Assert.Equal(Position("Player") + new Vector3(-6, 10, 0), Position("Camera"));
    }

    [Fact]
    public void LivesAndCoinsCarryOverFromTheWonPreviousLevel()
    {
        Returning(0, "winningState 1", "Souls in history For Level1 2", "Coins in history For Level1 5", "Score in history For Level1 300");
        PlayLevel(2);
        Assert.Equal("2", Text("lblLivesV"));
        Assert.Equal("5", Text("lblCoinsV"));
    }

    [Fact]
    public void TwelveCoinsGiveALifeWithTheCounterThenTheHeartPanel()
    {
        Returning(0);
        PlayLevel(1);
        // Eleven coins only count up, each playing the coin sound on the player.
        Do(Enumerable.Range(1, 11).Select(i => "touch Coin" + i).ToArray());
        Assert.Equal("11", Text("lblCoinsV"));
        Assert.Equal("Coin", Sound("Player"));
        // The twelfth coin resets the count to 0 and adds a life, 3 to 4; the coin counter shows
        // for about a second, then the heart panel for about another.
        Do("touch Coin12");
        Assert.Equal(new[] { "0", "4" }, new[] { Text("lblCoinsV"), Text("lblLivesV") });
        Assert.True(Active("CoinCounter"));
        Do("wait 1.1");
        Assert.False(Active("CoinCounter"));
        Assert.True(Active("HeartPanel"));
        Do("wait 1.1");
        Assert.False(Active("HeartPanel"));
    }

    [Fact]
    public void ARightAnswerOpensTheDoor()
    {
        Returning(0);
        PlayLevel(1);
        // An unopened door asks a question of either type and pauses the game, which leaves the
        // enemy idle.
        Do("touch Door1");
        Assert.True(Active("MultipleChoice") || Active("TrueFalse"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Idle", Clip("Enemy-Death1"));
        // A right answer lets the enemy walk again; within 0.1 s the door is retagged and has
        // played its animation once, and a second touch is reported as no contact.
        Answer(true);
        Assert.True(Active("CorrectPanel"));
        Assert.Equal("Walk", Clip("Enemy-Death1"));
        Do("wait 0.1");
        Assert.Equal("opened door", Obj("Door1").tag);
        Assert.Equal(1, Get<Animation>("Door1").plays);
        Assert.Contains("no contact", Do("touch Door1"));
    }

    [Fact]
    public void PowerUpsTakeEffectAndShowTheirCountdown()
    {
        Returning(0);
        PlayLevel(1);
        // After these pick-ups the player is on layer 8, speed doubles from 5 to 10, enemies idle,
        // the soul adds a life and the timer is lifted above 90.
        Do("touch Weapon1", "touch Protection1", "touch Speed1", "touch SlowEnemies1", "touch StopEnemies1", "touch ExtraTime1", "touch Soul1", "wait 1");
        Assert.True(Active("Sword") && Active("Shield") && Active("Sensor"));
        Assert.Equal(8, Obj("Player").layer);
        Assert.Equal(10, Get<Player1>("Player").moveSpeed);
        Assert.Equal("Idle", Clip("Enemy-Death1"));
        Assert.Equal("4", Text("lblLivesV"));
        Assert.Equal("108.7", Text("lblTimeV"));
        Assert.Equal(new[] { "4.8", "8.9", "4.8", "4.9", "4.9" },
            new[] { "lblWeaponV", "lblStopV", "lblProtectionV", "lblSpeedV", "lblSlowV" }.Select(Text));
    }

    [Fact]
    public void EnemiesPatrolAndAttackAndTheDeadPlayerRespawns()
    {
        Returning(0);
        PlayLevel(1);
        // The enemy patrols toward -z at 2 units a second: 47 steps of 1/30 s from z 3, the 45 of
        // the waits and, by the numbers, one each for the drag and the release.
        Do("drag Joystick 0 1", "wait 0.5", "release Joystick", "wait 1");
        Assert.Equal(3 - 2 * 47 / 30f, Position("Enemy-Death1").z, 3);
        // Contact makes the enemy attack and tags the player Dying; 1.6 s later a life is gone,
        // and 2 s after that the player is back at the origin.
        Do("touch Enemy-Death1");
        Assert.Equal("Slash Attack 01", Clip("Enemy-Death1"));
        Assert.Equal("Dying", Obj("Player").tag);
        Assert.Equal("Take Damage", Clip("Player"));
        Do("wait 1.6");
        Assert.Equal("2", Text("lblLivesV"));
        Assert.False(Obj("Body").GetComponent<SkinnedMeshRenderer>().enabled);
        Do("wait 2");
        Assert.Equal(Vector3.zero, Position("Player"));
        Assert.Equal("Player", Obj("Player").tag);
        Assert.Equal("Walk", Clip("Enemy-Death1"));
    }

    [Fact]
    public void AFallCostsALifeAndRespawnsAtOnce()
    {
        Returning(0);
        PlayLevel(1);
        // A fall costs a life and respawns at once, without the dying delay an enemy causes.
        Do("drag Joystick 0 1", "wait 0.5", "release Joystick", "fall");
        Assert.Equal("2", Text("lblLivesV"));
        Assert.Equal(Vector3.zero, Position("Player"));
        Assert.Equal("Player", Obj("Player").tag);
    }

    [Fact]
    public void TheSensorSwingsTheSwordThatKillsOnlyMidSwing()
    {
        Returning(0);
        PlayLevel(1);
        Do("touch Weapon1", "touch Enemy-Death1 Sensor");
        Assert.Equal("Attack01", Clip("Player"));
        Assert.Contains("Enemy-Death1 (UnityEngine.GameObject)", Do("touch Enemy-Death1 Sword"));
        Assert.False(Active("Enemy-Death1"));
        Assert.True(Active("DeathParticles(Clone)"));
        Assert.Equal("Enemy Killed", Sound("GameManager"));
        // A second later the swing is over, so the sword no longer reaches anything.
        Do("wait 1");
        Assert.Contains("no contact", Do("touch Enemy-Death2 Sword"));
        // With the shield picked up here, the sensor gives Defend; a fresh sword after the shield
        // has run out brings back the attack.
        Do("wait 5", "touch Protection1", "touch Enemy-Death2 Sensor");
        Assert.Equal("Defend", Clip("Player"));
        Do("wait 4", "touch Weapon2", "wait 2.5", "touch Enemy-Death2 Sensor");
        Assert.Equal("Attack01", Clip("Player"));
        Do("touch Protection2", "wait 4", "touch Enemy-Death2 Sensor");
        Assert.Equal("Defend", Clip("Player"));
    }

    [Fact]
    public void SpikesPlayEveryDelayAndFollowTheGame()
    {
        Returning(0);
        PlayLevel(1);
        var spike = Get<Animation>("Spike1");
        int plays = spike.plays;
        Do("wait 8");
        Assert.Equal(plays + 2, spike.plays);
        // Stopping enemies also halts the spike for just under ten seconds.
        Do("touch StopEnemies1", "wait 9.9");
        Assert.Equal(plays + 2, spike.plays);
        Do("wait 0.2");
        Assert.Equal(plays + 3, spike.plays);
    }

    [Fact]
    public void CannonsFireProjectilesThatLeaveAnImpact()
    {
        Returning(0);
        PlayLevel(1);
        Do("wait 1");
        // The projectile starts at z 6 and flies toward -z at 4 units a second, 31 steps of 1/30 s
        // here.
        Assert.Equal(6 - 4 * 31 / 30f, Position("Projectile(Clone)").z, 3);
        Do("wait 2");
        Assert.Equal(Position("CanonTarget1"), Position("Projectile(Clone)"));
        // The stop keeps the cannon from firing again for about ten seconds.
        Do("touch StopEnemies1", "wait 9.9");
        Assert.Single(Engine.Objects, o => o.name == "Projectile(Clone)");
        Do("wait 0.2");
        Assert.Equal(2, Engine.Objects.Count(o => o.name == "Projectile(Clone)"));
        Do("touch Projectile(Clone) CanonTarget1");
        Assert.True(Active("Impact(Clone)"));
        Assert.Single(Engine.Objects, o => o.name == "Projectile(Clone)");
        Do("wait 1");
        Assert.False(Active("Impact(Clone)"));
    }

    [Fact]
    public void TheGoalShowsResultsAndSavesProgress()
    {
        Returning(0);
        PlayLevel(1);
        Do("touch Door1");
        Answer(true);
        Do("touch Goal");
        var manager = Get<GameManager>("GameManager");
        // Ten points per remaining second, ten per soul and twenty per coin: the 2 souls and 1
        // coin shown add 40, which the label and saved score must both match.
        int score = (int)(manager.startTime * 10 + 2 * 10 + 1 * 20);
        Assert.Equal(new[] { manager.startTime.ToString("0.0"), "1", "2", score.ToString() },
            new[] { "RemainingTV", "CollectedCoinsV", "SoulsAvailableV", "TotalCountV" }.Select(Text));
        Assert.Equal(score, Pref("Score in history For Level1"));
        Assert.Equal(1, Pref("Level Completed in history"));
        // Level 1 is not the last, so Next shows and the completion sound plays once rather than
        // looping.
        Assert.True(Active("Ribbon") && Active("Next") && !Active("Status"));
        Assert.Equal("Level Complete", Sound("GameManager"));
        Assert.False(Get<AudioSource>("GameManager").loop);
    }

    [Fact]
    public void AFailedLevelShowsTheFailedPanelAndResetsCarriedValues()
    {
        Returning(0, "winningState 1", "Souls in history For Level1 2", "Coins in history For Level1 5", "Score in history For Level1 300");
        PlayLevel(2);
        Do("fall", "fall");
        Assert.True(Active("FailedPanel"));
        Assert.Equal("Failed", Sound("GameManager"));
        // Failing resets Level1's carried values to 3 souls and 0 coins and clears winningState.
        Assert.Equal(new[] { 3, 0, 0 }, new[] { Pref("Souls in history For Level1"), Pref("Coins in history For Level1"), Pref("winningState") });
    }

    [Fact]
    public void ResultButtonsGoOnRepeatOrReturn()
    {
        Returning(0);
        PlayLevel(1);
        Do("touch Goal", "click Next");
        Assert.Equal("Levels Map", Scene);
        PlayLevel(2);
        Do("touch Goal", "click Repeat");
        Assert.Equal("Level 2", Scene);
        // Level 2 starts with 3 lives here, so three falls fail it.
        Do("click Start", "fall", "fall", "fall", "click Menu");
        Assert.Equal("Main Menu", Scene);
    }

    [Fact]
    public void InLevelSettingsPauseAndSwitchTheSounds()
    {
        Returning(0);
        PlayLevel(1);
        // The panel pauses the game; closing it resumes, and the switched-off sounds are saved and
        // obeyed at once.
        Do("click Settings");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Get<Toggle>("MusicOpt").isOn && Get<Toggle>("SoundOpt").isOn);
        Do("click MusicOpt", "click SoundOpt", "click CloseSettings");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Sound("Camera"));
        Assert.Equal(new[] { 0, 0 }, new[] { Pref("EnableMusic"), Pref("EnableSound") });
        Do("touch Coin1");
        Assert.Null(Sound("Player"));
        Do("click Settings", "click MusicOpt", "click CloseSettings");
        Assert.Equal("Level Music", Sound("Camera"));
    }

    [Fact]
    public void EffectsVanishAfterTheirLifetimeAndPickUpsAnimate()
    {
        Returning(0);
        PlayLevel(1);
        var gift = Get<Animation>("Weapon1");
        int plays = gift.plays;
        // The death particles last between 1.9 and 2.1 s; the pick-up's animation plays once more
        // in each of those spans.
        Do("fall", "wait 1.9");
        Assert.True(Active("DeathParticles(Clone)"));
        Assert.Equal(plays + 1, gift.plays);
        Do("wait 0.2");
        Assert.False(Active("DeathParticles(Clone)"));
        Assert.Equal(plays + 2, gift.plays);
    }

    [Fact]
    public void TheTouchReadOutShowsBothPositions()
    {
        Returning(0);
        PlayLevel(1);
        // The right pad's y of 3 is shown as 1, held to length 1; after release the left one reads
        // zero within 0.1 s.
        Do("drag LeftTouch 0.5 -0.25", "drag RightTouch 0 3");
        Assert.Equal("Left Touch:\nx: 0.5\ny: -0.25", Get<Text>("LeftTouchText").text);
        Assert.Equal("Right Touch:\nx: 0\ny: 1", Get<Text>("RightTouchText").text);
        Do("release LeftTouch", "wait 0.1");
        Assert.Equal("Left Touch:\nx: 0\ny: 0", Get<Text>("LeftTouchText").text);
    }
}
