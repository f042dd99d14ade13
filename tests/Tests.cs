/*
 * Plays the example Level through typed commands and checks the game's printed sound cues,
 * on-screen texts, bars and runner position at set times. xUnit builds a new Jobs for each test,
 * so each constructor run redirects the console and starts the level afresh before the test acts.
 * Heard drains the captured output, so each assertion on it sees only what was printed since the
 * last drain. Console.SetOut is process-wide, which is why parallel test runs are turned off
 * below.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads example/'s Level and plays it with the typed commands. Times are from the load;
/// an unhacked run starts at 5 s and reaches the finish at about 23 s.
/// </summary>
public class Jobs
{
    /// <summary>
    /// Collects everything the game prints; Heard reads it and then empties it.
    /// </summary>
    private readonly StringWriter log = new StringWriter();
    private readonly BrotherStateManager bro;
    private readonly BroRunsManager runs;
    private readonly HackManager hacks;
    private readonly UIManager ui;

    public Jobs()
    {
        // Redirected before Scenes.Start so the cues printed at startup are captured, such as the
        // startingSound checked 0.02 s in.
        Console.SetOut(log);
        Scenes.Start();
        bro = Get<BrotherStateManager>("bro");
        runs = Get<BroRunsManager>("bro");
        hacks = Get<HackManager>("Game");
        ui = Get<UIManager>("Game");
    }

    /// <summary>
    /// Looks up an active object by name; the lookup fails with a null reference when the object is
    /// not active.
    /// </summary>
    private static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    private static string Text(string name) => Get<TMP_Text>(name).text;
    /// <summary>
    /// Counts the bar images whose colour is not plain white, so an untouched bar counts 0.
    /// </summary>
    private static int Lit(Image[] bar) => bar.Count(i => !i.color.Equals(Color.white));
    /// <summary>
    /// A power counts as ready when its button accepts clicks; the index follows the order of
    /// Scenes.powers.
    /// </summary>
    private static bool Ready(int power) => Scenes.powers[power].GetComponent<Button>().interactable;
    private Vector3 At => bro.transform.position;

    private static void Do(params string[] commands)
    {
        foreach (var command in commands)
            Scenes.Command(command);
    }

    /// <summary>
    /// What was printed since the last call.
    /// </summary>
    private string Heard()
    {
        var heard = log.ToString();
        // Clearing the writer's builder after reading means the next call returns only newer
        // output.
        log.GetStringBuilder().Clear();
        return heard;
    }

    [Fact]
    public void RunsAndClocks()
    {
        Do("wait 0.02");
        Assert.Contains("sound: startingSound", Heard());
        // At 4.92 s, just before the run starts at 5 s, the music must not have begun yet.
        Do("wait 4.9");
        Assert.DoesNotContain("sound: music", Heard());
        Assert.Equal(("", "0:22"), (Text("CurTime"), Text("GoalTime")));
        Do("wait 3");
        Assert.Contains("sound: music", Heard());
        // At 7.92 s the run is 2.92 s old and shows 0:02, so the clock drops part-seconds.
        Assert.Equal(("0:02", "2:57"), (Text("CurTime"), Text("DinnerTime")));
        // 70 s is shown as 1 min 10 s, "1:10".
        ui.SetCurTime(70);
        Assert.Equal("1:10", Text("CurTime"));
    }

    [Fact]
    public void RunnerFollowsTargetsInOrder()
    {
        Do("wait 10.2");
        Assert.Contains("manualChange", Heard());
        Do("wait 1.5");
        // He flies over the inactive Walk2 target, reached only in sequence, without switching.
        Assert.DoesNotContain("manualChange", Heard());
        // At 11.7 s he is in the air past x 19.
        Assert.True(At.y > 2 && At.x > 19);
        Do("wait 2.2");
        var x = At.x;
        Do("wait 0.6");
        // Between 13.9 s and 14.5 s he stays put while a target holds him, and by 15.4 s he has
        // moved on by more than a unit.
        Assert.Equal(x, At.x, 0.05);
        Do("wait 0.9");
        Assert.True(At.x > x + 1);
    }

    /// <summary>
    /// Clicked at 10.5 s, the last hop lands him frozen as the timed wait ends; at 12 s, the
    /// power's Clear cancels the wait. Either way the wait starts again and he goes on.
    /// </summary>
    [Theory]
    [InlineData("wait 10.5")]
    [InlineData("wait 12")]
    public void TimedWaitCutByAPowerStartsAgain(string waitBeforeClick)
    {
        Do(waitBeforeClick, "click Jump", "wait 8");
        // x past 35 shows he went on past the interrupted wait.
        Assert.True(At.x > 35);
    }

    [Fact]
    public void ConditionWaitHoldsUntilStopWait()
    {
        Do("wait 16");
        // Disabling the Dock collider keeps the condition from being met on its own, so only
        // StopWait can release him.
        Get<Collider2D>("Dock").enabled = false;
        Do("wait 6");
        var x = At.x;
        // By 22 s he is held at the HoldTarget, between x 36 and 37.
        Assert.InRange(x, 36, 37);
        Get<Target>("HoldTarget").StopWait();
        Do("wait 1");
        Assert.True(At.x > x + 1);
    }

    [Fact]
    public void JumpsTheSpikeAhead()
    {
        Do("wait 6.6");
        // The spike ahead is noticed at 6.6 s; two seconds later he is past x 9 with no death, so
        // the jump cleared it.
        Assert.Contains("spike", Heard());
        Do("wait 2");
        Assert.True(At.x > 9);
        Assert.DoesNotContain("death", Heard());
    }

    [Fact]
    public void DeathOnSpikeRespawnsStill()
    {
        Do("wait 9.5");
        // Turning him around at 9.5 s sends him back onto the spike.
        hacks.DirectionHackTime();
        Do("wait 1.8");
        Assert.Contains("sound: deathSound", Heard());
        Assert.InRange(At.x, 2.8, 3);
        // After respawning, his speed is back to 4, so the reversal no longer applies.
        Assert.Equal(4, bro.moveSpeed);
        Do("wait 0.6");
        // He is still motionless 0.6 s after the check and is moving by 1.2 s.
        Assert.InRange(At.x, 2.8, 3);
        Do("wait 0.6");
        Assert.True(At.x > 3);
    }

    [Fact]
    public void FallIntoPitRespawns()
    {
        // Jumping at 18.5 s drops him into the pit; he respawns at x 35–35.2, standing at y 0.75.
        Do("wait 18.5", "click Jump", "wait 2.8");
        Assert.Contains("sound: deathSound", Heard());
        Assert.InRange(At.x, 35, 35.2);
        Assert.Equal(0.75, At.y, 0.05);
    }

    [Fact]
    public void FinishUnderGoalLoses()
    {
        // Reaching the finish at 23.5 s is about 18.5 s after the 5 s start, under the 22 s goal,
        // and that counts as a defeat.
        Do("wait 23.5");
        var heard = Heard();
        Assert.Contains("sound: reachedFinishLine", heard);
        Assert.Contains("sound: defeat", heard);
        Assert.Equal("Defeat", SceneManager.current);
        Assert.Equal((0f, 0f), (bro.delayAfterjump, bro.respDelay));
    }

    [Fact]
    public void FinishAtGoalIsABadTimeAndNextRunFollows()
    {
        Do("wait 8");
        // A goal of 0 makes any finished run at or over the goal.
        Scenes.Set(runs, new { goalTime = 0f });
        bro.respDelay = 3;
        runs.StartNewRun();
        runs.EndRun();
        Assert.Matches("sound: badTime(Old|Young)", Heard());
        Assert.Equal(0, bro.delayAfterjump);
        // respDelay set to 3 is expected to read 1.8 after the bad-time end, with delayAfterjump
        // reset to 0.
        Assert.Equal(1.8f, bro.respDelay, 3);
        Do("wait 4.9");
        // The next run's clock reads 0:00 for about 5 s and then starts counting, like the first
        // run.
        Assert.Equal("0:00", Text("CurTime"));
        Do("wait 1.2");
        Assert.Equal("0:01", Text("CurTime"));
    }

    [Fact]
    public void TimeoutEndsTheRunAndKeepsDelays()
    {
        // A 3 s limit ends the run started at 5 s by 8.2 s, without touching the jump and respawn
        // delays.
        Scenes.Set(runs, new { maxRunTime = 3f });
        Do("wait 8.2");
        Assert.Contains("sound: finishEarly", Heard());
        Assert.Equal((0.7f, 1f), (bro.delayAfterjump, bro.respDelay));
        var clock = Text("CurTime");
        Do("wait 4.7");
        // The clock stays frozen after the timeout until the next run resets it to 0:00.
        Assert.Equal(clock, Text("CurTime"));
        Do("wait 1");
        Assert.Equal("0:00", Text("CurTime"));
    }

    [Fact]
    public void DinnerRunningOutWins()
    {
        // With 2 s of dinner time, the run started at 5 s runs out by 7.2 s and wins.
        Scenes.Set(runs, new { dinnerTime = 2f });
        Do("wait 7.2");
        Assert.Contains("sound: victory", Heard());
        Assert.Equal("Victory", SceneManager.current);
    }

    [Fact]
    public void PowersActOnTheRunner()
    {
        Do("wait 16");
        var x = At.x;
        hacks.DirectionHackTime();
        Do("wait 0.5");
        // After the reversal he moves more than a unit backwards in half a second.
        Assert.True(At.x < x - 1);
        hacks.Clear();
        hacks.SlowHackTime();
        // Slow halves speed from 4 to 2 and lasts less than 1.1 s.
        Assert.Equal(2, bro.moveSpeed);
        Do("wait 1.1");
        Assert.Equal(4, bro.moveSpeed);
        hacks.LowHackTime();
        // Low halves the jump force from its default of 10.
        Assert.Equal(5, bro.jumpForce);
        x = At.x;
        hacks.TeleportHack();
        // Teleport sets him back by 1 to 3 units, and he then stays still for the next second.
        Assert.InRange(x - At.x, 1, 3);
        Do("wait 0.2");
        x = At.x;
        Do("wait 1");
        Assert.Equal(x, At.x, 0.05);
        hacks.Clear();
        hacks.JumpHackTime();
        Do("wait 0.4");
        // After Clear, Jump lifts him above y 1.2 while he keeps moving forward.
        Assert.True(At.y > 1.2 && bro.moveSpeed > 0);
    }

    [Fact]
    public void RepeatedPowerAppliesOnceAndClearRestores()
    {
        Do("wait 6");
        hacks.DirectionHackTime();
        hacks.DirectionHackTime();
        // The second reversal does not flip him back, so speed stays at -4.
        Assert.Equal(-4, bro.moveSpeed);
        hacks.SlowHackTime();
        hacks.LowHackTime();
        hacks.Clear();
        // Clear restores speed 4 and jump force 10 even with three powers active.
        Assert.Equal((4f, 10f), (bro.moveSpeed, bro.jumpForce));
    }

    [Fact]
    public void DirectionAndTeleportTimesShrinkToFloors()
    {
        Do("wait 16");
        Scenes.Set(hacks, new { directionHackTime = 0.25f, tpHackTime = 0.15f });
        hacks.DirectionHackTime();
        hacks.DirectionHackTime();
        // With a 0.25 s reversal applied twice, he is still reversed at 0.18 s and normal by 0.24
        // s, so the repeat does not extend it.
        Do("wait 0.18");
        Assert.Equal(-4, bro.moveSpeed);
        Assert.Equal("5", Text("Countdown"));
        Do("wait 0.06");
        Assert.Equal(4, bro.moveSpeed);
        // Zero teleport range keeps his position, so only the hold after the teleport can be
        // measured.
        Scenes.Set(hacks, new { minTp = 0f, maxTp = 0f });
        hacks.TeleportHack();
        hacks.TeleportHack();
        var x = At.x;
        Do("wait 0.06");
        Assert.True(At.x - x < 0.2);
        Do("wait 0.24");
        // He barely moves for 0.06 s and has gone more than half a unit by 0.3 s.
        Assert.True(At.x - x > 0.5);
    }

    [Fact]
    public void WallFollowsMouseThenBlocks()
    {
        Do("wait 5.5", "click Field");
        // Clicking the field with no wall power active plays no hack sound.
        Assert.DoesNotContain("sound: hackSound", Heard());
        hacks.WallHackTime();
        Do("mouse 1400 540", "wait 0.1");
        var wall = GameObject.Find("Barrier");
        // The mouse at x 1400 puts the barrier 440/108, about 4.07 units, ahead of him, and its
        // collider stays off while it follows the mouse.
        Assert.Equal(At.x + 440 / 108f, wall.transform.position.x, 2);
        Assert.False(wall.GetComponent<Collider2D>().enabled);
        Do("click Field", "wait 1");
        Assert.Contains("sound: hackSound", Heard());
        // Once placed, the barrier stops him 0.75 units short of its x.
        Assert.Equal(wall.transform.position.x - 0.75f, At.x, 2);
        Do("wait 2.1");
        // By about 3 s after placing, the barrier has neither collider nor sprite, and he walks
        // past its spot.
        Assert.False(wall.GetComponent<Collider2D>().enabled || wall.GetComponent<SpriteRenderer>().enabled);
        Do("wait 0.2");
        Assert.True(At.x > wall.transform.position.x - 0.7f);
    }

    [Fact]
    public void PowerLocksAllThenUsedOneCoolsDown()
    {
        // All powers are shown so the lock applies to each one, including ones not yet unlocked.
        foreach (var power in Scenes.powers)
            power.gameObject.SetActive(true);
        Do("wait 5.5", "click Jump", "wait 0.1", "click Slow");
        // Clicking Jump locks every power, so Slow is refused 0.1 s later and the overlay shows an
        // 8 s countdown.
        Assert.Contains("Slow can't be clicked", Heard());
        Assert.True(Get<Image>("Overlay").enabled);
        Assert.Equal("8", Text("Countdown"));
        Do("wait 8");
        // After 8 s every power but the one clicked is ready; its cooldown slider is partway, and
        // it is ready within 3 s more.
        Assert.True(Enumerable.Range(1, 5).All(Ready) && !Ready(0));
        Assert.InRange(Scenes.powers[0].sliderCD.value, 0.05f, 0.95f);
        Do("wait 3");
        Assert.True(Ready(0));
    }

    [Fact]
    public void PowersAngerHimAndEarnSkill()
    {
        Do("wait 5.5", "click Jump", "wait 0.1");
        // One power lights 3 anger and 7 skill cells; anger then drains by one cell every 3 s.
        Assert.Equal((3, 7), (Lit(Scenes.anger), Lit(Scenes.skill)));
        Do("wait 3");
        Assert.Equal(2, Lit(Scenes.anger));
        Do("wait 3");
        Assert.Equal(1, Lit(Scenes.anger));
    }

    [Fact]
    public void SkillUnlocksAndAngerCapsAt19()
    {
        Do("wait 0.1");
        ui.AddHackLevel();
        // The first hack level does not unlock Slow; the second one does.
        Assert.Null(GameObject.Find("Slow"));
        ui.AddHackLevel();
        Assert.NotNull(GameObject.Find("Slow"));
        ui.AddHackLevel();
        Assert.Equal(7, Lit(Scenes.skill));
        for (int i = 0; i < 3; i++)
            ui.AddHackLevel();
        // Six levels give 18 anger cells, 3 each; the seventh would give 21 but stops at 19 and
        // plays the anger cue.
        Assert.Equal(18, Lit(Scenes.anger));
        Assert.DoesNotContain("sound: anger", Heard());
        ui.AddHackLevel();
        Assert.Contains("sound: anger", Heard());
        Assert.Equal(19, Lit(Scenes.anger));
        for (int i = 0; i < 4; i++)
            ui.AddHackLevel();
        // Skill stays at 7 cells however many levels are added, and every power ends up shown.
        Assert.Equal(7, Lit(Scenes.skill));
        Assert.All(Scenes.powers, p => Assert.True(p.gameObject.activeSelf));
        Do("wait 0.1");
        // At full anger the game moves to Defeat within 0.1 s.
        Assert.Equal("Defeat", SceneManager.current);
    }

    [Fact]
    public void VoiceLinesAndCues()
    {
        Do("wait 5.5");
        hacks.TeleportHack();
        var heard = Heard();
        Assert.Contains("sound: hackSound", heard);
        // The first teleport plays the hack cue and the first reaction, the second a teleport
        // reaction, and the third one of reaction1 to reaction3.
        Assert.Contains("sound: firstReaction", heard);
        hacks.TeleportHack();
        Assert.Contains("sound: tpReaction", Heard());
        hacks.TeleportHack();
        Assert.Matches("sound: reaction[123]", Heard());
    }

    [Fact]
    public void PlatformCarriesTheRunnerAcrossThePit()
    {
        var hold = Get<Target>("HoldTarget");
        var platform = GameObject.Find("Platform").transform;
        Do("wait 0.5");
        Assert.False(hold.waitingForCondition);
        Do("wait 2.5");
        // By 3 s the platform has reached x about 48.5 and the hold target is waiting for it.
        Assert.Equal(48.5f, platform.position.x, 1);
        Assert.True(hold.waitingForCondition);
        Do("wait 15.7");
        var x = At.x;
        Do("wait 1");
        // At 19.7 s he rides the platform as its child and is carried forward.
        Assert.Equal(platform, bro.transform.parent);
        Assert.True(At.x > x + 1);
        Do("wait 3");
        // By 22.7 s he is off on the far side past x 50, above y 0.7.
        Assert.True(At.x > 50 && At.y > 0.7f);
    }

    [Fact]
    public void ParallaxFollowsCamera()
    {
        Do("wait 8");
        // The background moves at half the camera's x.
        Assert.Equal(Camera.main.transform.position.x * 0.5f, GameObject.Find("Background").transform.position.x, 3);
    }

    [Fact]
    public void NavBarTogglesPanels()
    {
        Do("click Start", "click Hacks", "click Anger");
        // Each nav click plays one menu click.
        Assert.Equal(3, Regex.Matches(Heard(), "sound: menuClick").Count);
        // After Start, Hacks and Anger only the exit prompt is showing; Hacks then Start brings
        // the hacks panel back and closes the prompt.
        Assert.NotNull(GameObject.Find("ExitPrompt"));
        Assert.Null(GameObject.Find("HacksPanel"));
        Assert.Null(GameObject.Find("AngerBar"));
        Do("click Hacks", "click Start");
        Assert.NotNull(GameObject.Find("HacksPanel"));
        Assert.Null(GameObject.Find("ExitPrompt"));
    }

    [Fact]
    public void ScenesSwitchAndExitQuits()
    {
        Do("click Start", "click Exit");
        // Exit sets the quit flag, and a named scene switch loads Victory within 0.02 s.
        Assert.True(Application.quit);
        var scenes = Get<ScenesM>("Game");
        scenes.ChangeSceneName("Victory");
        scenes.SwitchScene();
        Do("wait 0.02");
        Assert.Equal("Victory", SceneManager.current);
    }

    [Fact]
    public void EndingVideos()
    {
        Do("wait 0.1");
        runs.LoseTime.Invoke();
        Do("wait 3.9");
        // LoseTime shows Defeat by about 4 s after it fires and returns to Level soon after.
        Assert.Equal("Defeat", SceneManager.current);
        Do("wait 0.2");
        Assert.Equal("Level", SceneManager.current);
        Get<BroRunsManager>("bro").Victory.Invoke();
        Do("wait 4.2");
        Assert.Equal("Victory", SceneManager.current);
        Assert.NotNull(GameObject.Find("Panel"));
        // On the Victory screen a press goes straight back to Level.
        Do("press");
        Assert.Equal("Level", SceneManager.current);
        Do("wait 0.1");
        Get<BroRunsManager>("bro").LoseTime.Invoke();
        Do("wait 1", "press");
        // One second after LoseTime the Defeat scene has not loaded yet, so the press leaves Level
        // as it is.
        Assert.Equal("Level", SceneManager.current);
    }

    [Fact]
    public void CrateSlidesToAStop()
    {
        var crate = GameObject.Find("Crate").transform;
        Do("wait 1");
        // After 1 s the crate sits between x -10.8 and -10.4 and then does not move at all.
        Assert.InRange(crate.position.x + 14, 3.2, 3.6);
        var x = crate.position.x;
        Do("wait 1");
        Assert.Equal(x, crate.position.x);
    }
}
