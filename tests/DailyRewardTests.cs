/*
 * Drives the lottery, sign-in, daily ad reward, time-limited gift and time-limited card package
 * through a World harness, and checks World.Data fields and the visibility of objects at panel
 * paths. Every test starts from Past, a player past the guide with the two screens that open by
 * themselves closed. Later states are made by writing World.Data fields directly, often setting a
 * stored day to Yesterday, and then opening a screen or restarting. Lottery results are fixed in
 * advance by SeedFor, which reseeds UnityEngine.Random so that the next roll lands in a chosen
 * slot.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using Xunit;

public class DailyRewardTests
{
    /// <summary>
    /// Path prefixes end in a slash, so a child name such as "closebtn" or "times" can be appended
    /// directly.
    /// </summary>
    const string Lottery = "lotterypanel/root/";
    const string SignIn = "signinpanel/root/";
    const string Package = "timelimitedpackagepanel/root/";

    /// <summary>A player past the guide, with the sign-in and lottery screens that open by themselves closed.</summary>
    static World Past()
    {
        World w = new World();
        // World is disposable and the caller only gets it back on success, so any failure during
        // setup disposes it here before the exception is rethrown.
        try
        {
            // The lottery and sign-in screens open by themselves once the guide is over, so both
            // are closed to leave the menu free.
            w.PastGuide();
            w.Click(Lottery + "closebtn");
            w.Click(SignIn + "closebtn");
            return w;
        }
        catch
        {
            w.Dispose();
            throw;
        }
    }

    /// <summary>Swipes the open pack, taps through its eight cards and confirms the list.</summary>
    static void OpenPack(World w)
    {
        w.Wait(1);
        w.Run("swipe 300");
        w.Wait(2.5f);
        // Eight taps on the mask, each given 1.1 s before the next, step through the pack's cards;
        // only then does the list with its confirm button come up.
        for (int i = 0; i < 8; i++) w.Click("openpackagepanel/root/mask", 1.1f);
        w.Click("openpackagepanel/list/confirmbtn");
    }

    /// <summary>
    /// Setting a stored *Time field to this day-of-year makes the game treat the saved counters as
    /// belonging to an earlier day.
    /// </summary>
    static int Yesterday => DateTime.Now.AddDays(-1).DayOfYear;

    /// <summary>Seeds Random so that the next draw's roll falls in the given slot of LotteryRatio.</summary>
    static void SeedFor(int slot)
    {
        float[] r = World.Data.LotteryRatio;
        // Tries seeds 0, 1, 2 and so on, drawing one value in [0, 1] for each, until the value
        // falls in the slot's range; the loop has no other exit.
        for (int seed = 0; ; seed++)
        {
            Random.InitState(seed);
            float v = Random.Range(0f, 1f);
            // LotteryRatio is read as cumulative upper bounds: with bounds 0.1 and 0.3, slot 1
            // accepts 0.1 <= v < 0.3 and slot 0 accepts v < 0.1. Reseeding with the found seed
            // rewinds the generator, so the next draw from Random repeats v.
            if (v < r[slot] && (slot == 0 || v >= r[slot - 1])) { Random.InitState(seed); return; }
        }
    }

    /// <summary>
    /// Returns the index of the one active child among path+"0" to path+"9"; Single throws when
    /// none or more than one is active, so this also proves exactly one highlight is lit.
    /// </summary>
    static int Active(string path) => Enumerable.Range(0, 10).Single(i => World.Find(path + i).activeSelf);

    [Fact]
    public void LotteryDrawFromMenuSpinsAndPays()
    {
        using World w = Past();
        int before = World.Data.Coin;
        w.Click("menupanel/mid/lotterybtn");
        // A new day shows all ten draws left.
        Assert.Equal("10/10", World.Text(Lottery + "times"));
        // Slot 1 is the one worth 1500 coins.
        SeedFor(1);
        // A wait of 0 lets the count be read before any time passes.
        w.Click(Lottery + "drawbtn", 0);
        // the day's first draw is free: it starts at once, with no ad to wait for
        Assert.Equal("9/10", World.Text(Lottery + "times"));
        // Eight seconds covers the spin and the payout.
        w.Wait(8);
        Assert.Equal(1, Active(Lottery + "select/select"));
        Assert.Equal(1, Active(Lottery + "reward/reward"));
        Assert.Equal(before + 1500, World.Data.Coin);
    }

    [Fact]
    public void LotteryRulesSlotsAdsLimitCloseAndNewDay()
    {
        using World w = Past();
        // past the day's first, free draw (slot 1, 1500 coins)
        World.Data.LotteryTime = DateTime.Now.DayOfYear;
        // Nine left and FreeLottery false is the state just after the day's free draw.
        World.Data.LotteryTimes = 9;
        World.Data.FreeLottery = false;
        // Coins indexed by slot; the slots holding 0 pay a card pack instead, which the check on
        // opened below confirms for even slots under 8.
        int[] coins = { 0, 1500, 0, 300, 0, 700, 0, 400, 1000, 500 };
        w.Click("menupanel/mid/lotterybtn");
        // The icon on the draw button marks a paid draw; after the new day at the end of this test
        // it is hidden again.
        Assert.True(World.Visible(Lottery + "drawbtn/icon"));
        int left = 9;
        // Slot 1 is skipped because the free draw took it; the nine remaining slots use the nine
        // draws left.
        foreach (int slot in new[] { 0, 2, 3, 4, 5, 6, 7, 8, 9 })
        {
            int before = World.Data.Coin;
            // left is the count expected once this draw's ad has answered.
            left--;
            SeedFor(slot);
            w.Click(Lottery + "drawbtn", 0);
            // a paid draw waits for the ad's answer
            Assert.Equal(left + 1, World.Data.LotteryTimes);
            w.Wait(0.5f);
            Assert.Equal(left, World.Data.LotteryTimes);
            // Pressing close during the spin leaves the lottery screen up.
            w.Click(Lottery + "closebtn");
            Assert.True(World.Visible(Lottery + "drawbtn"));
            w.Wait(7);
            Assert.Equal(slot, Active(Lottery + "select/select"));
            Assert.Equal(slot, Active(Lottery + "reward/reward"));
            Assert.Equal(before + coins[slot], World.Data.Coin);
            bool opened = World.Visible("openpackagepanel/root");
            // A pack opens exactly for slots 0, 2, 4 and 6; slot 8 is even but pays coins.
            // OpenPack clears the pack screen so the next draw starts on the lottery screen.
            Assert.Equal(slot % 2 == 0 && slot < 8, opened);
            if (opened) OpenPack(w);
        }
        Assert.Equal("0/10", World.Text(Lottery + "times"));
        // With no draws left, a press followed by 3 s of waiting changes nothing and opens no
        // pack.
        w.Click(Lottery + "drawbtn", 3);
        Assert.Equal(0, World.Data.LotteryTimes);
        Assert.False(World.Visible("openpackagepanel"));

        w.Click(Lottery + "closebtn");
        // Moving the saved day back by one and reopening restores ten draws and the free draw.
        World.Data.LotteryTime = Yesterday;
        w.Click("menupanel/mid/lotterybtn");
        Assert.Equal("10/10", World.Text(Lottery + "times"));
        Assert.False(World.Visible(Lottery + "drawbtn/icon"));
    }

    [Fact]
    public void SignInTodaysTileClaimsDayOnePack()
    {
        using World w = Past();
        w.Click("menupanel/mid/signbtn");
        w.Click(SignIn + "items/day1");
        Assert.True(World.Visible("signinpanel/popup"));
        // Claiming from the day's tile gives the single reward, without the doubled part.
        Assert.False(World.Visible("signinpanel/popup/reward/double"));
        w.Click("signinpanel/popup/confirmbtn");
        // The sprite of the pack that comes up shows which day's pack was granted.
        Assert.Equal("package_bg_1", World.Find("openpackagepanel/root/pack").GetComponent<Image>().sprite.name);
        Assert.True(World.Visible(SignIn + "items/day1/mask"));
        Assert.Equal(1, World.Data.SignInRewardTimes);
        Assert.Equal(DateTime.Now.DayOfYear, World.Data.SignInRewardTime);
    }

    [Fact]
    public void SignInRulesDoublePacksTipsCoinsOneADayAndNewWeek()
    {
        using World w = Past();
        w.Click("menupanel/mid/signbtn");
        w.Click(SignIn + "items/day3");
        // A tile past today's is refused with a tip and no popup.
        Assert.Equal("未到领取时间!", World.Tip());
        Assert.False(World.Visible("signinpanel/popup"));

        // doubled by the ad: a second pack after the first one closes, then no more
        w.Click(SignIn + "gainbtn");
        Assert.True(World.Visible("signinpanel/popup/reward/double"));
        w.Click("signinpanel/popup/confirmbtn");
        OpenPack(w);
        Assert.True(World.Visible("openpackagepanel/root"));
        OpenPack(w);
        Assert.False(World.Visible("openpackagepanel"));

        // one claim a day
        w.Click(SignIn + "confirmbtn");
        w.Click(SignIn + "gainbtn");
        w.Click(SignIn + "items/day2");
        Assert.False(World.Visible("signinpanel/popup"));
        Assert.Equal(1, World.Data.SignInRewardTimes);

        // days 3 to 6 pay coins, the ad doubles them
        int[] pay = { 400, 500, 700, 1000 };
        // day is the number of days already claimed, so the loop claims tiles three to six;
        // pay[day - 2] is each tile's coins.
        for (int day = 2; day < 6; day++)
        {
            w.Click(SignIn + "closebtn");
            World.Data.SignInRewardTime = Yesterday;
            World.Data.SignInRewardTimes = day;
            w.Click("menupanel/mid/signbtn");
            int before = World.Data.Coin;
            // Even days claim with confirmbtn for the plain amount, odd days with gainbtn for
            // double: day 3 pays 500 × (3 % 2 + 1) = 1000.
            w.Click(SignIn + (day % 2 == 0 ? "confirmbtn" : "gainbtn"));
            w.Click("signinpanel/popup/confirmbtn");
            Assert.Equal(before + pay[day - 2] * (day % 2 + 1), World.Data.Coin);
            Assert.False(World.Visible("openpackagepanel"));
        }

        // after the seventh day a new week starts on the next day
        w.Click(SignIn + "closebtn");
        World.Data.SignInRewardTime = Yesterday;
        // Seven claimed and the last claim a day ago wraps to a new week: day seven is unmasked
        // and day one opens its popup again.
        World.Data.SignInRewardTimes = 7;
        w.Click("menupanel/mid/signbtn");
        Assert.False(World.Visible(SignIn + "items/day7/mask"));
        w.Click(SignIn + "items/day1");
        Assert.True(World.Visible("signinpanel/popup"));
    }

    [Fact]
    public void DailyRewardPressPlaysAdAndPays300()
    {
        using World w = Past();
        int before = World.Data.Coin;
        w.Click("menupanel/mid/dailyrewardbtn");
        // One press pays 300, closes the panel and counts one of the day's five.
        w.Click("dailyrewardpanel/root/gainbtn");
        Assert.Equal(before + 300, World.Data.Coin);
        Assert.False(World.Visible("dailyrewardpanel"));
        Assert.Equal(1, World.Data.DailyRewardTimes);
    }

    [Fact]
    public void DailyRewardFifthPaysBonusThenButtonHiddenUntilNextDay()
    {
        using World w = Past();
        World.Data.DailyRewardTime = DateTime.Now.DayOfYear;
        // Four taken today leaves the fifth as the next press.
        World.Data.DailyRewardTimes = 4;
        int before = World.Data.Coin;
        w.Click("menupanel/mid/dailyrewardbtn");
        // Four of the five progress steps are shown, one per press already taken.
        Assert.Equal(4, Enumerable.Range(1, 5).Count(s => World.Visible("dailyrewardpanel/root/progress/step" + s)));
        w.Click("dailyrewardpanel/root/gainbtn");
        // the fifth pays 3000 on top of its 300
        Assert.Equal(before + 3300, World.Data.Coin);
        // After the fifth press the menu button is hidden.
        Assert.False(World.Visible("menupanel/mid/dailyrewardbtn"));

        // A restart on the same day keeps it hidden.
        w.Restart();
        Assert.False(World.Visible("menupanel/mid/dailyrewardbtn"));
        World.Data.DailyRewardTime = Yesterday;
        // A restart with yesterday's date shows the button again; the lottery and sign-in screens
        // open by themselves after it, so both are closed first.
        w.Restart();
        w.Click(Lottery + "closebtn");
        w.Click(SignIn + "closebtn");
        w.Click("menupanel/mid/dailyrewardbtn");
        // The new day starts the progress over, with no steps shown.
        Assert.False(World.Visible("dailyrewardpanel/root/progress/step1"));

        // with five taken today, a press plays no ad and pays nothing
        World.Data.DailyRewardTimes = 5;
        before = World.Data.Coin;
        // The count is set to five while the panel is open, so this press pays nothing and leaves
        // the panel up.
        w.Click("dailyrewardpanel/root/gainbtn", 1);
        Assert.Equal(before, World.Data.Coin);
        Assert.True(World.Visible("dailyrewardpanel/root/gainbtn"));
    }

    [Fact]
    public void TimeLimitedGiftPaysThousandSavedAtOnceAndHidesForAnHour()
    {
        using World w = Past();
        int before = World.Data.Coin;
        w.Click("menupanel/mid/timelimitedbtn");
        // The gift pays 1000, then closes its panel and hides its menu button.
        w.Click("timelimitedgiftpanel/root/gainbtn");
        Assert.Equal(before + 1000, World.Data.Coin);
        Assert.False(World.Visible("timelimitedgiftpanel"));
        Assert.False(World.Visible("menupanel/mid/timelimitedbtn"));

        w.Boot(); // no quit: only what the gift saved itself
        Assert.Equal(before + 1000, World.Data.Coin);
        Assert.False(World.Visible("menupanel/mid/timelimitedbtn"));
        // The button stays hidden for an hour from the claim: 59 minutes keeps it hidden, 61
        // brings it back.
        World.Data.TimeLimitedGiftTime = DateTime.Now.AddMinutes(-59);
        w.Restart();
        Assert.False(World.Visible("menupanel/mid/timelimitedbtn"));
        World.Data.TimeLimitedGiftTime = DateTime.Now.AddMinutes(-61);
        w.Restart();
        Assert.True(World.Visible("menupanel/mid/timelimitedbtn"));
    }

    [Fact]
    public void TimeLimitedPackageFirstPackOpensAfterOneAd()
    {
        using World w = Past();
        // Sixty seconds online is enough for the first pack, whose lock is hidden.
        World.Data.OnlineTotalTime = 60;
        w.Click("menupanel/mid/limitcardpackagebtn");
        Assert.False(World.Visible(Package + "lock"));
        w.Click(Package + "gainbtn");
        Assert.True(World.Visible("openpackagepanel/root"));
        // TimeLimitedPackageTimes counts ads per pack, index 0 being the first pack.
        Assert.Equal(1, World.Data.TimeLimitedPackageTimes[0]);
        // a gained pack no longer lights the menu's red dot
        Assert.Equal(new[] { true, false, false }, World.Data.TimeLimitedPackageIsGained);
    }

    [Fact]
    public void TimeLimitedPackageRulesUnlockAdsCompleteCountdownAndNewDay()
    {
        using World w = Past();
        // Enough online time for the first pack but not for the second, which needs 180.
        World.Data.OnlineTotalTime = 100;
        w.Click("menupanel/mid/limitcardpackagebtn");
        // the countdown runs to midnight
        TimeSpan left = TimeSpan.Parse(World.Text(Package + "timer"));
        // The timer text parses as a TimeSpan and must be within 3 s of the time to midnight; the
        // modulo of 86400 s keeps a one-day difference from failing.
        Assert.InRange((DateTime.Today.AddDays(1) - DateTime.Now - left).TotalSeconds % 86400, -3, 3);
        w.Wait(2.1f);
        // After 2.1 s the text is exactly 2 s lower, as it shows whole seconds.
        Assert.Equal(left - TimeSpan.FromSeconds(2), TimeSpan.Parse(World.Text(Package + "timer")));
        int[] bars = { 1, 2, 4 };
        // Selecting packs 3, 2 and 1 shows 4, 2 and 1 progress bases, the number of ads each pack
        // needs.
        for (int i = 2; i >= 0; i--)
        {
            w.Click(Package + "btn" + (i + 1));
            Assert.Equal(bars[i], Enumerable.Range(1, 4).Count(s => World.Visible(Package + "progressbase/base" + s)));
        }
        w.Click(Package + "btn2");
        Assert.True(World.Visible(Package + "lock"));
        Assert.Equal("累计在线3分钟可抽取", World.Text(Package + "lock/locktext"));
        // While locked, a press changes no count.
        w.Click(Package + "gainbtn", 1);
        Assert.Equal(0, World.Data.TimeLimitedPackageTimes[1]);

        // unlocks while open once the online time reaches three minutes
        World.Data.OnlineTotalTime = 180;
        // The lock lifts on the open screen within about a second, with no reopening needed.
        w.Wait(1.1f);
        Assert.False(World.Visible(Package + "lock"));
        w.Click(Package + "gainbtn");
        Assert.Equal(1, World.Data.TimeLimitedPackageTimes[1]);
        // One of the second pack's two ads lights only its first bar and opens no pack.
        Assert.Equal(new[] { true, false }, new[] { 1, 2 }.Select(b => World.Find(Package + "progress/bar" + b).GetComponent<Image>().enabled));
        Assert.False(World.Visible("openpackagepanel"));

        // a complete pack ignores the button
        World.Data.TimeLimitedPackageTimes[1] = 2;
        w.Click(Package + "gainbtn", 1);
        Assert.Equal(2, World.Data.TimeLimitedPackageTimes[1]);
        Assert.False(World.Visible("openpackagepanel"));

        // a new day resets the counts
        w.Click(Package + "closebtn");
        World.Data.TimeLimitedPackageTime = Yesterday;
        // 300 s online unlocks every pack, so the reset counts can be checked for all three.
        World.Data.OnlineTotalTime = 300;
        w.Click("menupanel/mid/limitcardpackagebtn");
        Assert.Equal(new int[3], World.Data.TimeLimitedPackageTimes);

        // the ad counts for the pack it was asked for, even when another is picked before it answers
        w.Click(Package + "btn3");
        // StandIn.Click presses without waiting, so btn1 is picked before the ad answers 0.5 s
        // later; the ad still counts for pack 3, which needs four ads and so opens no pack.
        StandIn.Click(World.Find(Package + "gainbtn"));
        StandIn.Click(World.Find(Package + "btn1"));
        w.Wait(0.5f);
        Assert.Equal(new[] { 0, 0, 1 }, World.Data.TimeLimitedPackageTimes);
        Assert.False(World.Visible("openpackagepanel"));
    }
}
