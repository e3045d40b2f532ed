/*
 * Checks the rules under the jobs with the same Play helpers. It covers how scores add up per
 * subject, when lives and coins carry over from the previous level, and which map levels open. It
 * also covers how wrong answers, power-ups and the stop effect change enemies and traps, and how
 * time-outs, the last life and Arabic text behave.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : Play
{
    [Fact]
    public void Score_AddsTheSubjectsEarlierLevelsAndTheLastLevelFinishesTheGame()
    {
        // Only history scores count toward the total: levels 1 to 4 add 400, and the technology
        // score does not.
        Returning(0, "Score in history For Level1 100", "Score in history For Level2 100", "Score in history For Level3 100",
            "Score in history For Level4 100", "Score in technology For Level1 900");
        PlayLevel(5);
        Do("touch Goal");
        int score = (int)(Get<GameManager>("GameManager").startTime * 10 + 3 * 10);
        Assert.Equal((400 + score).ToString(), Text("TotalCountV"));
        // On the last level the remaining-time label stays empty, the completion sound loops and
        // the level music stops.
        Assert.Equal("", Text("RemainingTV"));
        Assert.Equal(score, Pref("Score in history For Level5"));
        Assert.Equal("Level Complete", Sound("GameManager"));
        Assert.True(Get<AudioSource>("GameManager").loop);
        Assert.False(Active("Status"));
        Assert.Null(Sound("Camera"));
    }

    [Fact]
    public void LivesAndCoins_StartFreshUnlessTheWonPreviousLevelCarriesThem()
    {
        // Values carry over only when winningState is 1 and there is a previous level, so level 1
        // starts fresh even with them set.
        Returning(0, "winningState 0", "Souls in history For Level1 1", "Coins in history For Level1 7", "Score in history For Level1 300");
        PlayLevel(2);
        Assert.Equal(new[] { "3", "0" }, new[] { Text("lblLivesV"), Text("lblCoinsV") });
        Returning(0, "winningState 1", "Souls in history For Level1 1", "Coins in history For Level1 7");
        PlayLevel(1);
        Assert.Equal(new[] { "3", "0" }, new[] { Text("lblLivesV"), Text("lblCoinsV") });
    }

    [Fact]
    public void Repeat_KeepsCarriedValuesForAWonLevelAfterTheFirstOnly()
    {
        Returning(0, "winningState 1", "Souls in history For Level1 2", "Coins in history For Level1 5", "Score in history For Level1 300");
        PlayLevel(2);
        // Repeating a won level 2 keeps the carried 2 lives and 5 coins; repeating level 1 clears
        // winningState and leaves Level2's saved souls at 3.
        Do("touch Goal", "click Repeat", "click Start");
        Assert.Equal(new[] { "2", "5" }, new[] { Text("lblLivesV"), Text("lblCoinsV") });
        Do("touch Goal", "click Next");
        PlayLevel(1);
        Do("touch Goal", "click Repeat");
        Assert.Equal(0, Pref("winningState"));
        Assert.Equal(3, Pref("Souls in history For Level2"));
    }

    [Fact]
    public void Map_OpensEachScoredLevelAndTheOneAfterTheirCount()
    {
        // Levels 1 and 3 open, and the one after their count of two is 3 again, so level 2 stays
        // locked.
        Returning(0, "Score in history For Level1 10", "Score in history For Level3 10");
        Do("click Play");
        Assert.Equal(new[] { true, false, true, false, false }, Enumerable.Range(1, 5).Select(i => Get<Button>("Level" + i).interactable));
        Returning(0, Enumerable.Range(1, 5).Select(i => "Score in history For Level" + i + " 10").ToArray());
        Do("click Play");
        Assert.All(Enumerable.Range(1, 5), i => Assert.True(Get<Button>("Level" + i).interactable));
    }

    [Fact]
    public void WrongAnswers_SpeedEnemiesUpToTheirMaximumAndTrapsToTheThreeSecondFloor()
    {
        Returning(0);
        PlayLevel(1);
        // Three wrong answers make enemies run at 4 units a second, 1.2 in 0.3 s, and cut both
        // delays to their 3 s floor.
        for (int i = 0; i < 3; i++)
        {
            Do("touch Door1");
            Answer(false);
            Do("click Close");
        }
        Assert.Equal("Run", Clip("Enemy-Death1"));
        float z = Position("Enemy-Death1").z;
        Do("wait 0.3");
        Assert.Equal(4 * 0.3f, System.Math.Abs(Position("Enemy-Death1").z - z), 3);
        Assert.Equal(3f, Get<Trap>("Spike1").delayTime);
        Assert.Equal(3f, Get<Canon>("Canon1").delayTime);
        // Slowing sets both delays to 7 s; when it ends the spike returns to 4 s and the cannon to
        // 5 s.
        Do("touch SlowEnemies1");
        Assert.Equal("Walk", Clip("Enemy-Death1"));
        Assert.Equal(new[] { 7f, 7f }, new[] { Get<Trap>("Spike1").delayTime, Get<Canon>("Canon1").delayTime });
        Do("wait 6");
        Assert.Equal(new[] { 4f, 5f }, new[] { Get<Trap>("Spike1").delayTime, Get<Canon>("Canon1").delayTime });
    }

    [Fact]
    public void WrongAnswer_ShowsTheRightOneAndFreezesUntilClosedOrAnotherIsAsked()
    {
        Returning(0);
        PlayLevel(1);
        Do("touch Door1");
        var question = Questions.questions.First(q => q.shown);
        Answer(false);
        Assert.Equal(question.answers[question.correctIndex], Text("CorrectAnswerV"));
        Assert.Equal("Wrong Answer", Sound("GameManager"));
        Do("wait 1");
        Assert.Equal(0, Time.timeScale);
        // TryAnother shows a second question and keeps the game paused.
        Do("click TryAnother");
        Assert.False(Active("WrongPanel"));
        Assert.Equal(2, Questions.questions.Count(q => q.shown));
        Assert.Equal(0, Time.timeScale);
        Answer(true);
        Do("wait 0.1");
        Assert.Equal("opened door", Obj("Door1").tag);
    }

    [Fact]
    public void Doors_TheLastQuestionOpensItsDoorAndThenNoneAreLeft()
    {
        Returning(0);
        PlayLevel(1);
        Do("touch Door1");
        Answer(false);
        // After Door2, Door1's question is the last one; with none left, Door3 only notifies and
        // the game keeps running.
        Do("click Close", "touch Door2");
        Answer(true);
        Do("touch Door1");
        Assert.Equal(0, Questions.questionsAvailable);
        Answer(true);
        Do("wait 0.1");
        Assert.Equal("opened door", Obj("Door1").tag);
        Do("touch Door3");
        Assert.True(Active("QuestionNotification"));
        Assert.False(Active("MultipleChoice") || Active("TrueFalse"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PowerUps_EndOnTimeAndASecondPickUpExtendsOne()
    {
        Returning(0);
        PlayLevel(1);
        Do("touch Weapon1", "touch Protection1", "touch Speed1", "wait 3", "touch Weapon2", "wait 2.8");
        Assert.Equal(8, Obj("Player").layer);
        Do("wait 0.2");
        Assert.Equal(0, Obj("Player").layer);
        Assert.False(Active("Shield"));
        Assert.Equal(5, Get<Player1>("Player").moveSpeed);
        Assert.Equal("Reward End", Sound("Player"));
        Do("wait 5.5");
        Assert.True(Active("Sword"));
        Assert.Equal("timerReward", Obj("Player").tag);
        Do("wait 0.5");
        Assert.False(Active("Sword") || Active("Sensor"));
        Assert.Equal("Player", Obj("Player").tag);
    }

    [Fact]
    public void StopEnemies_ADoorQuestionMeanwhileKeepsTheSpeedTheyGetBack()
    {
        Returning(0);
        PlayLevel(1);
        // A right answer during the stop must not cost enemies their speed: afterwards they walk 1
        // unit in 0.5 s.
        Do("touch StopEnemies1", "wait 2", "touch Door1");
        Answer(true);
        Do("wait 9");
        Assert.False(Active("lblStopV"));
        float z = Position("Enemy-Death1").z;
        Do("wait 0.5");
        Assert.Equal("Walk", Clip("Enemy-Death1"));
        Assert.Equal(z - 1, Position("Enemy-Death1").z, 3);
    }

    [Fact]
    public void TimeOut_FailsOnceWithoutCostingALife()
    {
        Returning(0);
        PlayLevel(1);
        // A time-out fails the level once, and three seconds later no life has been lost.
        Do("wait 90.1");
        Assert.True(Active("FailedPanel"));
        Do("wait 3");
        Assert.Equal("3", Text("lblLivesV"));
        Assert.Equal("Failed", Sound("GameManager"));
        Assert.Null(Sound("Camera"));
        Assert.Equal("Dying", Obj("Player").tag);
        Assert.Equal(0, Pref("winningState"));
    }

    [Fact]
    public void LastLife_FailsTheLevelWithoutARespawn()
    {
        // One carried life turns the lives label red; losing it fails the level and the player is
        // not respawned.
        Returning(0, "winningState 1", "Souls in history For Level1 1", "Score in history For Level1 300");
        PlayLevel(2);
        Assert.Equal(Color.red, Get<TMPro.TextMeshProUGUI>("lblLivesV").color);
        Do("touch Enemy-Death1", "wait 1.6");
        Assert.True(Active("FailedPanel"));
        Do("wait 2.5");
        Assert.Equal("Dying", Obj("Player").tag);
        Assert.Equal(RigidbodyConstraints.FreezePositionY, Get<Rigidbody>("Player").constraints);
    }

    [Fact]
    public void ArabicQuestions_ShowJoinedLettersInVisualOrder()
    {
        Returning(3);
        PlayLevel(1);
        // Marking every multiple-choice question shown leaves the door a true/false one.
        foreach (var q in Questions.questions.Where(q => q.type == Question.QuestionType.multiple_choice)) q.shown = true;
        Do("touch Door1");
        // The text is compared code point for code point, so letter forms and order must match
        // exactly.
        Assert.Equal("\uFEE2\uFEB3\uFE8D \uFEB2\uFEE4\uFEB7 \uFE94\uFEE4\uFEE0\uFEDB", Text("QuestionText"));
        Assert.Equal("\uFEA2\uFEBB", Text("Op1"));
    }
}
