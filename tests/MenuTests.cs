/*
 * Checks the main menu: the card deck's swipe and its count, slot and fury marks, red dots, the
 * idle finger, screens that open by themselves, channel-dependent buttons, saving on quit and
 * pause, rollback of guide progress on restart, banner requests and quitting by key. Most tests
 * write World.Data, then Restart or Boot to see what the game loads. Calls that go to Android show
 * up as console output, which Log captures by swapping Console.Out for the duration of an action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// activeSelf reads the object's own flag, whatever its parents are doing.
    /// </summary>
    static bool Active(string path) => World.Find(path).activeSelf;

    /// <summary>Runs the action with Debug.Log (standard output) captured.</summary>
    static string Log(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        // The finally restores the previous writer even when the action throws.
        try { action(); } finally { Console.SetOut(old); }
        return log.ToString();
    }

    /// <summary>
    /// Counts occurrences by splitting: "a x b x" split on "x" gives three parts, so two.
    /// </summary>
    static int Count(string text, string what) => text.Split(what).Length - 1;

    [Fact]
    public void DeckSwipesOnLongDragSnapsBackOnShortAndShowsCountSlotAndFury()
    {
        using World w = new World();
        w.PastGuide();
        World.Data.DinosaurCardCount[76] = 10;
        // Card 75 is placed first in the slots, so it should carry slot 0's mark.
        World.Data.DinosaurCardSlot = new List<int> { 75, 5, 10 };
        w.Restart();
        string card1 = "menupanel/mid/handle/card1", card2 = "menupanel/mid/handle/card2";
        // The deck opens on card 76, with its count of 10 and the fury mark; next to it, card 75
        // shows slot 0's sprite.
        Assert.Equal(World.Data.DinosaurDatas[76].Card.name, World.Sprite(card1));
        Assert.Equal("x10", World.Text("menupanel/mid/value/count"));
        Assert.True(Active(card1 + "/furymode"));
        Assert.False(Active(card1 + "/slot"));
        Assert.Equal(World.Data.DinosaurDatas[75].Card.name, World.Sprite(card2));
        Assert.True(Active(card2 + "/slot"));
        Assert.Equal(UIManager.Get().UIData.UI_Card_Slot[0].name, World.Sprite(card2 + "/slot"));
        Assert.False(Active(card2 + "/furymode"));

        // A 99-pixel drag snaps the card back to its place and leaves the count alone.
        w.Run("drag " + World.Path_(card1) + " 99 0");
        Assert.Equal(Vector2.zero, World.Find(card1).GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal("x10", World.Text("menupanel/mid/value/count"));

        // A drag of 100 swipes: the front card moves behind the other and shows a new card with
        // its own count.
        w.Run("drag " + World.Path_(card1) + " 100 0");
        Assert.Equal("x3", World.Text("menupanel/mid/value/count"));
        Assert.Equal(0, World.Find(card1).transform.GetSiblingIndex());
        Assert.Equal(0f, World.Find(card2).transform.localPosition.x);
        Assert.Equal(World.Data.DinosaurDatas[70].Card.name, World.Sprite(card1));
        Assert.False(Active(card1 + "/slot"));
        Assert.False(Active(card1 + "/furymode"));
        // A drag the other way swipes as well.
        w.Run("drag " + World.Path_(card2) + " -150 0");
        Assert.Equal(World.Data.DinosaurDatas[65].Card.name, World.Sprite(card2));

        // Three kinds show the deck, two hide it.
        World.Data.DinosaurCardCount = new int[80];
        World.Data.DinosaurCardCount[1] = World.Data.DinosaurCardCount[2] = World.Data.DinosaurCardCount[3] = 1;
        // The UpdateCard notification makes the menu redraw from the changed counts without a
        // restart.
        UINotify.Get().SendNotification(UIEvent.UpdateCard);
        Assert.True(World.Visible("menupanel/mid/handle") && World.Visible("menupanel/mid/value"));
        World.Data.DinosaurCardCount[3] = 0;
        UINotify.Get().SendNotification(UIEvent.UpdateCard);
        Assert.False(World.Visible("menupanel/mid/handle") || World.Visible("menupanel/mid/value") || World.Visible("menupanel/mid/cards"));
    }

    [Fact]
    public void RedDotsFollowLotterySignInPackageTimeAndCoins()
    {
        using World w = new World();
        // A new player has the lottery, sign-in and card-pack dots lit, and the sign-in screen
        // stays shut during the guide.
        Assert.True(Active("menupanel/mid/lotterybtn/redpoint"));
        Assert.True(Active("menupanel/mid/signbtn/redpoint"));
        Assert.False(Active("menupanel/mid/limitcardpackagebtn/redpoint"));
        Assert.True(Active("menupanel/bottom/cardpackagebtn/redpoint"));
        Assert.False(World.Visible("signinpanel/root"));

        World.Data.GuideIndex = 24;
        World.Data.LotteryTime = DateTime.Now.DayOfYear;
        World.Data.LotteryTimes = 0;
        World.Data.SignInRewardTime = DateTime.Now.DayOfYear;
        World.Data.Coin = 99;
        // Past the guide, with the lottery used up and sign-in done today, 99 coins and 60 s
        // online.
        World.Data.OnlineTotalTime = 60;
        w.Restart();
        Assert.False(Active("menupanel/mid/lotterybtn/redpoint"));
        Assert.False(Active("menupanel/mid/signbtn/redpoint"));
        Assert.True(Active("menupanel/mid/limitcardpackagebtn/redpoint"));
        // The card-pack dot needs 100 coins; with 100 set below it lights again.
        Assert.False(Active("menupanel/bottom/cardpackagebtn/redpoint"));
        // Only the pending package screen opens by itself.
        Assert.True(World.Visible("timelimitedpackagepanel/root"));
        Assert.False(World.Visible("signinpanel/root") || World.Visible("lotterypanel/root"));

        // Once all three packs are gained their dot goes out.
        World.Data.TimeLimitedPackageIsGained = new[] { true, true, true };
        World.Data.Coin = 100;
        UINotify.Get().SendNotification(UIEvent.UpdateRedPoint);
        Assert.False(Active("menupanel/mid/limitcardpackagebtn/redpoint"));
        Assert.True(Active("menupanel/bottom/cardpackagebtn/redpoint"));
    }

    [Fact]
    public void FingerShowsOnMapButtonAfter30SecondsWithoutInput()
    {
        using World w = new World();
        w.PastGuide();
        string finger = "menupanel/bottom/mapbtn/finger";
        // Fifteen seconds idle shows no finger.
        w.Wait(15);
        Assert.False(World.Visible(finger));
        w.Run("swipe 10");
        // The swipe starts the idle time over: 29 s later there is still no finger, 30.5 s later
        // there is.
        w.Wait(29);
        Assert.False(World.Visible(finger));
        w.Wait(1.5f);
        Assert.True(World.Visible(finger));
        w.Run("swipe 10");
        // Any input hides the finger again.
        Assert.False(World.Visible(finger));
    }

    [Fact]
    public void PendingScreensOpenOnceOnComingBackPastStep24()
    {
        using World w = new World();
        w.PastGuide();
        Assert.True(World.Visible("signinpanel/root") && World.Visible("lotterypanel/root"));
        Assert.False(World.Visible("timelimitedpackagepanel/root"));
        w.Click("signinpanel/root/closebtn");
        w.Click("lotterypanel/root/closebtn");
        Assert.False(World.Visible("signinpanel/root") || World.Visible("lotterypanel/root"));
        w.Click("menupanel/bottom/mapbtn");
        Assert.True(World.Visible("mappanel/closebtn"));
        w.Click("mappanel/closebtn");
        // Closing the two screens claims nothing, so returning from the map opens both again.
        Assert.True(World.Visible("signinpanel/root") && World.Visible("lotterypanel/root"));
    }

    [Fact]
    public void ChannelDecidesMoreGamesAndContact()
    {
        using (World w = new World())
        {
            // A default world has no channel: more games is hidden, contact is shown.
            Assert.Equal(ChannelType.ChannelType_Nothing, AdManager.Get().CurrentChannel);
            Assert.False(World.Visible("menupanel/mid/moregamesbtn"));
            Assert.True(World.Visible("menupanel/mid/contactus"));
        }
        using (World w = new World("3"))
        {
            Assert.True(World.Visible("menupanel/mid/contactus"));
            // With "3" the more-games button goes out to Android, as the captured log shows.
            Assert.Contains("[Android] MoreGames", Log(() => w.Click("menupanel/mid/moregamesbtn")));
        }
        using (World w = new World("6"))
        {
            // With "6" both buttons are hidden.
            Assert.False(World.Visible("menupanel/mid/moregamesbtn"));
            Assert.False(World.Visible("menupanel/mid/contactus"));
        }
    }

    [Fact]
    public void QuitAndPauseSaveEveryFieldAndNextStartLoadsThem()
    {
        // Seeding before the world is built fixes the head and name it picks.
        UnityEngine.Random.InitState(7);
        using World w = new World();
        string head = World.Sprite("menupanel/top/namebase/namebar/head");
        string name = World.Text("menupanel/top/namebase/namebar/name");
        DataManager d = World.Data;
        // A fixed gift time checks that a full DateTime loads back exactly.
        DateTime gift = new DateTime(2020, 5, 6, 7, 8, 9);
        d.GuideIndex = 30; d.Coin = 777; d.StoreRefreshTime = DateTime.Now.DayOfYear; d.StoreRefreshTimes = 3;
        d.StoreCardId = new[] { 1, 2, 3, 4 }; d.StoreCardSoldOut = new[] { true, false, true, false };
        d.LotteryTime = DateTime.Now.DayOfYear; d.LotteryTimes = 4; d.FreeLottery = false; d.TimeLimitedGiftTime = gift;
        d.TimeLimitedPackageTime = 12; d.TimeLimitedPackageTimes = new[] { 1, 2, 3 };
        d.TimeLimitedPackageIsGained = new[] { true, true, false }; d.OnlineTotalTime = 100;
        d.DailyRewardTime = DateTime.Now.DayOfYear; d.DailyRewardTimes = 2; d.SignInRewardTime = DateTime.Now.DayOfYear; d.SignInRewardTimes = 5;
        d.DinosaurCardCount[7] = 9; d.DinosaurCardCount[8] = 1; d.DinosaurCardCount[9] = 2;
        d.DinosaurCardSlot = new List<int> { 7, 8, 9 }; d.MapIndex = 42; d.BattleRewardProgress = 3;
        d.FirstBattle = false; d.BattleEnemyState[1] = true; d.BattleEnemyDifficulty[2] = 2; d.BattleEnemyHead[3] = 99;
        d.BattleEnemyName[4] = "x"; d.BattleEnemyReward[0] = 500; d.BattleEnemyPower[1] = 4321;
        d.BattleEnemyCardId[2] = new[] { 5, 6, 7 }; d.BattleEnemyCardCount[3] = new[] { 2, 3, 4 };
        w.Restart();
        d = World.Data;
        Assert.Equal(head, World.Sprite("menupanel/top/namebase/namebar/head"));
        Assert.Equal(name, World.Text("menupanel/top/namebase/namebar/name"));
        Assert.Equal((30, 777, 3, 4, false), (d.GuideIndex, d.Coin, d.StoreRefreshTimes, d.LotteryTimes, d.FreeLottery));
        Assert.Equal(new[] { 1, 2, 3, 4 }, d.StoreCardId);
        Assert.Equal(new[] { true, false, true, false }, d.StoreCardSoldOut);
        Assert.Equal((gift, 12, 2, 5), (d.TimeLimitedGiftTime, d.TimeLimitedPackageTime, d.DailyRewardTimes, d.SignInRewardTimes));
        Assert.Equal(new[] { 1, 2, 3 }, d.TimeLimitedPackageTimes);
        Assert.Equal(new[] { true, true, false }, d.TimeLimitedPackageIsGained);
        // The check allows 110 to 130, so the stored online time grows between the write and the
        // load.
        Assert.InRange(d.OnlineTotalTime, 110, 130);
        Assert.Equal((9, 2), (d.DinosaurCardCount[7], d.DinosaurCardCount[9]));
        Assert.Equal(new List<int> { 7, 8, 9 }, d.DinosaurCardSlot);
        Assert.Equal((42, 3, false, true, 2, 99, "x", 500, 4321), (d.MapIndex, d.BattleRewardProgress, d.FirstBattle,
            d.BattleEnemyState[1], d.BattleEnemyDifficulty[2], d.BattleEnemyHead[3], d.BattleEnemyName[4], d.BattleEnemyReward[0], d.BattleEnemyPower[1]));
        Assert.Equal(new[] { 5, 6, 7 }, d.BattleEnemyCardId[2]);
        Assert.Equal(new[] { 2, 3, 4 }, d.BattleEnemyCardCount[3]);

        // Pausing saves too: a start after a pause (and no quit) finds the paused state.
        d.Coin = 555;
        // Pausing alone saves: Boot starts without quitting, and the coins set before the pause
        // come back.
        w.Run("pause");
        w.Boot();
        Assert.Equal(555, World.Data.Coin);
    }

    [Fact]
    public void AFirstStartWhoseNicknameListFailedLoadsItsSaveNextTimeAndPicksAName()
    {
        string folder = StandIn.StreamingAssetsFolder;
        // The streaming-assets folder points at a missing folder only while the first world is
        // built, and is restored in finally, so only that start fails to read the nickname list.
        StandIn.StreamingAssetsFolder = Path.Combine(Path.GetTempPath(), "no-streaming-assets");
        World w;
        try { w = new World(); } finally { StandIn.StreamingAssetsFolder = folder; }
        using (w)
        {
            Assert.Null(World.Data.NickName);
            World.Data.MapIndex = 42;
            // The next start loads the save made without a name and then picks one from the list.
            w.Restart();
            Assert.Equal(42, World.Data.MapIndex);
            Assert.Contains(World.Data.NickName, World.Nicknames());
        }
    }

    [Fact]
    public void QuitInsideTheGuideRollsBackAndNewDayResetsCounters()
    {
        using World w = new World();
        World.Data.GuideIndex = 3; World.Data.Coin = 5000; World.Data.DinosaurCardCount[4] = 2;
        w.Restart();
        // Quitting at step 3 goes back to step 0 with 100 coins and the cards removed.
        Assert.Equal((0, 100, 0), (World.Data.GuideIndex, World.Data.Coin, World.Data.DinosaurCardCount[4]));
        Assert.True(World.Visible("guidepanel/step0/btn") && World.Visible("cardpackagepanel/root/items"));
        World.Data.GuideIndex = 12; World.Data.DinosaurCardCount[4] = 2; World.Data.DinosaurCardSlot = new List<int> { 4, 4, 4 };
        w.Restart();
        // Step 12 goes back to 6: the cards are kept and the slots emptied to -1.
        Assert.Equal((6, 2), (World.Data.GuideIndex, World.Data.DinosaurCardCount[4]));
        Assert.Equal(new List<int> { -1, -1, -1 }, World.Data.DinosaurCardSlot);
        Assert.True(World.Visible("guidepanel/step6/btn"));
        Assert.False(World.Visible("cardpackagepanel"));
        World.Data.GuideIndex = 18;
        w.Restart();
        // Step 18 goes back to 14.
        Assert.Equal(14, World.Data.GuideIndex);
        Assert.True(World.Visible("guidepanel/step14/btn"));
        World.Data.GuideIndex = 23;
        World.Data.StoreRefreshTime = World.Data.LotteryTime = World.Data.SignInRewardTime = DateTime.Now.DayOfYear - 1;
        World.Data.StoreRefreshTimes = 2; World.Data.LotteryTimes = 3; World.Data.FreeLottery = false;
        World.Data.SignInRewardTimes = 7;
        w.Restart();
        DataManager d = World.Data;
        // Step 23 goes back to 20, and counters saved on an earlier day reset: ten store
        // refreshes, ten lottery draws with the free one back, and the seventh sign-in wrapping to
        // zero.
        Assert.Equal(20, d.GuideIndex);
        Assert.Equal((10, true, 10, true, 0), (d.StoreRefreshTimes, d.StoreRefresh, d.LotteryTimes, d.FreeLottery, d.SignInRewardTimes));
    }

    [Fact]
    public void BannerIsAskedFromLoadingEvery20SecondsUntilOneShows()
    {
        World w = null;
        // The world is built inside Log so requests made while loading are captured; 45 s spans
        // more than two 20 s periods, yet only one request is expected.
        string log = Log(() => { w = new World(); w.Wait(45); });
        using (w)
        {
            Assert.Equal(1, Count(log, "[Android] PlayBanner"));
            log = Log(() =>
            {
                // The closed message is sent to the AdManager object, and 60 s later exactly one
                // more request is logged.
                GameObject.Find("AdManager").SendMessage("OnBannerClosed");
                w.Wait(20);
                w.Wait(40);
            });
            Assert.Equal(1, Count(log, "[Android] PlayBanner"));
        }
    }

    [Fact]
    public void EscapeOrBackspaceQuitsThroughAndroidAndSaves()
    {
        using World w = new World();
        w.PastGuide();
        World.Data.Coin = 4321;
        // Escape quits through Android and saves; Boot then starts without quitting, so the coins
        // come from that save.
        Assert.Contains("[Android] Quit", Log(() => w.Run("key escape")));
        w.Boot();
        Assert.Equal(4321, World.Data.Coin);
        World.Data.Coin = 1234;
        Assert.Contains("[Android] Quit", Log(() => w.Run("key backspace")));
        w.Boot();
        Assert.Equal(1234, World.Data.Coin);
    }
}
