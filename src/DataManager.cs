/*
 * Keeps the game's dinosaur and map tables and the player's saved state in one singleton, and
 * writes that state to ES3 one key at a time. Start loads the tables from Resources. It then
 * either saves first-run defaults or reads every key back, applying resets based on the day.
 * Afterwards it rebuilds fight power and starts a coroutine that loads nicknames and, while
 * FirstBattle is still set and all three slots are filled, generates five battle opponents. The
 * power helpers share one formula: each stat grows by a quality ratio for every extra copy of a
 * card. Save moves the guide step back to a checkpoint before writing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Other code reads and writes the public fields directly. A change reaches ES3 only when Save
/// runs. Start must run before the power and enemy helpers, because they all index DinosaurDatas.
/// </summary>
public class DataManager : Singleton<DataManager>
{
    public DinosaurData[] DinosaurDatas;
    const string _dinosaurDataFileName = "Data/data_dinosaur_all";

    public MapData[] MapDatas;
    const string _mapDataFileName = "Data/data_map_all";

    public void Start()
    {
        // Both assets must sit under a Resources folder. DinosaurDatas is indexed by dinosaur id
        // everywhere below, so its order must match the ids used by DinosaurCardCount and the slot
        // list.
        DinosaurDatas = Resources.Load<DinosaurDataList>(_dinosaurDataFileName).DinosaurDatas.ToArray();
        MapDatas = Resources.Load<MapDataList>(_mapDataFileName).MapDatas.ToArray();
        #region 初始化和读取
        // When the DataInit key is missing, this is treated as a first run. The current field
        // initializers are saved as the starting values and nothing is loaded.
        if (!ES3.KeyExists("DataInit"))
        {
            // Agreement starts false. No NickName key is written here; LoadNickName picks and
            // saves a name later.
            ES3.Save("DataInit", true);
            ES3.Save("Agreement", false);
            // The head index is rolled once, from 0 to 199, and stored in the field in the same
            // step.
            ES3.Save("Head", Head = Random.Range(0, 200));
            ES3.Save("Coin", Coin);
            ES3.Save("QuitTime", System.DateTime.Now);
            // A stored day of 0 never equals a DayOfYear (1 to 366), so the next load takes the
            // reset path for the store and lottery counters.
            ES3.Save("StoreRefreshTime", 0);
            ES3.Save("StoreRefreshTimes", 10);
            ES3.Save("StoreCardId", StoreCardId);
            ES3.Save("StoreCardSoldOut", StoreCardSoldOut);
            ES3.Save("LotteryTime", 0);
            ES3.Save("LotteryTimes", 10);
            ES3.Save("FreeLottery", true);
            // Dating the gift a day in the past lets the one-hour check on the next load pass at
            // once.
            ES3.Save("TimeLimitedGiftTime", System.DateTime.Now.AddDays(-1));
            ES3.Save("TimeLimitedPackageTime", 0);
            ES3.Save("TimeLimitedPackageTimes", TimeLimitedPackageTimes);
            ES3.Save("TimeLimitedPackageIsGained", TimeLimitedPackageIsGained);
            ES3.Save("OnlineTotalTime", 0);
            ES3.Save("DailyRewardTime", 0);
            ES3.Save("DailyRewardTimes", 0);
            ES3.Save("SignInRewardTime", 0);
            ES3.Save("SignInRewardTimes", 0);
            ES3.Save("GuideIndex", 0);
            // These are the field initializers: 80 zero card counts and three empty slots.
            ES3.Save("DinosaurCardCount", DinosaurCardCount);
            ES3.Save("DinosaurCardSlot", DinosaurCardSlot);
            ES3.Save("MapIndex", 0);
            ES3.Save("BattleRewardProgress", 0);
            ES3.Save("FirstBattle", FirstBattle);
            ES3.Save("BattleEnemyState", BattleEnemyState);
            ES3.Save("BattleEnemyDifficulty", BattleEnemyDifficulty);
            ES3.Save("BattleEnemyHead", BattleEnemyHead);
            ES3.Save("BattleEnemyName", BattleEnemyName);
            ES3.Save("BattleEnemyReward", BattleEnemyReward);
            ES3.Save("BattleEnemyPower", BattleEnemyPower);
            ES3.Save("BattleEnemyCardId", BattleEnemyCardId);
            ES3.Save("BattleEnemyCardCount", BattleEnemyCardCount);
        }
        else
        {
            Agreement = ES3.Load<bool>("Agreement");
            // A start that ended before the nickname list loaded saved no name; one is picked again.
            NickName = ES3.KeyExists("NickName") ? ES3.Load<string>("NickName") : null;
            Head = ES3.Load<int>("Head");
            Coin = ES3.Load<int>("Coin");
            QuitTime = ES3.Load<System.DateTime>("QuitTime");

            StoreRefreshTime = ES3.Load<int>("StoreRefreshTime");
            // The counter resets by calendar day. If the stored day equals today's DayOfYear, the
            // saved count is kept; otherwise it returns to 10 and StoreRefresh is raised so that a
            // new day's store is due. Example: stored 120 with today at 121 gives 10 and true.
            StoreRefreshTimes = StoreRefreshTime == System.DateTime.Now.DayOfYear ? ES3.Load<int>("StoreRefreshTimes") : 10;
            StoreRefresh = StoreRefreshTime == System.DateTime.Now.DayOfYear ? false : true;
            StoreCardId = ES3.Load<int[]>("StoreCardId");
            StoreCardSoldOut = ES3.Load<bool[]>("StoreCardSoldOut");

            LotteryTime = ES3.Load<int>("LotteryTime");
            LotteryTimes = LotteryTime == System.DateTime.Now.DayOfYear ? ES3.Load<int>("LotteryTimes") : 10;
            // A new day also restores the free draw; on the same day the saved flag is kept.
            FreeLottery = LotteryTime == System.DateTime.Now.DayOfYear ? ES3.Load<bool>("FreeLottery") : true;

            TimeLimitedGiftTime = ES3.Load<System.DateTime>("TimeLimitedGiftTime");
            // The gift is available again once at least one full hour has passed since the stored
            // time. At 59 minutes it stays false.
            TimeLimitedGift = System.DateTime.Now.Subtract(TimeLimitedGiftTime).TotalHours >= 1 ? true : false;
            TimeLimitedPackageTime = ES3.Load<int>("TimeLimitedPackageTime");
            TimeLimitedPackageTimes = ES3.Load<int[]>("TimeLimitedPackageTimes");
            TimeLimitedPackageIsGained = ES3.Load<bool[]>("TimeLimitedPackageIsGained");

            OnlineTotalTime = ES3.Load<int>("OnlineTotalTime");
            DailyRewardTime = ES3.Load<int>("DailyRewardTime");
            DailyRewardTimes = ES3.Load<int>("DailyRewardTimes");
            SignInRewardTime = ES3.Load<int>("SignInRewardTime");
            SignInRewardTimes = ES3.Load<int>("SignInRewardTimes");

            GuideIndex = ES3.Load<int>("GuideIndex");

            // A completed seven-day run restarts from 0 only on a day other than the last sign-in
            // day, so the seventh reward stays claimed for the rest of that day. Counts below 7
            // carry over unchanged.
            SignInRewardTimes = SignInRewardTime != System.DateTime.Now.DayOfYear && SignInRewardTimes == 7 ? 0 : SignInRewardTimes;

            DinosaurCardCount = ES3.Load<int[]>("DinosaurCardCount");
            DinosaurCardSlot = ES3.Load<List<int>>("DinosaurCardSlot");

            MapIndex = ES3.Load<int>("MapIndex");
            BattleRewardProgress = ES3.Load<int>("BattleRewardProgress");
            FirstBattle = ES3.Load<bool>("FirstBattle");
            BattleEnemyState = ES3.Load<bool[]>("BattleEnemyState");
            BattleEnemyDifficulty = ES3.Load<int[]>("BattleEnemyDifficulty");
            BattleEnemyHead = ES3.Load<int[]>("BattleEnemyHead");
            BattleEnemyName = ES3.Load<string[]>("BattleEnemyName");
            BattleEnemyReward = ES3.Load<int[]>("BattleEnemyReward");
            BattleEnemyPower = ES3.Load<int[]>("BattleEnemyPower");
            BattleEnemyCardId = ES3.Load<int[][]>("BattleEnemyCardId");
            BattleEnemyCardCount = ES3.Load<int[][]>("BattleEnemyCardCount");
        }
        // Fight power and highest quality are derived and never saved, so they are rebuilt from
        // the loaded slots before anything reads them.
        UpdateSlot();
        // The nickname load runs on the Main singleton's coroutine runner, so Start returns before
        // any names exist. NickNames stays empty until that request succeeds.
        SingletonMonoBehaviour<Main>.Get().StartCoroutine(LoadNickName());
        #endregion
    }
    /// <summary>
    /// Saving sends progress inside an unfinished guide stretch back to that stretch's first step.
    /// It changes the live fields, not only the stored copy. Example: GuideIndex 9 becomes 6 and
    /// all three slots are emptied. GuideIndex 3 becomes 0, with 100 coins and no cards. Any value
    /// above 23 is kept as it is.
    /// </summary>
    public void Save()
    {
        if (GuideIndex <= 4)
        {
            GuideIndex = 0;
            Coin = 100;
            DinosaurCardCount = new int[80];
        }
        else if (GuideIndex <= 12)
        {
            GuideIndex = 6;
            DinosaurCardSlot = new List<int> { -1, -1, -1 };
        }
        else if (GuideIndex <= 18)
        {
            GuideIndex = 14;
        }
        else if (GuideIndex <= 23)
        {
            GuideIndex = 20;
        }

        #region 存档
        ES3.Save("Coin", Coin);
        // QuitTime is saved as the moment of saving, not as the field's value.
        ES3.Save("QuitTime", System.DateTime.Now);

        ES3.Save("StoreRefreshTime", StoreRefreshTime);
        ES3.Save("StoreRefreshTimes", StoreRefreshTimes);
        ES3.Save("StoreCardId", StoreCardId);
        ES3.Save("StoreCardSoldOut", StoreCardSoldOut);

        ES3.Save("LotteryTime", LotteryTime);
        ES3.Save("LotteryTimes", LotteryTimes);
        ES3.Save("FreeLottery", FreeLottery);

        ES3.Save("TimeLimitedGiftTime", TimeLimitedGiftTime);
        ES3.Save("TimeLimitedPackageTime", TimeLimitedPackageTime);
        ES3.Save("TimeLimitedPackageTimes", TimeLimitedPackageTimes);
        ES3.Save("TimeLimitedPackageIsGained", TimeLimitedPackageIsGained);

        // Time.realtimeSinceStartup counts seconds since launch, and the field still holds the
        // total read at Start. Each Save in a session therefore stores the loaded total plus the
        // whole session so far, and no stretch is counted twice. Example: a loaded 3600 saved
        // after 125.7 s gives 3725.
        ES3.Save("OnlineTotalTime", OnlineTotalTime + (int)Time.realtimeSinceStartup);
        ES3.Save("DailyRewardTime", DailyRewardTime);
        ES3.Save("DailyRewardTimes", DailyRewardTimes);
        ES3.Save("SignInRewardTime", SignInRewardTime);
        ES3.Save("SignInRewardTimes", SignInRewardTimes);

        ES3.Save("GuideIndex", GuideIndex);

        ES3.Save("DinosaurCardCount", DinosaurCardCount);
        ES3.Save("DinosaurCardSlot", DinosaurCardSlot);

        ES3.Save("MapIndex", MapIndex);
        ES3.Save("BattleRewardProgress", BattleRewardProgress);
        ES3.Save("FirstBattle", FirstBattle);
        ES3.Save("BattleEnemyState", BattleEnemyState);
        ES3.Save("BattleEnemyDifficulty", BattleEnemyDifficulty);
        ES3.Save("BattleEnemyHead", BattleEnemyHead);
        ES3.Save("BattleEnemyName", BattleEnemyName);
        ES3.Save("BattleEnemyReward", BattleEnemyReward);
        ES3.Save("BattleEnemyPower", BattleEnemyPower);
        ES3.Save("BattleEnemyCardId", BattleEnemyCardId);
        ES3.Save("BattleEnemyCardCount", BattleEnemyCardCount);
        #endregion
    }
    /// <summary>
    /// Reads a comma-separated list from StreamingAssets through UnityWebRequest. If the request
    /// fails, nothing changes: no nickname is chosen and no enemies are generated.
    /// </summary>
    IEnumerator LoadNickName()
    {
        string url = Application.streamingAssetsPath + "/txt_nicknames.txt";
        using UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        if (request.result == UnityWebRequest.Result.Success)
        {
            // Split keeps everything between the commas, so any spaces or line breaks in the file
            // become part of the names.
            NickNames = request.downloadHandler.text.Split(',');
            // A name is picked and saved only when none was loaded, so an existing player's name
            // survives restarts.
            if (string.IsNullOrEmpty(NickName))
            {
                NickName = NickNames[Random.Range(0, NickNames.Length)];
                ES3.Save("NickName", NickName);
            }
            // Enemy generation waits until here because it draws enemy names from NickNames. It
            // also needs all three slots filled, which means UpdateSlot has already raised
            // CardHighestQuality from its default of 0.
            if (!DinosaurCardSlot.Contains(-1) && FirstBattle)
            {
                GetEnemySlot();
            }
        }
    }
    /// <summary>
    /// Recomputes FightPower from the current slots and raises CardHighestQuality to the best
    /// quality among the filled slots. The quality is never lowered here, so emptying a slot keeps
    /// the old maximum.
    /// </summary>
    public void UpdateSlot()
    {
        FightPower = GetMyPower();
        for (int i = 0; i < DinosaurCardSlot.Count; i++)
        {
            if (DinosaurCardSlot[i] != -1 && CardHighestQuality < DinosaurDatas[DinosaurCardSlot[i]].QualityNumber)
            {
                CardHighestQuality = DinosaurDatas[DinosaurCardSlot[i]].QualityNumber;
            }
        }
    }
    /// <summary>
    /// Builds an eight-card package. One random position holds a dinosaur drawn from a fixed id
    /// range; the other seven come from the cumulative row for packageIndex, which must be 0 to 3.
    /// The fixed ranges, 37 to 52 and 58 to 79, match bounds in DinosaurCardQualityIndex.
    /// </summary>
    public int[] GetCardPackageReward(int packageIndex)
    {
        int TargetIndex = Random.Range(0, 8);
        int TargetDinosaur = 0;
        int[] reward = new int[8];
        switch (packageIndex)
        {
            case 1:
                TargetDinosaur = Random.Range(37, 53);
                break;
            // Only package 3 uses the upper range. Packages 0 and 2 fall to the default, the same
            // range as package 1.
            case 3:
                TargetDinosaur = Random.Range(58, 80);
                break;
            default:
                TargetDinosaur = Random.Range(37, 53);
                break;
        }
        for (int i = 0; i < reward.Length; i++)
        {
            if (i == TargetIndex)
            {
                reward[i] = TargetDinosaur;
                continue;
            }
            // Random.Range with floats includes both ends, so val lies from 0 to 1. The first
            // bound strictly above val picks the dinosaur. Example: 0.07 passes 0.05 and stops at
            // 0.1, giving index 1. When two neighbouring bounds are equal, the later index has no
            // chance. A val at or above every bound leaves the entry at 0.
            float val = Random.Range(0f, 1f);
            for (int j = 0; j < CardPackageDinosaurRatio[packageIndex].Length; j++)
            {
                if (val < CardPackageDinosaurRatio[packageIndex][j])
                {
                    reward[i] = j;
                    break;
                }
            }
        }
        return reward;
    }
    /// <summary>
    /// Adds up the grown attack and defence of all three slots. Each stat is scaled by 1 + (copies
    /// - 1) × quality ratio, and the total is truncated once at the end. Returns 0 while any slot
    /// is empty; otherwise it reads exactly slots 0 to 2. Example: attack 100, defence 50, 3 copies
    /// and quality 3 (ratio 0.05) give 110 + 55 = 165.
    /// </summary>
    public int GetMyPower()
    {
        if (DinosaurCardSlot.Contains(-1))
        {
            return 0;
        }
        return (int)(DinosaurDatas[DinosaurCardSlot[0]].Attack + DinosaurDatas[DinosaurCardSlot[0]].Attack * (DinosaurCardCount[DinosaurCardSlot[0]] - 1) * DinosaurCardQualityRatio[DinosaurDatas[DinosaurCardSlot[0]].QualityNumber - 1]
                                          + DinosaurDatas[DinosaurCardSlot[0]].Defence + DinosaurDatas[DinosaurCardSlot[0]].Defence * (DinosaurCardCount[DinosaurCardSlot[0]] - 1) * DinosaurCardQualityRatio[DinosaurDatas[DinosaurCardSlot[0]].QualityNumber - 1]
                                          + DinosaurDatas[DinosaurCardSlot[1]].Attack + DinosaurDatas[DinosaurCardSlot[1]].Attack * (DinosaurCardCount[DinosaurCardSlot[1]] - 1) * DinosaurCardQualityRatio[DinosaurDatas[DinosaurCardSlot[1]].QualityNumber - 1]
                                          + DinosaurDatas[DinosaurCardSlot[1]].Defence + DinosaurDatas[DinosaurCardSlot[1]].Defence * (DinosaurCardCount[DinosaurCardSlot[1]] - 1) * DinosaurCardQualityRatio[DinosaurDatas[DinosaurCardSlot[1]].QualityNumber - 1]
                                          + DinosaurDatas[DinosaurCardSlot[2]].Attack + DinosaurDatas[DinosaurCardSlot[2]].Attack * (DinosaurCardCount[DinosaurCardSlot[2]] - 1) * DinosaurCardQualityRatio[DinosaurDatas[DinosaurCardSlot[2]].QualityNumber - 1]
                                          + DinosaurDatas[DinosaurCardSlot[2]].Defence + DinosaurDatas[DinosaurCardSlot[2]].Defence * (DinosaurCardCount[DinosaurCardSlot[2]] - 1) * DinosaurCardQualityRatio[DinosaurDatas[DinosaurCardSlot[2]].QualityNumber - 1]);
    }
    /// <summary>
    /// Uses the same formula as GetMyPower on the first three ids and counts that GameManager holds
    /// for the current enemy. There is no empty-slot check, so those arrays must hold three valid
    /// ids.
    /// </summary>
    public int GetEnemyPower()
    {
        return (int)(DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[0]].Attack + DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[0]].Attack * (SingletonMonoBehaviour<GameManager>.Get().EnemyCardCount[0] - 1) * DinosaurCardQualityRatio[DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[0]].QualityNumber - 1]
                                          + DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[0]].Defence + DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[0]].Defence * (SingletonMonoBehaviour<GameManager>.Get().EnemyCardCount[0] - 1) * DinosaurCardQualityRatio[DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[0]].QualityNumber - 1]
                                          + DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[1]].Attack + DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[1]].Attack * (SingletonMonoBehaviour<GameManager>.Get().EnemyCardCount[1] - 1) * DinosaurCardQualityRatio[DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[1]].QualityNumber - 1]
                                          + DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[1]].Defence + DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[1]].Defence * (SingletonMonoBehaviour<GameManager>.Get().EnemyCardCount[1] - 1) * DinosaurCardQualityRatio[DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[1]].QualityNumber - 1]
                                          + DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[2]].Attack + DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[2]].Attack * (SingletonMonoBehaviour<GameManager>.Get().EnemyCardCount[2] - 1) * DinosaurCardQualityRatio[DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[2]].QualityNumber - 1]
                                          + DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[2]].Defence + DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[2]].Defence * (SingletonMonoBehaviour<GameManager>.Get().EnemyCardCount[2] - 1) * DinosaurCardQualityRatio[DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[2]].QualityNumber - 1]);
    }
    /// <summary>
    /// Picks the three owned dinosaurs with the highest single-card power. It scans ids from high
    /// to low and replaces the weakest kept card only when a new card is strictly stronger, so on a
    /// tie the higher id stays. The slots are not sorted. At least three different dinosaurs must
    /// be owned, because FightPower reads three entries. Example: with 300, 500 and 200 kept, a
    /// card of 400 replaces the 200.
    /// </summary>
    public void GetBestSlot()
    {
        List<int> BestSlot = new List<int>();
        List<int> BestSlotSort = new List<int>();
        for (int i = DinosaurCardCount.Length - 1; i >= 0; i--)
        {
            int CardCount = DinosaurCardCount[i];
            if (CardCount != 0)
            {
                int CardPower = (int)(DinosaurDatas[i].Attack + DinosaurDatas[i].Attack * (CardCount - 1) * DinosaurCardQualityRatio[DinosaurDatas[i].QualityNumber - 1]
                                      + DinosaurDatas[i].Defence + DinosaurDatas[i].Defence * (CardCount - 1) * DinosaurCardQualityRatio[DinosaurDatas[i].QualityNumber - 1]);
                if (BestSlot.Count < 3)
                {
                    BestSlot.Add(i);
                    BestSlotSort.Add(CardPower);
                    continue;
                }

                int MinIdx = 0;
                int Min = BestSlotSort[0];
                for (int j = 1; j < BestSlot.Count; j++)
                {
                    if (BestSlotSort[j] < Min)
                    {
                        MinIdx = j;
                        Min = BestSlotSort[j];
                    }
                }
                if (CardPower > Min)
                {
                    BestSlot[MinIdx] = i;
                    BestSlotSort[MinIdx] = CardPower;
                }
            }
        }
        DinosaurCardSlot = BestSlot;
        FightPower = BestSlotSort[0] + BestSlotSort[1] + BestSlotSort[2];
        // As in UpdateSlot, the highest quality is only ever raised.
        for (int i = 0; i < DinosaurCardSlot.Count; i++)
        {
            if (CardHighestQuality < DinosaurDatas[DinosaurCardSlot[i]].QualityNumber)
            {
                CardHighestQuality = DinosaurDatas[DinosaurCardSlot[i]].QualityNumber;
            }
        }
    }
    /// <summary>
    /// Returns the grown attack of one dinosaur. The value -1 stands for an empty slot and gives 0.
    /// Example: attack 100, 5 copies and quality 1 (ratio 0.02) give 100 + 100 × 4 × 0.02 = 108.
    /// </summary>
    public int GetDinosaurAttack(int cardIndex)
    {
        if (cardIndex != -1)
        {
            return (int)(DinosaurDatas[cardIndex].Attack + DinosaurDatas[cardIndex].Attack * (DinosaurCardCount[cardIndex] - 1) * DinosaurCardQualityRatio[DinosaurDatas[cardIndex].QualityNumber - 1]);
        }
        return 0;
    }
    /// <summary>
    /// Defence counterpart of GetDinosaurAttack, with the same handling of -1.
    /// </summary>
    public int GetDinosaurDefence(int cardIndex)
    {
        if (cardIndex != -1)
        {
            return (int)(DinosaurDatas[cardIndex].Defence + DinosaurDatas[cardIndex].Defence * (DinosaurCardCount[cardIndex] - 1) * DinosaurCardQualityRatio[DinosaurDatas[cardIndex].QualityNumber - 1]);
        }
        return 0;
    }
    /// <summary>
    /// Compares defence only. Each side's base defence is raised by its ratio read as a percent,
    /// then truncated to int. A tie counts as a win. damage receives the lower of the two values:
    /// the enemy's on a win, the player's own on a loss. Example: 200 at ratio 10 gives 220,
    /// against 210 at ratio 0; that is a win with damage 210.
    /// </summary>
    public bool GetBattleResult(int myId, float myRatio, int enemyId, float enemyRatio, ref int damage)
    {
        int myDefence = (int)(DinosaurDatas[myId].Defence + DinosaurDatas[myId].Defence * myRatio / 100f);
        int enemyDefence = (int)(DinosaurDatas[enemyId].Defence + DinosaurDatas[enemyId].Defence * enemyRatio / 100f);
        bool result = myDefence - enemyDefence >= 0 ? true : false;
        damage = result ? enemyDefence : myDefence;
        return result;
    }
    /// <summary>
    /// Every fifth map (MapIndex 4, 9, 14, and so on) pays double. The base is 50 below map 20, 100
    /// for maps 20 to 49, and 150 from map 50. Example: MapIndex 24 gives 100 × 2 = 200.
    /// </summary>
    public int GetMapReward()
    {
        int type = (MapIndex + 1) % 5 == 0 ? 2 : 1;
        if (MapIndex < 20)
        {
            return 50 * type;
        }
        else if (MapIndex < 50)
        {
            return 100 * type;
        }
        else
        {
            return 150 * type;
        }
    }
    /// <summary>
    /// Fills the five enemy slots. Each enemy gets a difficulty, which sets a reward and a power
    /// offset from FightPower. Three distinct dinosaurs, from the ids allowed by
    /// CardHighestQuality, are then redrawn until their power lands near the target. Needs
    /// NickNames to be loaded and CardHighestQuality to be at least 1.
    /// </summary>
    public void GetEnemySlot()
    {
        // Clearing FirstBattle first means LoadNickName will not generate the enemies again on
        // later starts once this state is saved.
        FirstBattle = false;
        for (int i = 0; i < 5; i++)
        {
            int Difficulty = Random.Range(0, 3);
            float Ratio = 0f;
            int Reward = 0;
            // Difficulty 0 aims up to 20% above the player's power and pays 500. Difficulty 1 aims
            // 10 to 20% below and pays 300. Difficulty 2 aims 20 to 50% below and pays 150.
            switch (Difficulty)
            {
                case 0:
                    Ratio = Random.Range(0f, 0.2f);
                    Reward = 500;
                    break;
                case 1:
                    Ratio = Random.Range(-0.2f, -0.1f);
                    Reward = 300;
                    break;
                case 2:
                    Ratio = Random.Range(-0.5f, -0.2f);
                    Reward = 150;
                    break;
            }
            int Power = (int)(FightPower * (1 + Ratio));
            // The target never drops below 400000. Example: FightPower 300000 at ratio -0.3 gives
            // 210000, which is raised to 400000.
            Power = Power < 400000 ? 400000 : Power;
            List<int> CardId = new List<int>();
            List<int> CardCount = new List<int>();
            List<int> CardPower = new List<int>();
            List<int> CardGrowth = new List<int>();
            int TempPower;
            int TempDeviation;
            do
            {
                CardId.Clear();
                CardCount.Clear();
                CardPower.Clear();
                CardGrowth.Clear();
                TempPower = 0;

                for (int j = 0; j < 3; j++)
                {
                    while(true)
                    {
                        // Ids are drawn from 0 up to the exclusive bound for the player's best
                        // quality, and duplicates are drawn again. Example: CardHighestQuality 3
                        // allows ids 0 to 33.
                        int Index = Random.Range(0, DinosaurCardQualityIndex[CardHighestQuality - 1]);
                        if (CardId.Contains(Index))
                        {
                            continue;
                        }
                        int Quality = DinosaurDatas[Index].QualityNumber;
                        CardId.Add(Index);
                        CardCount.Add(1);
                        CardPower.Add(DinosaurDatas[Index].Attack + DinosaurDatas[Index].Defence);
                        // Growth is the gain in attack plus defence for each extra copy, truncated
                        // to int. It mirrors the per-copy term in GetMyPower.
                        CardGrowth.Add((int)((DinosaurDatas[Index].Attack + DinosaurDatas[Index].Defence) * DinosaurCardQualityRatio[Quality - 1]));
                        TempPower += CardPower[j];
                        break;
                    }
                }
                TempDeviation = TempPower - Power;
                int TempGrowth = 0;
                // When the cards fall more than 10000 short, random cards gain copies one at a
                // time until the shortfall is at most 10000, and the draw is accepted. The final
                // power can overshoot the target by up to one growth step. Example: a target of
                // 400000 with a base of 30000 starts at -370000 and keeps adding copies.
                if (TempDeviation < -10000)
                {
                    while (TempDeviation < -10000)
                    {
                        int Index = Random.Range(0, 3);
                        CardCount[Index]++;
                        TempDeviation += CardGrowth[Index];
                        TempGrowth += CardGrowth[Index];
                    }
                    TempPower += TempGrowth;
                    break;
                }
            } while (TempDeviation >= 10000);
            // Every enemy array is written at the same index i, so the arrays need at least five
            // entries. The inner card arrays are replaced with new three-entry arrays.
            BattleEnemyState[i] = true;
            BattleEnemyDifficulty[i] = Difficulty;
            BattleEnemyHead[i] = Random.Range(0, 200);
            // The name comes from NickNames, which is why generation runs only after the list has
            // loaded.
            BattleEnemyName[i] = NickNames[Random.Range(0, NickNames.Length)];
            BattleEnemyReward[i] = Reward;
            BattleEnemyPower[i] = TempPower;
            BattleEnemyCardId[i] = CardId.ToArray();
            BattleEnemyCardCount[i] = CardCount.ToArray();
        }
    }

    /// <summary>
    /// Filled by LoadNickName; stays empty if the file cannot be read.
    /// </summary>
    public string[] NickNames = new string[0];

    #region 数据
    public int Head;                // 头像
    public int StoreRefreshTime;    // 记录商店上次刷新时间（年份中的第几天）
    public bool StoreRefresh;       // 是否检查了刷新
    public int LotteryTime;         // 记录上次抽卡时间（年份中的第几天，满足隔天重置）
    public int TimeLimitedPackageTime;  // 记录首次启动限时礼包倒计时时间（单位：s）
    public int OnlineTotalTime;     // 累积在线时长
    public int DailyRewardTime;     // 每日登录的年份中的第几天
    public int DailyRewardTimes;
    public int SignInRewardTime;    // 签到时间
    public int SignInRewardTimes;   // 累积签到次数
    public int GuideIndex;          // 游戏进行的步骤进度
    public int MapIndex;            // 关卡进度
    public int BattleRewardProgress;// 战斗领取奖励的进度
    public bool RefreshMapView;     // 是否刷新了关卡界面
    public int VictoryCount;         // 连胜次数
    public bool ForceDefeat;        // 强制战败
    /// <summary>
    /// Not saved. UpdateSlot and GetBestSlot set it, and GetEnemySlot uses it as the base for enemy
    /// targets.
    /// </summary>
    public int FightPower;          // 战力值
    /// <summary>
    /// Starts at 0 and is only ever raised. GetEnemySlot indexes DinosaurCardQualityIndex with this
    /// value minus 1.
    /// </summary>
    public int CardHighestQuality;  // 最高品质等级
    #endregion

    #region 常量
    #region 恐龙卡牌价格
    public readonly int[] DinosaurRecyclePrice = new int[]
    {
        10,
        20,
        30,
        500,
        300,
        400,
        300,
        2475,
    };
    #endregion
    #region 卡包价格
    /// <summary>
    /// CardPackagePrice, CardPackageName and CardPackageDinosaurRatio each have four entries.
    /// GetCardPackageReward picks a ratio row by packageIndex.
    /// </summary>
    public readonly int[] CardPackagePrice = new int[]
    {
        100, 200, 1000, 4950
    };
    public readonly string[] CardPackageName = new string[]
    {
        "经典卡包", "豪华卡包", "荣耀卡包", "黑钻卡包"
    };
    /// <summary>
    /// Each row holds cumulative upper bounds: a roll below entry j, and not below any earlier
    /// entry, picks dinosaur j. A dinosaur's chance is therefore its bound minus the previous one.
    /// The first row has 80 bounds, one per DinosaurCardCount entry. Once a row reaches 1, every
    /// later id has no chance from this draw. Example: index 12 has 0.62 - 0.6 = 2%.
    /// </summary>
    public readonly float[][] CardPackageDinosaurRatio = new float[][]
    {
        #region 经典卡包恐龙概率区间
        new float[]
        {
            0.05f,
            0.1f,
            0.15f,
            0.2f,
            0.25f,
            0.3f,
            0.35f,
            0.4f,
            0.45f,
            0.5f,
            0.55f,
            0.6f,
            0.62f,
            0.64f,
            0.66f,
            0.68f,
            0.7f,
            0.72f,
            0.74f,
            0.76f,
            0.8f,
            0.82f,
            0.84f,
            0.86f,
            0.88f,
            0.9f,
            0.92f,
            0.925f,
            0.93f,
            0.935f,
            0.94f,
            0.945f,
            0.95f,
            0.955f,
            0.955f,
            0.955f,
            0.955f,
            0.96f,
            0.965f,
            0.97f,
            0.975f,
            0.975f,
            0.98f,
            0.98f,
            0.98f,
            0.985f,
            0.985f,
            0.99f,
            0.99f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.996f,
            0.996f,
            0.997f,
            0.998f,
            0.998f,
            0.999f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
        },
        #endregion
        #region 豪华卡包恐龙概率区间
        new float[]
        {
            0.05f,
            0.1f,
            0.15f,
            0.2f,
            0.25f,
            0.3f,
            0.35f,
            0.4f,
            0.45f,
            0.5f,
            0.55f,
            0.6f,
            0.62f,
            0.64f,
            0.66f,
            0.68f,
            0.7f,
            0.72f,
            0.74f,
            0.76f,
            0.8f,
            0.82f,
            0.84f,
            0.86f,
            0.88f,
            0.9f,
            0.92f,
            0.925f,
            0.93f,
            0.935f,
            0.94f,
            0.945f,
            0.95f,
            0.955f,
            0.955f,
            0.955f,
            0.955f,
            0.96f,
            0.965f,
            0.97f,
            0.975f,
            0.975f,
            0.98f,
            0.98f,
            0.98f,
            0.985f,
            0.985f,
            0.99f,
            0.99f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.996f,
            0.996f,
            0.997f,
            0.998f,
            0.998f,
            0.999f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
        },
        #endregion
        #region 荣耀卡包恐龙概率区间
        new float[]
        {
            0.05f,
            0.1f,
            0.15f,
            0.2f,
            0.25f,
            0.3f,
            0.35f,
            0.4f,
            0.45f,
            0.5f,
            0.55f,
            0.6f,
            0.62f,
            0.64f,
            0.66f,
            0.68f,
            0.7f,
            0.72f,
            0.74f,
            0.76f,
            0.8f,
            0.82f,
            0.84f,
            0.86f,
            0.88f,
            0.9f,
            0.92f,
            0.925f,
            0.93f,
            0.935f,
            0.94f,
            0.945f,
            0.95f,
            0.955f,
            0.955f,
            0.955f,
            0.955f,
            0.96f,
            0.965f,
            0.97f,
            0.975f,
            0.975f,
            0.98f,
            0.98f,
            0.98f,
            0.985f,
            0.985f,
            0.99f,
            0.99f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.996f,
            0.996f,
            0.997f,
            0.998f,
            0.998f,
            0.999f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
        },
        #endregion
        #region 黑钻卡包恐龙概率区间
        new float[]
        {
            0.05f,
            0.1f,
            0.15f,
            0.2f,
            0.25f,
            0.3f,
            0.35f,
            0.4f,
            0.45f,
            0.5f,
            0.55f,
            0.6f,
            0.62f,
            0.64f,
            0.66f,
            0.68f,
            0.7f,
            0.72f,
            0.74f,
            0.76f,
            0.8f,
            0.82f,
            0.84f,
            0.86f,
            0.88f,
            0.9f,
            0.92f,
            0.925f,
            0.93f,
            0.935f,
            0.94f,
            0.945f,
            0.95f,
            0.955f,
            0.955f,
            0.955f,
            0.955f,
            0.96f,
            0.965f,
            0.97f,
            0.975f,
            0.975f,
            0.98f,
            0.98f,
            0.98f,
            0.985f,
            0.985f,
            0.99f,
            0.99f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.995f,
            0.996f,
            0.996f,
            0.997f,
            0.998f,
            0.998f,
            0.999f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
        },
        #endregion
    };
    #endregion
    #region 商店参数
    /// <summary>
    /// Ten non-decreasing bounds ending at 1, in the same cumulative form as the package rows.
    /// </summary>
    public readonly float[] LotteryRatio = new float[]
    {
        0.08f,
        0.13f,
        0.23f,
        0.43f,
        0.58f,
        0.68f,
        0.73f,
        0.83f,
        0.9f,
        1f
    };
    /// <summary>
    /// This table and TimeLimitedPackageTotalTimes have three entries each, as do
    /// TimeLimitedPackageTimes and TimeLimitedPackageIsGained.
    /// </summary>
    public readonly int[] TimeLimitedPackageUnlockTime = new int[]
    {
        60,
        180,
        300
    };
    public readonly int[] TimeLimitedPackageTotalTimes = new int[]
    {
        1,
        2,
        4
    };
    #endregion
    #region 恐龙卡牌属性关系
    /// <summary>
    /// Growth per extra copy by quality, indexed by QualityNumber - 1: 2% for qualities 1 and 2,
    /// and 5% for qualities 3 to 8. QualityNumber must be 1 to 8.
    /// </summary>
    public readonly float[] DinosaurCardQualityRatio = new float[]
    {
        0.02f,
        0.02f,
        0.05f,
        0.05f,
        0.05f,
        0.05f,
        0.05f,
        0.05f,
    };
    /// <summary>
    /// Exclusive upper bounds on enemy card ids, indexed by CardHighestQuality - 1. The bounds
    /// rise, so a better best card opens a wider id range, from 12 ids up to all 80.
    /// </summary>
    public readonly int[] DinosaurCardQualityIndex = new int[]
    {
        12,
        27,
        34,
        37,
        53,
        58,
        74,
        80,
    };
    #endregion
    #endregion
    #region 存档读档内容
    public bool Agreement;          // 是否已经同意过用户协议
    public string NickName;         // 昵称
    public int Coin = 100;               // 金币
    /// <summary>
    /// Loaded at Start. Save writes the current time rather than this field.
    /// </summary>
    public System.DateTime QuitTime = System.DateTime.Now;

    // 商店
    public int StoreRefreshTimes = 10;
    public int[] StoreCardId = new int[4]; // 四张供出售的卡
    /// <summary>
    /// One sold-out flag per StoreCardId entry.
    /// </summary>
    public bool[] StoreCardSoldOut = new bool[4];

    // 扭蛋部分
    public int LotteryTimes = 10;
    public bool FreeLottery = true;

    // 组合礼包
    public bool RefreshPrepareViewSwitchPopup = true;
    public System.DateTime TimeLimitedGiftTime = System.DateTime.Now.AddDays(-1);
    public bool TimeLimitedGift = true;
    public int[] TimeLimitedPackageTimes = new int[3];
    public bool[] TimeLimitedPackageIsGained = new bool[3];

    // 首页 - 卡片部分
    public int[] DinosaurCardCount = new int[80]; // ['编号' = '数量']
    /// <summary>
    /// Three slots holding dinosaur ids, where -1 marks an empty slot. GetMyPower returns 0 and
    /// LoadNickName skips enemy generation while any slot is -1.
    /// </summary>
    public List<int> DinosaurCardSlot = new List<int>() { -1, -1, -1 };
    public bool RefreshCardInventoryViewSwitchPopup = true;

    // 关卡部分
    public bool FirstBattle = true;
    /// <summary>
    /// The five enemy arrays share one index per enemy; GetEnemySlot writes all of them at the same
    /// position.
    /// </summary>
    public bool[] BattleEnemyState = new bool[5];
    public int[] BattleEnemyDifficulty = new int[5];
    public int[] BattleEnemyHead = new int[5];
    public string[] BattleEnemyName = new string[5];
    public int[] BattleEnemyReward = new int[5];
    public int[] BattleEnemyPower = new int[5];
    /// <summary>
    /// Each enemy's three card ids and copy counts. GetEnemySlot replaces these inner arrays.
    /// </summary>
    public int[][] BattleEnemyCardId = new int[5][] { new int[3], new int[3], new int[3], new int[3], new int[3] };
    public int[][] BattleEnemyCardCount = new int[5][] { new int[3], new int[3], new int[3], new int[3], new int[3] };
    public bool RefreshBattleView = true;
    #endregion
}
