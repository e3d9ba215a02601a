/*
 * Plays a new player through every guide step, 0 to 23, by pressing each step's own button,
 * checking GuideIndex and what each step opens along the way, and checks that the finished guide
 * survives a restart. A second test saves at step 22 and checks that the arena step it resumes at
 * hides while another screen is open and returns with the menu. Step checks the index and the
 * button before it presses; WaitFor polls during fights.
 */
using System;
using System.Linq;
using Xunit;

public class GuideTests
{
    static GameManager Game => SingletonMonoBehaviour<GameManager>.Get();

    /// <summary>Presses the guide's own button for step n, which must be the current step.</summary>
    static void Step(World w, int n, float wait = 1f)
    {
        // Checking the index first and the button second makes a failure name the page that is
        // missing.
        Assert.Equal(n, World.Data.GuideIndex);
        Assert.True(World.Visible("guidepanel/step" + n + "/btn"), "guide page " + n + " not shown");
        w.Click("guidepanel/step" + n + "/btn", wait);
    }

    static void WaitFor(World w, Func<bool> done, float seconds)
    {
        // Polls every 0.5 s until done is true or the time is spent, then asserts once more so a
        // timeout fails the test.
        for (float t = 0; t < seconds && !done(); t += 0.5f) w.Wait(0.5f);
        Assert.True(done(), "timed out");
    }

    [Fact]
    public void NewPlayerCompletesAllStepsOfTheGuide()
    {
        using World w = new World();
        // A fixed seed makes each run draw the same random values.
        UnityEngine.Random.InitState(5);
        Assert.True(Game.IsGuiding);

        // 0-1: the first pack is bought, the open-package screen comes up.
        Step(w, 0);
        Assert.True(World.Visible("cardpackagepanel/popup/confirmbtn"));
        Step(w, 1);
        Assert.Equal(0, World.Data.Coin);
        Assert.True(World.Visible("openpackagepanel/root/card1"));
        // Step 2 has no button; the swipe below is what advances it.
        Assert.False(World.Visible("guidepanel/step2/btn"));

        // 2: swiping opens the pack; page 3 follows 2.5 s later.
        w.Run("swipe 300");
        Assert.Equal(2, World.Data.GuideIndex);
        w.Wait(2.5f);
        Assert.Equal(3, World.Data.GuideIndex);

        // 3-5: the guide shows the second card, the player taps through the rest, then closes both screens.
        Step(w, 3);
        Assert.Equal("第2张", World.Text("openpackagepanel/root/num"));
        // Taps through the remaining cards, at most ten times, until the card list appears.
        for (int i = 0; i < 10 && !World.Visible("openpackagepanel/list"); i++) w.Click("openpackagepanel/root/mask", 1f);
        Assert.True(World.Visible("openpackagepanel/list/confirmbtn"));
        w.Wait(0.5f);
        Step(w, 4);
        Assert.False(World.Visible("openpackagepanel"));
        Assert.True(World.Visible("cardpackagepanel"));
        Step(w, 5);
        Assert.False(World.Visible("cardpackagepanel"));
        // The first pack gave eight cards in all.
        Assert.Equal(8, World.Data.DinosaurCardCount.Sum());

        // 6-13: the inventory; each slot is filled from its switch list.
        Step(w, 6);
        Assert.True(World.Visible("cardinventorypanel/root/closebtn"));
        for (int slot = 0; slot < 3; slot++)
        {
            // Slot s uses steps 7 + 2s to open the switch popup and 8 + 2s to pick its card: slot
            // 2 uses 11 and 12.
            Step(w, 7 + 2 * slot);
            Assert.True(World.Visible("cardinventorypanel/switchpopup"));
            Step(w, 8 + 2 * slot);
            Assert.False(World.Visible("cardinventorypanel/switchpopup"));
            Assert.True(World.Visible("cardinventorypanel/root/mycard/slot" + slot + "/card"));
        }
        // All three slots hold different cards.
        Assert.Equal(3, World.Data.DinosaurCardSlot.Where(id => id >= 0).Distinct().Count());
        Step(w, 13);
        Assert.False(World.Visible("cardinventorypanel"));

        // 14-19: map, level 1, best slot, the fight is won, the reward taken, the map closed.
        Step(w, 14);
        Assert.True(World.Visible("mappanel/closebtn"));
        Step(w, 15);
        Assert.Equal("1", World.Text("preparepanel/top/num"));
        Step(w, 16);
        Step(w, 17);
        // The fight's step already counts as done while the fight runs, so the index reads 18.
        Assert.Equal(18, World.Data.GuideIndex);
        // The fight is given up to 90 s to end.
        WaitFor(w, () => World.Visible("guidepanel/step18/btn"), 90);
        Assert.Equal("3:0", World.Text("gamepanel/ending/mid/score/result"));
        Assert.Equal(1, World.Data.MapIndex);
        Step(w, 18, 2f);
        // Taking the fight's reward brings the coins from 0 to 50.
        Assert.Equal(50, World.Data.Coin);
        Assert.True(World.Visible("mappanel/closebtn"));
        Step(w, 19);
        Assert.False(World.Visible("mappanel"));

        // 20: the arena pointer, no mask, over the menu.
        Assert.True(World.Visible("guidepanel/step20/par"));
        Assert.False(World.Visible("guidepanel/mask"));
        Step(w, 20);
        Assert.True(World.Visible("battlepanel/mid/enemy2"));

        // 21-23: the third opponent, best slot, fight; the guide ends.
        Step(w, 21);
        Assert.Equal(2, Game.EnemyIndex);
        // The opponent's name is shown after a three-character prefix.
        Assert.Equal(World.Data.BattleEnemyName[2], World.Text("preparepanel/top/name").Substring(3));
        Step(w, 22);
        Step(w, 23);
        Assert.Equal(24, World.Data.GuideIndex);
        Assert.False(Game.IsGuiding);
        // The guide panel is gone entirely once the guide ends, not only hidden.
        Assert.Null(World.Find("guidepanel"));
        WaitFor(w, () => World.Visible("gamepanel/ending/mid/btns/confirmbtn"), 90);
        w.Click("gamepanel/ending/mid/btns/confirmbtn", 2f);
        Assert.True(World.Visible("battlepanel/mid"));

        // After a restart the finished guide, map progress and filled slots are kept.
        w.Restart();
        Assert.Equal(24, World.Data.GuideIndex);
        Assert.Equal(1, World.Data.MapIndex);
        Assert.DoesNotContain(-1, World.Data.DinosaurCardSlot);
        Assert.Null(World.Find("guidepanel"));
    }

    /// <summary>
    /// Writes a save at the given step with one copy each of cards 0, 10, …, 70 and slots 0, 10 and
    /// 20, then restarts so the game loads it.
    /// </summary>
    static void SaveAtStep(World w, int step)
    {
        World.Data.GuideIndex = step;
        for (int i = 0; i < 80; i += 10) World.Data.DinosaurCardCount[i] = 1;
        World.Data.DinosaurCardSlot = new System.Collections.Generic.List<int> { 0, 10, 20 };
        w.Restart();
    }

    [Fact]
    public void ArenaStepHidesWhileAnotherScreenIsOpenAndReturnsWithTheMenu()
    {
        using World w = new World();
        SaveAtStep(w, 22);
        // A save at step 22 resumes at step 20, the arena pointer.
        Assert.Equal(20, World.Data.GuideIndex);
        Assert.True(World.Visible("guidepanel/step20/par"));
        Assert.True(Game.IsGuiding);

        foreach (string screen in new[] { "map", "cardinventory", "store" })
        {
            w.Click("menupanel/bottom/" + screen + "btn", 1f);
            Assert.False(World.Visible("guidepanel/step20"));
            Assert.False(World.Visible("guidepanel/step20/par"));
            Assert.True(Game.IsGuiding);
            // The map screen's close button sits at a different path from the other two.
            w.Click(screen == "map" ? "mappanel/closebtn" : screen + "panel/root/closebtn", 1f);
            Assert.True(World.Visible("guidepanel/step20/btn"));
            Assert.True(World.Visible("guidepanel/step20/par"));
        }

        Step(w, 20);
        Assert.Equal(21, World.Data.GuideIndex);
        Assert.True(World.Visible("guidepanel/mask"));
        Assert.True(World.Visible("battlepanel/mid/enemy2"));
    }
}
