/*
 * Plays the game through World as a player would, by clicking UI paths and letting time pass, and
 * checks the level map, the arena, the prepare screen and fight results both on screen and in the
 * shared DataManager reached as D. Each test builds its player with Player, which sets the level
 * on D and runs PastGuide, and may then change D's counts, slots or opponents before the click
 * that reads them. FightAndSkip is the common start-then-skip path, and Node and Enabled address
 * the map's cloned level nodes and their buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests
{
    const string Nodes = "mappanel/root/viewport/content/prefab_ui_map(Clone)";
    const string Score = "gamepanel/ending/mid/score/result";
    static DataManager D => World.Data;

    /// <summary>
    /// Node(0) is the bare path and Node(3) the path plus "#3"; index i is the node for level i +
    /// 1.
    /// </summary>
    static string Node(int i) => Nodes + (i > 0 ? "#" + i : "");

    /// <summary>
    /// Reads only the Button's interactable flag; a Button ignores clicks while it is false, which
    /// the map test relies on for passed and locked nodes.
    /// </summary>
    static bool Enabled(string path) => World.Find(path).GetComponent<Button>().interactable;

    /// <summary>A player past the guide (slots 0, 5, 10 at three copies each) on the given level.</summary>
    static World Player(int mapIndex = 0)
    {
        World w = new World();
        D.MapIndex = mapIndex;
        w.PastGuide();
        return w;
    }

    /// <summary>Start on the prepare screen, wait for the fight to show, skip to the end.</summary>
    static void FightAndSkip(World w)
    {
        // The 6.5 s given to the start click lets the fight screen come up, so the skip button is
        // showing when the next click reaches it.
        w.Click("preparepanel/mid/startbtn", 6.5f);
        w.Click("gamepanel/fight/mid/skipbtn");
    }

    [Fact]
    public void MapShowsPassedCurrentAndLockedNodesAndOnlyTheCurrentOpensPrepare()
    {
        using World w = Player(3);
        w.Click("menupanel/bottom/mapbtn");
        Assert.Equal(150, World.Find(Nodes).transform.parent.childCount);
        // Labels are one-based, so index 149 reads 150.
        Assert.Equal("150", World.Text(Node(149) + "/num"));
        // With the level at index 3, lower nodes show only pass, index 3 only select and higher
        // ones only lock.
        Assert.True(World.Visible(Node(2) + "/pass") && !World.Visible(Node(2) + "/select") && !World.Visible(Node(2) + "/lock"));
        Assert.True(World.Visible(Node(3) + "/select") && !World.Visible(Node(3) + "/pass") && !World.Visible(Node(3) + "/lock"));
        Assert.True(World.Visible(Node(4) + "/lock") && !World.Visible(Node(4) + "/pass") && !World.Visible(Node(4) + "/select"));
        Assert.False(Enabled(Node(2) + "/selectbtn") || Enabled(Node(4) + "/selectbtn"));

        // Clicks on the passed and locked nodes change nothing; only the current node opens
        // prepare.
        w.Click(Node(2) + "/selectbtn");
        w.Click(Node(4) + "/selectbtn");
        Assert.False(World.Visible("preparepanel"));
        w.Click(Node(3) + "/selectbtn");
        Assert.True(World.Visible("preparepanel"));
        Assert.False(World.Visible("mappanel"));
        // The opponent's name carries the one-based level number padded to three digits (index 3
        // gives 004), while num shows plain 4.
        Assert.Equal("对手:关卡004", World.Text("preparepanel/top/name"));
        Assert.Equal("4", World.Text("preparepanel/top/num"));
        Assert.Equal(D.MapDatas[3].CardId, GameManager.Get().EnemyCardId);
        Assert.Equal(D.MapDatas[3].CardCount, GameManager.Get().EnemyCardCount);
    }

    [Fact]
    public void WinningALevelPaysItsRewardAndMovesTheCurrentNodeOn()
    {
        using World w = Player();
        w.Click("menupanel/bottom/mapbtn");
        w.Click(Node(0) + "/selectbtn");
        FightAndSkip(w);
        Assert.Equal("3:0", World.Text(Score));
        Assert.Equal("钻石\nx50", World.Text("gamepanel/ending/mid/bouns/value"));
        Assert.False(World.Visible("gamepanel/ending/popup"));
        // MapIndex and the win streak move on at the ending, before confirm is clicked.
        Assert.Equal(1, D.MapIndex);
        Assert.Equal(1, D.VictoryCount);

        w.Click("gamepanel/ending/mid/btns/confirmbtn", 3);
        // PastGuide leaves 100000 coins, so level 1's reward of 50 brings 100050, shown with a
        // thousands separator.
        Assert.Equal(100050, D.Coin);
        Assert.Equal("100,050", World.Text("menupanel/top/goldbar/gold"));
        // Back on the map, level 1's node is passed with its button disabled, and level 2's node
        // becomes current.
        Assert.True(World.Visible(Node(0) + "/pass") && !World.Visible(Node(0) + "/select") && !Enabled(Node(0) + "/selectbtn"));
        Assert.True(World.Visible(Node(1) + "/select") && !World.Visible(Node(1) + "/lock") && Enabled(Node(1) + "/selectbtn"));
    }

    [Fact]
    public void WinningTheLastLevelGivesItsCardAndLeavesAWorkingMap()
    {
        using World w = Player(149);
        // Sixteen copies of the three top cards, slotted in place of the guide's team, make the
        // last level winnable 3:0.
        for (int i = 77; i < 80; i++) D.DinosaurCardCount[i] = 16;
        D.DinosaurCardSlot = new List<int> { 77, 78, 79 };
        w.Click("menupanel/bottom/mapbtn");
        w.Click(Node(149) + "/selectbtn");
        FightAndSkip(w);
        Assert.Equal("3:0", World.Text(Score));
        Assert.True(World.Visible("gamepanel/ending/popup"));
        // Sprite names run one above the card id, so card_80 is card 79, whose count goes from 16
        // to 17 before the popup closes.
        Assert.Equal("card_80", World.Sprite("gamepanel/ending/popup/list/card"));
        Assert.Equal(17, D.DinosaurCardCount[79]);
        w.Click("gamepanel/ending/popup/list/confirmbtn");
        Assert.False(World.Visible("gamepanel/ending/popup"));

        w.Click("gamepanel/ending/mid/btns/confirmbtn", 3);
        Assert.Equal(100300, D.Coin);
        // The last level pays 300; the current level stays at 149, so node 149 stays current and
        // still opens prepare as level 150.
        Assert.Equal(149, D.MapIndex);
        Assert.True(World.Visible("mappanel"));
        Assert.True(World.Visible(Node(148) + "/pass") && World.Visible(Node(149) + "/select"));
        w.Click(Node(149) + "/selectbtn");
        Assert.Equal("150", World.Text("preparepanel/top/num"));
    }

    [Fact]
    public void ArenaShowsFiveOpponentsFromThePlayersPowerAndAChallengeOpensPrepare()
    {
        using World w = Player();
        w.Click("menupanel/bottom/battlebtn");
        string[] names = World.Nicknames();
        for (int i = 0; i < 5; i++)
        {
            string e = "battlepanel/mid/enemy" + i;
            // Difficulty picks the mark sprite and the reward: 0 pays 500, 1 pays 300, 2 pays 150.
            int difficulty = D.BattleEnemyDifficulty[i];
            Assert.Equal("battle_difficulty_" + difficulty, World.Sprite(e + "/mark"));
            Assert.Equal("head_" + D.BattleEnemyHead[i], World.Sprite(e + "/headmask/head"));
            Assert.Contains(World.Text(e + "/name"), names);
            Assert.Equal("x" + new[] { 500, 300, 150 }[difficulty], World.Text(e + "/reward"));
            // A weak team (power 7332) meets the 400000 floor, give or take the 10000 the roll allows.
            Assert.InRange(int.Parse(World.Text(e + "/power")), 390000, 410000);
            Assert.True(Enabled(e) && !World.Visible(e + "/defeat"));
        }

        w.Click("battlepanel/mid/enemy3");
        Assert.True(World.Visible("preparepanel"));
        Assert.False(World.Visible("battlepanel"));
        // An arena challenge shows the opponent's name and an arena label where a level shows its
        // number, and hands the opponent's cards to GameManager.
        Assert.Equal("对手:" + D.BattleEnemyName[3], World.Text("preparepanel/top/name"));
        Assert.Equal("竞技对决", World.Text("preparepanel/top/num"));
        Assert.Equal("战斗力:" + D.BattleEnemyPower[3], World.Text("preparepanel/mid/enemypower/num"));
        Assert.Equal(D.BattleEnemyCardId[3], GameManager.Get().EnemyCardId);
    }

    [Fact]
    public void TheAdRollsFiveNewOpponentsScaledByDifficultyFromAStrongPower()
    {
        using World w = Player();
        // Ten thousand copies of each slotted card, recounted by UpdateSlot, lift FightPower above
        // one million.
        foreach (int id in D.DinosaurCardSlot) D.DinosaurCardCount[id] = 10000;
        D.UpdateSlot();
        float power = D.FightPower;
        Assert.True(power > 1000000);
        w.Click("menupanel/bottom/battlebtn");
        // Opening the arena keeps the opponents rolled from the weak team: enemy 0 still sits near
        // the 400000 floor.
        Assert.InRange(int.Parse(World.Text("battlepanel/mid/enemy0/power")), 390000, 410000);

        w.Click("battlepanel/bottom/switchbtn", 1);
        // Power bands by difficulty as fractions of the player's power: 0 gives +0 to +20%, 1
        // gives -20 to -10%, 2 gives -50 to -20%.
        float[][] range = { new[] { 0f, 0.2f }, new[] { -0.2f, -0.1f }, new[] { -0.5f, -0.2f } };
        for (int i = 0; i < 5; i++)
        {
            string e = "battlepanel/mid/enemy" + i;
            float[] r = range[D.BattleEnemyDifficulty[i]];
            // Each band is widened by 10000 either side; power 2000000 at difficulty 1 allows
            // 1590000 to 1810000.
            Assert.InRange(int.Parse(World.Text(e + "/power")), power * (1 + r[0]) - 10000, power * (1 + r[1]) + 10000);
            Assert.Equal("x" + new[] { 500, 300, 150 }[D.BattleEnemyDifficulty[i]], World.Text(e + "/reward"));
            Assert.Equal(D.BattleEnemyName[i], World.Text(e + "/name"));
        }
    }

    [Fact]
    public void RoundsGoToTheHigherDefenceAfterCopyBonusAndABeatenOpponentIsGreyed()
    {
        using World w = Player();
        // Mine 0x3, 5x3, 10x3. A tie wins; 4x5 out-defends 5x3 only by its bonus; 10x3 beats 11x1 only by mine.
        D.BattleEnemyCardId[0] = new[] { 0, 4, 11 };
        D.BattleEnemyCardCount[0] = new[] { 3, 5, 1 };
        w.Click("menupanel/bottom/battlebtn");
        w.Click("battlepanel/mid/enemy0");
        // Ten seconds after start the skip button shows; the 40 s wait then plays every round out
        // instead of skipping.
        w.Click("preparepanel/mid/startbtn", 10);
        Assert.True(World.Visible("gamepanel/fight/mid/skipbtn"));
        w.Wait(40);
        // Two rounds of three still win: opponent 0 is marked beaten and reward progress becomes
        // 1.
        Assert.Equal("2:1", World.Text(Score));
        Assert.False(D.BattleEnemyState[0]);
        Assert.Equal(1, D.BattleRewardProgress);

        int reward = D.BattleEnemyReward[0];
        // Gain pays the reward times 5 or 10, as its title sprite shows; reward 300 at 5 times
        // adds 1500.
        int times = World.Sprite("gamepanel/ending/mid/btns/gainbtn/title") == "ui_reward_5times" ? 5 : 10;
        w.Click("gamepanel/ending/mid/btns/gainbtn", 3);
        Assert.Equal(100000 + reward * times, D.Coin);
        // A beaten opponent shows its defeat mark, takes no clicks and has its head drawn with the
        // disabled material, while the others stay clickable.
        Assert.True(World.Visible("battlepanel/mid/enemy0/defeat") && !Enabled("battlepanel/mid/enemy0"));
        Assert.Equal("mat_ui_disablestate", World.Find("battlepanel/mid/enemy0/headmask/head").GetComponent<Image>().material.name);
        Assert.True(World.Visible("battlepanel/top/progress/step0") && !World.Visible("battlepanel/top/progress/step1"));
        Assert.True(Enabled("battlepanel/mid/enemy1"));
    }

    [Fact]
    public void TheArenaGainPaysThreeThousandOnlyAtTen()
    {
        using World w = Player();
        // At 9 the ninth step shows and gain pays nothing, keeping the progress.
        D.BattleRewardProgress = 9;
        w.Click("menupanel/bottom/battlebtn");
        Assert.True(World.Visible("battlepanel/top/progress/step8") && !World.Visible("battlepanel/top/progress/step9"));
        w.Click("battlepanel/top/gainbtn");
        Assert.Equal(100000, D.Coin);
        Assert.Equal(9, D.BattleRewardProgress);

        w.Click("battlepanel/bottom/closebtn");
        // The arena is closed and reopened so the panel shows the progress set on D.
        D.BattleRewardProgress = 10;
        w.Click("menupanel/bottom/battlebtn");
        Assert.True(World.Visible("battlepanel/top/progress/step9"));
        // At 10 gain pays 3000 and resets the progress to 0, leaving no step lit.
        w.Click("battlepanel/top/gainbtn");
        Assert.Equal(103000, D.Coin);
        Assert.Equal("103,000", World.Text("menupanel/top/goldbar/gold"));
        Assert.Equal(0, D.BattleRewardProgress);
        Assert.False(World.Visible("battlepanel/top/progress/step0"));
    }

    [Fact]
    public void PrepareSwitchesASlotPutsInTheBestThreeAndStartOpensTheFight()
    {
        using World w = Player();
        Assert.True(World.Visible("signinpanel") && World.Visible("lotterypanel"));
        w.Click("menupanel/bottom/battlebtn");
        w.Click("battlepanel/mid/enemy0");
        // Before the fight starts the enemy team is hidden behind card backs with no counts.
        Assert.Equal("ui_cardback", World.Sprite("preparepanel/mid/enemycard/slot0/card"));
        Assert.False(World.Visible("preparepanel/mid/enemycard/slot0/count"));

        // A list built for slot 0 is not reused for slot 1, even when slot 1's info opens twice.
        w.Click("preparepanel/mid/mycard/slot0");
        w.Click("preparepanel/infopopup/switchbtn");
        w.Click("preparepanel/switchpopup/closebtn");
        w.Click("preparepanel/mid/mycard/slot1");
        w.Click("preparepanel/infopopup/mask");
        w.Click("preparepanel/mid/mycard/slot1");
        Assert.True(World.Visible("preparepanel/infopopup"));
        Assert.Equal("card_06", World.Sprite("preparepanel/infopopup/card"));
        Assert.Equal("当前卡牌数量:3张。", World.Text("preparepanel/infopopup/count"));
        w.Click("preparepanel/infopopup/switchbtn");
        Assert.False(World.Visible("preparepanel/infopopup"));
        Transform list = World.Find("preparepanel/switchpopup/scrollview/viewport/content").transform;
        List<Transform> items = new List<Transform>();
        foreach (Transform t in list) if (t.gameObject.activeSelf) items.Add(t);
        Assert.Equal(15, items.Count);
        // The first active entry is card 75; tapping it puts it into slot 1 and closes the list.
        StandIn.Click(items[0].Find("card").gameObject);
        w.Wait(0.5f);
        Assert.Equal(new[] { 0, 75, 10 }, D.DinosaurCardSlot);
        Assert.Equal("card_76", World.Sprite("preparepanel/mid/mycard/slot1/card"));
        Assert.False(World.Visible("preparepanel/switchpopup"));

        // The ad button fills the slots with cards 75, 70 and 65, and the shown power follows
        // FightPower.
        w.Click("preparepanel/mid/adbtn", 1);
        Assert.Equal(new[] { 75, 70, 65 }, D.DinosaurCardSlot);
        Assert.Equal("card_66", World.Sprite("preparepanel/mid/mycard/slot2/card"));
        Assert.Equal("战斗力:" + D.FightPower, World.Text("preparepanel/mid/mypower/num"));

        // During the 1.5 s after start the enemy cards turn face up with their counts while the
        // menu still shows; 1.5 s later every other panel is gone and the ready screen shows.
        w.Click("preparepanel/mid/startbtn", 1.5f);
        for (int i = 0; i < 3; i++)
        {
            string slot = "preparepanel/mid/enemycard/slot" + i;
            Assert.Equal(D.DinosaurDatas[D.BattleEnemyCardId[0][i]].Card.name, World.Sprite(slot + "/card"));
            Assert.Equal("x" + D.BattleEnemyCardCount[0][i], World.Text(slot + "/count"));
        }
        Assert.True(World.Visible("menupanel"));
        w.Wait(1.5f);
        Assert.False(World.Visible("menupanel") || World.Visible("signinpanel") || World.Visible("lotterypanel") || World.Visible("preparepanel"));
        Assert.True(World.Visible("gamepanel/ready"));
    }

    [Fact]
    public void AfterFiveWinsInARowTheNextFightMayBeForcedLostAndADefeatResetsTheStreak()
    {
        using World w = Player();
        D.VictoryCount = 4;
        w.Click("menupanel/bottom/mapbtn");
        w.Click(Node(0) + "/selectbtn");
        w.Click("preparepanel/mid/startbtn", 6.5f);
        Random.InitState(4); // the first roll, the forced loss, comes out at 40 of 100
        w.Click("gamepanel/fight/mid/skipbtn");
        Assert.Equal("3:0", World.Text(Score));
        // This win makes five in a row, which resets the streak to 0 and arms ForceDefeat for the
        // next fight.
        Assert.Equal(0, D.VictoryCount);
        Assert.True(D.ForceDefeat);

        w.Click("gamepanel/ending/mid/btns/confirmbtn", 3);
        // The streak is set to 3 so only ForceDefeat can explain the loss.
        D.VictoryCount = 3;
        w.Click(Node(1) + "/selectbtn");
        FightAndSkip(w);
        // Level 2 (cards 0, 1, 2 at one copy) is weaker than mine, yet every round is lost.
        Assert.Equal("0:3", World.Text(Score));
        // The forced loss clears ForceDefeat and the streak, leaves the level at index 1 and pays
        // nothing, so coins stay at 100050.
        Assert.False(D.ForceDefeat);
        Assert.Equal(0, D.VictoryCount);
        Assert.Equal(1, D.MapIndex);
        Assert.Equal(100050, D.Coin);
    }
}
