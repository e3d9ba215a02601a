/*
 * Checks the card screens through World: buying and opening card packs, the inventory's slots,
 * quality filters, detail and recycling, and the daily store with its limited refreshes. Tests
 * read and set the shared DataManager through D between clicks, and find list entries by the
 * sprite of the card they show. OpenPack opens the pack view directly with chosen card ids, so
 * each reveal, delay and sale can be checked card by card; Tap and Item do the same for the
 * inventory and switch lists.
 */
using System;
using System.Linq;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CardScreenTests
{
    const string Grid = "cardinventorypanel/root/scrollview/viewport/content";
    const string Switch = "cardinventorypanel/switchpopup/scrollview/viewport/content";
    const string Op = "openpackagepanel/root/", Pop = "openpackagepanel/popup/", Rc = "cardinventorypanel/recycle/", It = "storepanel/root/items/item";
    const string Dt = "cardinventorypanel/detail/", F = "cardinventorypanel/root/btnscrollview/viewport/content/filter";

    static DataManager D => World.Data;

    static void Tap(World w, string list, int id)
    {
        // Clicks the entry's card child, then lets 0.5 s pass before the caller checks the result.
        StandIn.Click(Item(list, id).Find("card").gameObject);
        w.Wait(0.5f);
    }

    static Transform Item(string list, int id) =>
        World.Find(list).transform.Cast<Transform>().First(t => t.Find("card").GetComponent<Image>().sprite == D.DinosaurDatas[id].Card);

    /// <summary>
    /// Shown returning this sprite means the current card is still face down.
    /// </summary>
    static Sprite Back => UIManager.Get().UIData.UI_CardBack;

    static Sprite Shown() => World.Find(Op + "card1").GetComponent<Image>().sprite;

    /// <summary>Opens the pack on these cards as Buy does, and swipes it open.</summary>
    static void OpenPack(World w, params int[] ids)
    {
        UIManager.Get().CreateView(UI_Type_Enum.E_OpenPackage);
        // The notification carries pack type 0 and the card ids in reveal order.
        UINotify.Get().SendNotification(UIEvent.OpenPackage, 0, ids);
        // 0.7 s passes the 0.6 s before which a swipe is ignored, and 200 px is over the 150 px a
        // swipe must exceed.
        w.Wait(0.7f);
        w.Run("swipe 200");
        w.Wait(2.5f);
    }

    [Fact]
    public void CardPackageBuyPaysThePriceAndOpensThePack()
    {
        using World w = new World();
        w.PastGuide();
        w.Click("menupanel/bottom/cardpackagebtn");
        w.Click("cardpackagepanel/root/items/item2");
        Assert.Equal("您确定花费200钻石购买豪华卡包吗?", World.Text("cardpackagepanel/popup/text"));
        w.Click("cardpackagepanel/popup/confirmbtn");
        // Package 2 costs 200, so 100000 falls to 99800.
        Assert.Equal(99800, D.Coin);
        Assert.Equal("99,800", World.Text("menupanel/top/goldbar/gold"));
        Assert.Equal("购买成功!", World.Tip());
        Assert.False(World.Visible("cardpackagepanel/popup"));
        Assert.True(World.Visible(Op + "card1"));
    }

    [Fact]
    public void CardPackageNeedsTheCoinsAndEveryPackHoldsItsGuaranteedCard()
    {
        using World w = new World();
        w.PastGuide(coin: 200);
        w.Click("menupanel/bottom/cardpackagebtn");
        w.Click("cardpackagepanel/root/items/item3");
        // With 200 coins package 3 is refused with a tip and no popup, while package 2, at exactly
        // 200, is offered.
        Assert.Equal("钻石不足!", World.Tip());
        Assert.False(World.Visible("cardpackagepanel/popup"));
        Assert.Equal(200, D.Coin);
        w.Click("cardpackagepanel/root/items/item2");
        Assert.True(World.Visible("cardpackagepanel/popup"));

        for (int seed = 0; seed < 30; seed++)
        {
            for (int p = 0; p < 4; p++)
            {
                // Reseeding before each package gives every package the same 30 starting states.
                Random.InitState(seed);
                int[] reward = D.GetCardPackageReward(p);
                Assert.Equal(8, reward.Length);
                Assert.All(reward, id => Assert.InRange(id, 0, 79));
                // Package 3 holds at least one id of 58 or above; the others at least one from 37
                // to 52.
                Assert.Contains(reward, id => p == 3 ? id >= 58 : id >= 37 && id <= 52);
            }
        }
    }

    [Fact]
    public void OpenPackageRevealsEightCardsOnTapsThenListsThem()
    {
        using World w = new World();
        w.PastGuide();
        int owned = D.DinosaurCardCount.Sum();
        w.Click("menupanel/bottom/cardpackagebtn");
        w.Click("cardpackagepanel/root/items/item1");
        w.Click("cardpackagepanel/popup/confirmbtn");
        w.Run("swipe 200");
        w.Wait(3);
        for (int i = 1; i <= 8; i++)
        {
            // The counter shows the one-based number of the card about to be revealed.
            Assert.Equal("第" + i + "张", World.Text(Op + "num"));
            w.Click(Op + "mask", 1.5f);
        }
        // All eight drawn cards are added to the owned counts, and the closing list shows all
        // eight.
        Assert.Equal(owned + 8, D.DinosaurCardCount.Sum());
        Assert.Equal(8, Enumerable.Range(1, 8).Count(i => World.Visible("openpackagepanel/list/cards/card" + i)));
        w.Click("openpackagepanel/list/confirmbtn");
        Assert.False(World.Visible("openpackagepanel"));
    }

    [Fact]
    public void PackOpensOnlyOnASwipeOverThe150PxAfter0Point6Seconds()
    {
        using World w = new World();
        w.PastGuide();
        UIManager.Get().CreateView(UI_Type_Enum.E_OpenPackage);
        UINotify.Get().SendNotification(UIEvent.OpenPackage, 1, new[] { 1, 1, 1, 1, 1, 1, 1, 1 });
        // A 300 px swipe right after the view opens is too early and leaves the card face down.
        w.Run("swipe 300");
        w.Wait(3);
        Assert.Equal(Back, Shown());
        Assert.False(World.Visible(Op + "btn"));
        // Swipes of exactly 150 px either way do not open it; 151 px does, here to the left.
        w.Run("swipe 150");
        w.Run("swipe -150");
        w.Wait(3);
        Assert.Equal(Back, Shown());
        w.Run("swipe -151");
        w.Wait(3);
        Assert.Equal(D.DinosaurDatas[1].Card, Shown());
    }

    [Fact]
    public void CardsAboveQuality4ShowTheirBackLonger()
    {
        using World w = new World();
        w.PastGuide();
        OpenPack(w, 1, 37, 36, 1, 1, 1, 1, 1);
        Assert.Equal(D.DinosaurDatas[1].Card, Shown());
        // Card 37 is still face down 0.6 s after the tap and shown 0.3 s later.
        w.Click(Op + "mask", 0.6f);
        Assert.Equal(Back, Shown());
        w.Wait(0.3f);
        Assert.Equal(D.DinosaurDatas[37].Card, Shown());
        w.Wait(0.5f);
        // Card 36 is already face up 0.05 s after its tap.
        w.Click(Op + "mask", 0.05f);
        Assert.Equal(D.DinosaurDatas[36].Card, Shown());
    }

    [Fact]
    public void OpenPackageSellsOnlyFreeDuplicatesWithinTheirCountAndTheAdDoubles()
    {
        using World w = new World();
        w.PastGuide();
        D.DinosaurCardCount[2] = 1;
        D.DinosaurCardCount[3] = 2;
        OpenPack(w, 0, 2, 3, 20, 4, 4, 4, 4);
        // Card 0 is slotted, so it gets no sell button and a cannot-recycle note; card 2 gets none
        // either, card 3 does.
        Assert.False(World.Visible(Op + "btn"));
        Assert.Contains("无法回收上阵卡牌", World.Text(Op + "count"));
        w.Click(Op + "mask", 1);
        Assert.False(World.Visible(Op + "btn"));
        w.Click(Op + "mask", 1);
        Assert.True(World.Visible(Op + "btn"));
        w.Click(Op + "mask", 1);
        // Card 20 has 3 copies, 7 short of the 10 that fury mode needs.
        Assert.Equal("当前卡牌数量：3张，距离狂暴模式还差7张。", World.Text(Op + "count"));
        w.Click(Op + "btn");
        // The sale offers up to 3 copies at 20 each: reduce stops at 1, add stops at 3, for 60.
        Assert.Equal("3张", World.Text(Pop + "count"));
        Assert.Equal("20", World.Text(Pop + "price"));
        w.Click(Pop + "reducebtn");
        Assert.Equal("1", World.Text(Pop + "recyclecount"));
        for (int i = 0; i < 4; i++) w.Click(Pop + "addbtn");
        Assert.Equal("3", World.Text(Pop + "recyclecount"));
        Assert.Equal("60", World.Text(Pop + "price"));
        int coin = D.Coin;
        // The ad sale doubles the price, adding 120, leaves card 20's count at 1 and moves on to
        // the fifth card.
        w.Click(Pop + "adrecyclebtn", 1);
        Assert.Equal(coin + 120, D.Coin);
        Assert.Equal(1, D.DinosaurCardCount[20]);
        Assert.Equal("第5张", World.Text(Op + "num"));
        for (int i = 0; i < 4; i++) w.Click(Op + "mask", 1);
        w.Wait(1);
        Image[] list = World.Find("openpackagepanel/list/cards").GetComponentsInChildren<Image>();
        // The list shows the 7 unsold cards at full scale, and card 20 is not among them.
        Assert.Equal(7, list.Count(c => c.transform.localScale == Vector3.one));
        Assert.DoesNotContain(list.Take(7), c => c.sprite == D.DinosaurDatas[20].Card);
    }

    [Fact]
    public void CardInventoryShowsSlotsAndSwitchListFillsASlot()
    {
        using World w = new World();
        w.PastGuide();
        w.Click("menupanel/bottom/cardinventorybtn");
        Assert.Equal(D.DinosaurDatas[5].Card, World.Find("cardinventorypanel/root/mycard/slot1/card").GetComponent<Image>().sprite);
        Assert.Equal("x3", World.Text("cardinventorypanel/root/mycard/slot1/count"));
        w.Click("cardinventorypanel/root/mycard/slot0/switchbtn");
        Assert.Equal(15, World.Find(Switch).transform.childCount);
        Transform pick = Item(Switch, 75);
        // Each switch entry shows its attack gain over the slot's card, here card 75 against card
        // 0.
        int atk = D.GetDinosaurAttack(75) - D.GetDinosaurAttack(0);
        Assert.Equal("攻击力 " + atk + " ▲", pick.Find("property/atk").GetComponent<Text>().text);
        Tap(w, Switch, 75);
        // Picking card 75 for slot 0 recomputes FightPower, closes the list, and brings card 0
        // back into the grid while card 75 leaves it.
        Assert.Equal(new[] { 75, 5, 10 }, D.DinosaurCardSlot);
        Assert.Equal(D.GetMyPower(), D.FightPower);
        Assert.False(World.Visible("cardinventorypanel/switchpopup"));
        Assert.Equal(D.DinosaurDatas[75].Card, World.Find("cardinventorypanel/root/mycard/slot0/card").GetComponent<Image>().sprite);
        Assert.False(Item(Grid, 75).gameObject.activeSelf);
        Assert.True(Item(Grid, 0).gameObject.activeSelf);
    }

    [Fact]
    public void InventoryFiltersByQualityAndSwapsSlottedCards()
    {
        using World w = new World();
        w.PastGuide();
        w.Click("menupanel/bottom/cardinventorybtn");
        // The grid runs from card 79 down, so sibling index n is card 79 - n; 77 of the 80 show,
        // the slotted 0, 5 and 10 being hidden.
        int[] ShownIds() => World.Find(Grid).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => 79 - t.GetSiblingIndex()).ToArray();
        Assert.Equal(77, ShownIds().Length);
        w.Click(F + "2");
        // Filter 2 keeps cards 26 down to 12; filter 1 keeps 11 down to 1 without the slotted 10
        // and 5.
        Assert.Equal(Enumerable.Range(12, 15).Reverse(), ShownIds());
        w.Click(F + "1");
        Assert.Equal(new[] { 11, 9, 8, 7, 6, 4, 3, 2, 1 }, ShownIds());
        w.Click(F + "0");
        Assert.Equal(77, ShownIds().Length);

        w.Click("cardinventorypanel/root/mycard/slot1/switchbtn");
        // Choosing card 10, already in slot 2, for slot 1 swaps the two slots.
        Tap(w, Switch, 10);
        Assert.Equal(new[] { 0, 10, 5 }, D.DinosaurCardSlot);
        Assert.Equal(D.GetMyPower(), D.FightPower);
    }

    [Fact]
    public void InventoryDetailShowsTheFuryHintAndSellsWithinTheCount()
    {
        using World w = new World();
        w.PastGuide();
        D.DinosaurCardCount[15] = 10;
        w.Click("menupanel/bottom/cardinventorybtn");
        w.Click("cardinventorypanel/root/mycard/slot0/switchbtn");
        w.Click("cardinventorypanel/switchpopup/closebtn");
        Tap(w, Grid, 15);
        // At 10 copies the hint leaves out the count still needed for fury mode.
        Assert.Equal("当前卡牌数量：10张。", World.Text(Dt + "count"));
        w.Click(Dt + "mask");
        Tap(w, Grid, 20);
        Assert.Equal("当前卡牌数量：3张，距离狂暴模式还差7张。", World.Text(Dt + "count"));
        w.Click(Dt + "recyclebtn");
        w.Click(Rc + "reducebtn");
        for (int i = 0; i < 3; i++) w.Click(Rc + "addbtn");
        Assert.Equal("3", World.Text(Rc + "recyclecount"));
        w.Click(Rc + "reducebtn");
        // Two copies at 20 each sell for 40.
        Assert.Equal("40", World.Text(Rc + "price"));
        int coin = D.Coin;
        w.Click(Rc + "recyclebtn");
        Assert.Equal(coin + 40, D.Coin);
        Assert.Equal(1, D.DinosaurCardCount[20]);
        Assert.Equal("x1", Item(Grid, 20).Find("count").GetComponent<Text>().text);
        Tap(w, Grid, 20);
        w.Click(Dt + "recyclebtn");
        // The last copy sells by ad for twice 20; the count drops to 0 and the grid entry shows
        // its lock.
        w.Click(Rc + "adrecyclebtn", 1);
        Assert.Equal(coin + 80, D.Coin);
        Assert.Equal(0, D.DinosaurCardCount[20]);
        Assert.True(Item(Grid, 20).Find("lock").gameObject.activeSelf);
        // The slot's switch list, built before the sale, is built again without the sold card.
        w.Click("cardinventorypanel/root/mycard/slot0/switchbtn");
        // The 15 entries drop to 14 without card 20.
        Assert.Equal(14, World.Find(Switch).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
    }

    [Fact]
    public void StoreBuyPaysAddsTheCardAndStaysSoldOut()
    {
        using World w = new World();
        w.PastGuide();
        w.Click("menupanel/bottom/storebtn");
        // Store item n shows StoreCardId[n - 1].
        int id = D.StoreCardId[1], price = int.Parse(World.Text(It + "2/price")), had = D.DinosaurCardCount[id];
        w.Click(It + "2");
        Assert.Equal("您确定花费" + price + "钻石购买" + D.DinosaurDatas[id].Name + "吗?", World.Text("storepanel/popup/text"));
        w.Click("storepanel/popup/confirmbtn");
        Assert.Equal(100000 - price, D.Coin);
        Assert.Equal(had + 1, D.DinosaurCardCount[id]);
        Assert.True(World.Visible(It + "2/soldout"));
        // After Restart the stock and its sold-out mark persist, and the item takes no clicks.
        w.Restart();
        w.Click("menupanel/bottom/storebtn");
        Assert.Equal(id, D.StoreCardId[1]);
        Assert.True(World.Visible(It + "2/soldout"));
        Assert.False(World.Find(It + "2").GetComponent<Button>().interactable);
    }

    static void AssertStock()
    {
        // Stock holds at least one card of id 74 or above.
        Assert.Contains(D.StoreCardId, id => id >= 74);
        for (int i = 0; i < 4; i++)
        {
            int id = D.StoreCardId[i];
            // Price is the recycle price for the card's one-based quality times 1.5, truncated: a
            // recycle price of 25 gives 37.
            Assert.Equal(((int)(D.DinosaurRecyclePrice[D.DinosaurDatas[id].QualityNumber - 1] * 1.5f)).ToString(), World.Text(It + (i + 1) + "/price"));
            Assert.False(World.Visible(It + (i + 1) + "/soldout"));
        }
    }

    [Fact]
    public void StoreStockRulesAdRefreshesTenTimesAndTooFewCoinsTips()
    {
        using World w = new World();
        w.PastGuide(coin: 0);
        Random.InitState(6);
        w.Click("menupanel/bottom/storebtn");
        AssertStock();
        Assert.Equal("10/10", World.Text("storepanel/root/times"));
        // With no coins buying is refused with a tip, yet the ad reset below still works.
        w.Click(It + "1");
        Assert.Equal("钻石不足!", World.Tip());
        Assert.False(World.Visible("storepanel/popup"));
        // Each of ten resets rerolls the stock and counts down; an eleventh changes neither the
        // stock nor the count.
        for (int n = 9; n >= 0; n--)
        {
            w.Click("storepanel/root/resetbtn", 0.1f);
            AssertStock();
            Assert.Equal(n + "/10", World.Text("storepanel/root/times"));
        }
        int[] ids = D.StoreCardId.ToArray();
        w.Click("storepanel/root/resetbtn");
        Assert.Equal(ids, D.StoreCardId);
        Assert.Equal("0/10", World.Text("storepanel/root/times"));
    }

    [Fact]
    public void StoreCountsDownToMidnightAndANewDayRerolls()
    {
        using World w = new World();
        w.PastGuide();
        w.Click("menupanel/bottom/storebtn");
        // The timer shows the time to midnight within 3 s and counts down in whole seconds.
        TimeSpan left = TimeSpan.Parse(World.Text("storepanel/root/timer"));
        Assert.InRange((DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds - left.TotalSeconds, -3, 3);
        w.Wait(2.1f);
        Assert.Equal(left.TotalSeconds - 2, TimeSpan.Parse(World.Text("storepanel/root/timer")).TotalSeconds);

        w.Click("storepanel/root/resetbtn");
        w.Click(It + "1");
        w.Click("storepanel/popup/confirmbtn");
        // Yesterday as the refresh day plus a countdown at 1 s makes the next tick roll over:
        // today becomes the refresh day, resets return to 10 and nothing is sold out.
        D.StoreRefreshTime = DateTime.Now.DayOfYear - 1;
        // the countdown's private field, to reach its end without waiting for midnight
        typeof(StoreView).GetField("seconds", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(World.Find("storepanel").GetComponent<StoreView>(), 1);
        w.Wait(1.1f);
        Assert.Equal(DateTime.Now.DayOfYear, D.StoreRefreshTime);
        Assert.Equal("10/10", World.Text("storepanel/root/times"));
        AssertStock();

        w.Click(It + "1");
        w.Click("storepanel/popup/confirmbtn");
        D.StoreRefreshTime = DateTime.Now.DayOfYear - 1;
        D.StoreRefreshTimes = 4;
        // Opening after Restart with yesterday's day also rerolls and restores all ten resets,
        // though 4 were left.
        w.Restart();
        w.Click("menupanel/bottom/storebtn");
        Assert.Equal("10/10", World.Text("storepanel/root/times"));
        AssertStock();
    }
}
