/*
 * Plays a three-round card battle as a chain of coroutines, then shows the result screen and pays
 * out its rewards. OnInit copies the player's three slotted cards and the enemy's three cards and
 * works out each round's result, damage and same-name bonus before any animation starts. Ready
 * hands off to Round, Round to Fight, and Fight loops back to Round until the third round, then
 * calls Ending. Skip stops that chain and goes straight to Ending, which reuses the precomputed
 * results, writes progress into DataManager and picks the ad multiplier. GainReward,
 * GainRewardByAd and the close button each destroy the view and rebuild the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 战报界面
/// </summary>
public class GameView : BaseView
{
    #region 界面构件
    /// <summary>
    /// Ready-phase widgets; this phase only ever shows the first round's pair of cards.
    /// </summary>
    private GameObject ready;
    private Image readyenemycard;
    private GameObject readyenemycardfurymode;
    private Text readyenemycardcount;
    private Image readymycard;
    private GameObject readymycardfurymode;
    private Text readymycardcount;

    /// <summary>
    /// Round banner; roundnumfx receives the same text as roundnum.
    /// </summary>
    private GameObject round;
    private Text roundnum;
    private Text roundnumfx;

    /// <summary>
    /// Fight-phase widgets. On the player's side, myextracard is tweened onto mycard once per extra
    /// copy to show the copies stacking up.
    /// </summary>
    private GameObject fight;
    private Animator fightAnimator;
    private Text fightroundnum;
    private Image enemycardoverlap;
    private Image enemycard;
    private Image enemycardfurymode;
    private Image enemycardfurymodefx;
    private Text enemycardcount;
    private Text enemycardbuff;
    private DOTweenAnimation enemycardbuffdotween;
    private Image mycardoverlap;
    private Image mycard;
    private Image myextracard;
    private Image mycardfurymode;
    private Image mycardfurymodefx;
    private Text mycardcount;
    private Text mycardbuff;
    private DOTweenAnimation mycardbuffdotween;
    private Transform skillname;
    /// <summary>
    /// Every Image under skillname, used in parallel with a card's SkillImage ids, so the hierarchy
    /// needs at least as many images as the longest SkillImage array.
    /// </summary>
    private Image[] skillnameimage;
    private Text damage;
    private Button skipbtn;

    /// <summary>
    /// Result-screen widgets: score, title text, diamond reward, and the ad-multiplied and plain
    /// collect buttons.
    /// </summary>
    private GameObject ending;
    private Animator endingAnimator;
    private Text score;
    private Text title;
    private Text reward;
    private Image cardreward;
    private Button gainbtn;
    private Image times;
    private Button confirmbtn;
    private Button closebtn;

    //额外奖励
    private GameObject extrareward;
    /// <summary>
    /// Popup for the bonus card given on every fifth map stage; its confirm button calls Confirm.
    /// </summary>
    private DOTweenAnimation extrarewarddotween;
    private Image extracardreward;
    private Button extrarewardconfirmbtn;
    #endregion

    /// <summary>
    /// 回合
    /// </summary>
    private int roundIndex;
    /// <summary>
    /// 玩家卡牌编号
    /// </summary>
    private int[] myCardId;
    /// <summary>
    /// 玩家卡牌数量
    /// </summary>
    private int[] myCardCount;
    /// <summary>
    /// 敌方卡牌编号
    /// </summary>
    private int[] enemyCardId;
    /// <summary>
    /// 敌方卡牌数量
    /// </summary>
    private int[] enemyCardCount;
    /// <summary>
    /// 每回合战斗结果
    /// </summary>
    private bool[] roundResult = new bool[3];
    /// <summary>
    /// 胜利场数
    /// </summary>
    private int victoryCount;
    /// <summary>
    /// 每回合战斗伤害积分
    /// </summary>
    private int[] roundDamage = new int[3];
    /// <summary>
    /// 每回合进攻品质倍数
    /// </summary>
    private float[] roundMyDamageRatio = new float[3];
    /// <summary>
    /// 每回合防御品质倍数
    /// </summary>
    private float[] roundEnemyDamageRatio = new float[3];
    /// <summary>
    /// 奖励数量
    /// </summary>
    private int rewardCount;
    /// <summary>
    /// 奖励广告倍数
    /// </summary>
    private int rewardAdTimes;
    /// <summary>
    /// 发送引导通知时屏蔽领取
    /// </summary>
    private bool block;

    /// <summary>
    /// Resolves every widget by a path relative to one of the four phase roots (ready, round,
    /// fight, ending) and wires each button once.
    /// </summary>
    private void Awake()
    {
        ready = GetChild(nameof(ready), true);
        readyenemycard = this.GetChildComponent<Image>("mid/enemycard/card", ready);
        readyenemycardfurymode = GetChild("mid/enemycard/furymode", ready);
        readyenemycardcount = this.GetChildComponent<Text>("mid/enemycard/count", ready);
        readymycard = this.GetChildComponent<Image>("mid/mycard/card", ready);
        readymycardfurymode = GetChild("mid/mycard/furymode", ready);
        readymycardcount = this.GetChildComponent<Text>("mid/mycard/count", ready);

        round = GetChild(nameof(round), true);
        roundnum = this.GetChildComponent<Text>("mid/roundnum", round);
        // Looked up under roundnum's own GameObject rather than under the round root.
        roundnumfx = this.GetChildComponent<Text>("roundnumfx", roundnum.gameObject, true);

        fight = GetChild(nameof(fight), true);
        fightAnimator = fight.GetComponent<Animator>();
        fightroundnum = this.GetChildComponent<Text>("mid/roundnum", fight);
        GameObject fightenemycard = GetChild("mid/enemycard", fight);
        enemycardoverlap = this.GetChildComponent<Image>("card1/multiple", fightenemycard);
        enemycard = this.GetChildComponent<Image>("card1/card", fightenemycard);
        enemycardfurymode = this.GetChildComponent<Image>("card1/furymode", fightenemycard);
        // The glow effects are children of the fury-mode images, so Fight toggles both together.
        enemycardfurymodefx = this.GetChildComponent<Image>("fx", enemycardfurymode.gameObject, true);
        enemycardcount = this.GetChildComponent<Text>("card1/count", fightenemycard);
        enemycardbuff = this.GetChildComponent<Text>("buff", fightenemycard, true);
        // Fight restarts these DOTween animations to replay the bonus popup each round.
        enemycardbuffdotween = enemycardbuff.GetComponent<DOTweenAnimation>();
        GameObject fightmycard = GetChild("mid/mycard", fight);
        mycardoverlap = this.GetChildComponent<Image>("card1/multiple", fightmycard);
        mycard = this.GetChildComponent<Image>("card1/card", fightmycard);
        myextracard = this.GetChildComponent<Image>("card1/extracard", fightmycard);
        mycardfurymode = this.GetChildComponent<Image>("card1/furymode", fightmycard);
        mycardfurymodefx = this.GetChildComponent<Image>("fx", mycardfurymode.gameObject, true);
        mycardcount = this.GetChildComponent<Text>("card1/count", fightmycard);
        mycardbuff = this.GetChildComponent<Text>("buff", fightmycard, true);
        mycardbuffdotween = mycardbuff.GetComponent<DOTweenAnimation>();
        skillname = GetChild("mid/skillname", fight).transform;
        skillnameimage = skillname.GetComponentsInChildren<Image>();
        damage = this.GetChildComponent<Text>("mid/damagetext", fight);
        skipbtn = this.GetChildComponent<Button>("mid/skipbtn", fight);
        // Skip is only reachable during the fight phase, because Round hides this button before
        // the guide reaches step 20.
        skipbtn.onClick.AddListener(() => { Skip(); });

        ending = GetChild(nameof(ending), true);
        endingAnimator = ending.GetComponent<Animator>();
        score = this.GetChildComponent<Text>("mid/score/result", ending);
        title = this.GetChildComponent<Text>("mid/base/contentbg/text", ending);
        gainbtn = this.GetChildComponent<Button>("mid/btns/gainbtn", ending);
        reward = this.GetChildComponent<Text>("mid/bouns/value", ending);
        cardreward = this.GetChildComponent<Image>("mid/base/cardbouns/icon", ending);
        gainbtn = this.GetChildComponent<Button>("mid/btns/gainbtn", ending);
        gainbtn.onClick.AddListener(() => { GainRewardByAd(); });
        times = this.GetChildComponent<Image>("title", gainbtn.gameObject, true);
        confirmbtn = this.GetChildComponent<Button>("mid/btns/confirmbtn", ending);
        confirmbtn.onClick.AddListener(() => { GainReward(); });
        closebtn = this.GetChildComponent<Button>("mid/btns/closebtn", ending);
        closebtn.onClick.AddListener(() =>
        {
            // Leaves the battle and returns to the menu without granting any reward.
            Destroy(true, true); Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Menu);
        });
        //额外奖励
        extrareward = GetChild("popup", ending, true);
        extrarewarddotween = this.GetChildComponent<DOTweenAnimation>("list", extrareward, true);
        extracardreward = this.GetChildComponent<Image>("card", extrarewarddotween.gameObject, true);
        extrarewardconfirmbtn = this.GetChildComponent<Button>("confirmbtn", extrarewarddotween.gameObject, true);
        // Confirm closes the bonus-card popup and starts the "extra" ending animation.
        extrarewardconfirmbtn.onClick.AddListener(() => { Confirm(); });
    }
    protected override void ViewBind()
    {
        base.ViewBind();
        // Registers this view's action handler with the base view under the type name of
        // GameViewAction.
        RegisterAction(typeof(GameViewAction).Name);
    }
    /// <summary>
    /// Precomputes the whole battle before anything is shown, so Fight, Skip and Ending only read
    /// these arrays. Each array is indexed 0..2, one entry per round.
    /// </summary>
    protected override void OnInit()
    {
        myCardId = Singleton<DataManager>.Get().DinosaurCardSlot.ToArray();
        // Reads the owned count of each of the first three slotted card ids, so the slot list must
        // hold at least three ids.
        myCardCount = new int[] { Singleton<DataManager>.Get().DinosaurCardCount[myCardId[0]], Singleton<DataManager>.Get().DinosaurCardCount[myCardId[1]], Singleton<DataManager>.Get().DinosaurCardCount[myCardId[2]] };
        enemyCardId = SingletonMonoBehaviour<GameManager>.Get().EnemyCardId;
        enemyCardCount = SingletonMonoBehaviour<GameManager>.Get().EnemyCardCount;
        // Forced defeat: every round counts as lost, and the damage shown is the player's own
        // card's defence.
        if (Singleton<DataManager>.Get().ForceDefeat)
        {
            victoryCount = 0;
            for (int i = 0; i < 3; i++)
            {
                roundResult[i] = false;
                roundDamage[i] = Singleton<DataManager>.Get().GetDinosaurDefence(myCardId[i]);
                // Bonus percent is the quality ratio (quality is 1-based, hence -1) times extra
                // copies times 100. For example, a ratio of 0.05 with 4 copies gives 0.05 * 3 *
                // 100 = 15, shown as +15%.
                roundEnemyDamageRatio[i] = Singleton<DataManager>.Get().DinosaurCardQualityRatio[Singleton<DataManager>.Get().DinosaurDatas[enemyCardId[i]].QualityNumber - 1] * (enemyCardCount[i] - 1) * 100;
            }
        }
        else
        {
            victoryCount = 0;
            for (int i = 0; i < 3; i++)
            {
                roundMyDamageRatio[i] = Singleton<DataManager>.Get().DinosaurCardQualityRatio[Singleton<DataManager>.Get().DinosaurDatas[myCardId[i]].QualityNumber - 1] * (myCardCount[i] - 1) * 100;
                roundEnemyDamageRatio[i] = Singleton<DataManager>.Get().DinosaurCardQualityRatio[Singleton<DataManager>.Get().DinosaurDatas[enemyCardId[i]].QualityNumber - 1] * (enemyCardCount[i] - 1) * 100;
                // GetBattleResult returns whether the player wins the round and writes that
                // round's damage through the ref argument.
                roundResult[i] = Singleton<DataManager>.Get().GetBattleResult(myCardId[i], roundMyDamageRatio[i], enemyCardId[i], roundEnemyDamageRatio[i], ref roundDamage[i]);
                if (roundResult[i]) victoryCount += 1;
            }
        }
        // Round increments roundIndex before use, so Fight sees 1..3 and indexes the arrays with
        // roundIndex - 1.
        roundIndex = 0;
        StartCoroutine(Ready());
    }
    public override void OnClose()
    {
        base.OnClose();
        // Hides the result panel when the view closes.
        ending.SetActive(false);
    }
    /// <summary>
    /// 准备阶段
    /// </summary>
    /// <returns></returns>
    private IEnumerator Ready()
    {
        ready.SetActive(true);

        readyenemycard.sprite = Singleton<DataManager>.Get().DinosaurDatas[enemyCardId[0]].Card;
        readyenemycardfurymode.SetActive(enemyCardCount[0] >= 10);
        readyenemycardcount.text = "x" + enemyCardCount[0];
        // Reads the card id from the slot list again instead of from myCardId.
        readymycard.sprite = Singleton<DataManager>.Get().DinosaurDatas[Singleton<DataManager>.Get().DinosaurCardSlot[0]].Card;
        readymycardfurymode.SetActive(myCardCount[0] >= 10);
        readymycardcount.text = "x" + myCardCount[0];
        yield return new WaitForSeconds(1.5f);

        ready.SetActive(false);
        StartCoroutine(Round());
    }
    /// <summary>
    /// 回合阶段
    /// </summary>
    /// <returns></returns>
    private IEnumerator Round()
    {
        round.SetActive(true);

        roundIndex += 1;
        roundnum.text = string.Format("第 {0} 回 合", roundIndex);
        roundnumfx.text = string.Format("第 {0} 回 合", roundIndex);
        yield return new WaitForSeconds(2f);

        round.SetActive(false);
        skipbtn.gameObject.SetActive(Singleton<DataManager>.Get().GuideIndex >= 20);
        StartCoroutine(Fight());
    }
    /// <summary>
    /// 战斗阶段
    /// </summary>
    /// <returns></returns>
    private IEnumerator Fight()
    {
        fight.SetActive(true);
        // Skip sets the animator speed to 0, so it is restored here.
        fightAnimator.speed = 1;
        fightAnimator.SetTrigger("showup");
        // The overlap image stays transparent until the first stacking step turns it opaque.
        mycardoverlap.color = new Color(1f, 1f, 1f, 0f);
        enemycardfurymode.enabled = false;
        enemycardfurymodefx.enabled = false;
        mycardfurymode.enabled = false;
        mycardfurymodefx.enabled = false;

        fightroundnum.text = string.Format("第\n{0}\n回\n合", roundIndex);
        // The enemy shows its full stack and bonus immediately; only the player's side builds up
        // copy by copy.
        enemycardoverlap.enabled = enemyCardCount[roundIndex - 1] > 1;
        enemycard.sprite = Singleton<DataManager>.Get().DinosaurDatas[enemyCardId[roundIndex - 1]].Card;
        enemycard.color = Color.white;
        enemycardcount.text = "x" + enemyCardCount[roundIndex - 1];
        float enemyRatio = Singleton<DataManager>.Get().DinosaurCardQualityRatio[Singleton<DataManager>.Get().DinosaurDatas[enemyCardId[roundIndex - 1]].QualityNumber - 1] * (enemyCardCount[roundIndex - 1] - 1) * 100;
        enemycardbuff.text = string.Format("同名卡加成\n<color=#FFF700>攻击 +{0}%</color>\n<color=#00FFFD>防御 +{0}%</color>", enemyRatio);
        enemycardbuffdotween.DORestart(false);
        mycard.sprite = Singleton<DataManager>.Get().DinosaurDatas[myCardId[roundIndex - 1]].Card;
        mycard.color = Color.white;
        myextracard.sprite = mycard.sprite;
        mycardcount.text = "x1";
        mycardbuff.text = "";
        // Parks the extra card off-screen; each tween loop then moves it back onto the main card.
        myextracard.transform.localPosition = new Vector3(-1125, -1000);
        yield return new WaitForSeconds(1f);

        //同名卡叠加效果
        enemycardfurymode.enabled = enemyCardCount[roundIndex - 1] >= 10;
        enemycardfurymodefx.enabled = enemyCardCount[roundIndex - 1] >= 10;
        float myRatio = 0;
        // With a single copy there is no stacking, myRatio stays 0 and the bonus text stays empty.
        if (myCardCount[roundIndex - 1] > 1)
        {
            int cardCount = 1;
            //卡牌数量小或等于10则喘息时间0.2秒；充能模式则剩余0.2秒的同时快速稳定的展示卡牌
            float time = myCardCount[roundIndex - 1] <= 10 ? (myCardCount[roundIndex - 1] - 1) * 0.2f : 2;
            // Above 10 copies, the steps share 1.8s, leaving 0.2s of the 2s wait as a pause. For
            // example, 19 copies give 18 steps of 0.1s each.
            float interval = myCardCount[roundIndex - 1] <= 10 ? 0.2f : 1.8f / (myCardCount[roundIndex - 1] - 1);
            //移动额外牌造成叠加
            myextracard.transform.DOLocalMove(Vector3.zero, interval).SetLoops(myCardCount[roundIndex - 1] - 1).OnStepComplete(() =>
            {
                cardCount += 1;
                mycardoverlap.color = Color.white;
                mycardcount.text = "x" + cardCount;
                myRatio = Singleton<DataManager>.Get().DinosaurCardQualityRatio[Singleton<DataManager>.Get().DinosaurDatas[myCardId[roundIndex - 1]].QualityNumber - 1] * (cardCount - 1) * 100;
                mycardbuff.text = string.Format("同名卡加成\n<color=#FFF700>攻击 +{0}%</color>\n<color=#00FFFD>防御 +{0}%</color>", myRatio);
                mycardfurymode.enabled = cardCount >= 10;
                mycardfurymodefx.enabled = cardCount >= 10;
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Overlap);
            });
            yield return new WaitForSeconds(time);
        }

        mycardbuffdotween.DORestart(false);
        yield return new WaitForSeconds(0.5f);

        //战斗动画
        int damageRatio = 1;
        // Skill types 5 through 8 divide the shown damage by 5; for example, a damage of 400 is
        // shown as -80. On a forced defeat the enemy's skill always plays; otherwise the round
        // winner's skill plays.
        if (Singleton<DataManager>.Get().ForceDefeat)
        {
            damageRatio = Singleton<DataManager>.Get().DinosaurDatas[enemyCardId[roundIndex - 1]].SkillType >= 5 && Singleton<DataManager>.Get().DinosaurDatas[enemyCardId[roundIndex - 1]].SkillType <= 8 ? 5 : 1;
            fightAnimator.SetInteger("type", Singleton<DataManager>.Get().DinosaurDatas[enemyCardId[roundIndex - 1]].SkillType);
        }
        else
        {
            int cardId = roundResult[roundIndex - 1] ? myCardId[roundIndex - 1] : enemyCardId[roundIndex - 1];
            damageRatio = Singleton<DataManager>.Get().DinosaurDatas[cardId].SkillType >= 5 && Singleton<DataManager>.Get().DinosaurDatas[cardId].SkillType <= 8 ? 5 : 1;
            fightAnimator.SetInteger("type", Singleton<DataManager>.Get().DinosaurDatas[cardId].SkillType);
        }
        int damage = roundDamage[roundIndex - 1] / damageRatio;
        skillname.gameObject.SetActive(true);
        int[] skillImage = roundResult[roundIndex - 1] ? Singleton<DataManager>.Get().DinosaurDatas[myCardId[roundIndex - 1]].SkillImage : Singleton<DataManager>.Get().DinosaurDatas[enemyCardId[roundIndex - 1]].SkillImage;
        // Enables only as many skill-name children as the winning card has skill images.
        for (int i = 0; i < skillname.childCount; i++) skillname.GetChild(i).gameObject.SetActive(i < skillImage.Length);
        for (int i = 0; i < skillImage.Length; i++)
        {
            skillnameimage[i].sprite = Singleton<UIManager>.Get().UIData.UI_SkillName[skillImage[i]];
            // From() plays the tweens from 20x scale and zero alpha back to normal, staggered by
            // 0.125s per glyph.
            skillnameimage[i].transform.DOScale(Vector3.one * 20, 0.25f).From().SetDelay(i * 0.125f).SetEase(Ease.OutQuad);
            skillnameimage[i].DOFade(0f, 0.25f).From().SetDelay(i * 0.125f).SetEase(Ease.OutQuad);
        }
        //根据胜负播放对应恐龙的技能声效
        SingletonMonoBehaviour<SoundManager>.Get().PlaySound(roundResult[roundIndex - 1] ? myCardId[roundIndex - 1] : enemyCardId[roundIndex - 1]);
        yield return new WaitForSeconds(0.5f);

        fightAnimator.SetTrigger(roundResult[roundIndex - 1] ? "attack" : "defence");
        // The field is reached through "this" because the local variable damage hides it.
        this.damage.text = "-" + damage;
        yield return new WaitForSeconds(1f);

        skillname.gameObject.SetActive(false);
        yield return new WaitForSeconds(6.5f);

        fight.SetActive(false);
        // Once the third round has finished, Ending runs instead of another Round.
        if (roundIndex != 3) StartCoroutine(Round());
        else Ending();
    }
    /// <summary>
    /// 跳过
    /// </summary>
    private void Skip()
    {
        StopAllCoroutines();
        fightAnimator.SetTrigger("reset");
        fightAnimator.speed = 0;
        fight.SetActive(false);
        Ending();
    }
    /// <summary>
    /// 战报阶段
    /// </summary>
    private void Ending()
    {
        ending.SetActive(true);

        score.text = string.Format("{0}:{1}", victoryCount, 3 - victoryCount);
        // Cleared here so a forced defeat applies to one battle only; the streak rule below may
        // set it again.
        Singleton<DataManager>.Get().ForceDefeat = false;
        if (victoryCount >= 2)
        {
            if (SingletonMonoBehaviour<GameManager>.Get().GameMode == GameMode.GameMode_Map)
            {
                // MapIndex is 0-based, so stages 4, 9, 14 and so on award the bonus card. In that
                // case the victory animation waits until Confirm triggers "extra".
                if ((Singleton<DataManager>.Get().MapIndex + 1) % 5 == 0)//每闯五关
                {
                    extrareward.SetActive(true);
                    extrarewarddotween.DORestart(false);
                    // RewardCardId is 1-based, hence the -1 when indexing the card data and the
                    // owned counts.
                    cardreward.sprite = Singleton<DataManager>.Get().DinosaurDatas[Singleton<DataManager>.Get().MapDatas[Singleton<DataManager>.Get().MapIndex].RewardCardId - 1].Card;
                    extracardreward.sprite = cardreward.sprite;
                    Singleton<DataManager>.Get().DinosaurCardCount[Singleton<DataManager>.Get().MapDatas[Singleton<DataManager>.Get().MapIndex].RewardCardId - 1] += 1;
                }
                else
                {
                    endingAnimator.SetTrigger("victory");
                    extrareward.SetActive(false);
                }
                Singleton<DataManager>.Get().VictoryCount += 1;
                // After five wins in a row, the streak resets and the next battle has even odds of
                // being forced into a defeat.
                if (Singleton<DataManager>.Get().VictoryCount == 5)//每连胜五次
                {
                    Singleton<DataManager>.Get().VictoryCount = 0;
                    //50%几率强制失败
                    Singleton<DataManager>.Get().ForceDefeat = UnityEngine.Random.Range(0, 100) < 50;
                }
                Singleton<DataManager>.Get().MapIndex += 1;
                //大于149心满级别
                if (Singleton<DataManager>.Get().MapIndex > 149) Singleton<DataManager>.Get().MapIndex = 149;
                Singleton<DataManager>.Get().RefreshMapView = true;
            }
            else//对战界面
            {
                // Battle mode: marks the beaten enemy's state as false and advances the battle
                // reward progress.
                Singleton<DataManager>.Get().BattleEnemyState[SingletonMonoBehaviour<GameManager>.Get().EnemyIndex] = false;
                Singleton<DataManager>.Get().BattleRewardProgress += 1;
                Singleton<DataManager>.Get().RefreshBattleView = true;
                endingAnimator.SetTrigger("victory");
                extrareward.SetActive(false);
            }
            title.text = "哈哈哈！\n       厉害了这战斗力！";
            //奖励
            rewardCount = SingletonMonoBehaviour<GameManager>.Get().EnemyReward;
            reward.text = "钻石\nx" + rewardCount;
            //5倍或10倍
            rewardAdTimes = UnityEngine.Random.Range(0, 100) < 50 ? 5 : 10;
            times.sprite = rewardAdTimes == 5 ? Singleton<UIManager>.Get().UIData.UI_Reward_5Times : Singleton<UIManager>.Get().UIData.UI_Reward_10Times;
            times.SetNativeSize();
            // -1 puts the ad button on the left (x = -250) and the plain collect button on the
            // right. At guide step 18 the layout is always this one; otherwise the two sides are
            // swapped at random.
            int victoryRatio = Singleton<DataManager>.Get().GuideIndex == 18 ? -1 : (UnityEngine.Random.Range(0, 100) < 50 ? -1 : 1);
            gainbtn.transform.localPosition = Vector3.right * 250 * victoryRatio;
            confirmbtn.transform.localPosition = Vector3.right * 250 * (-victoryRatio);
            // While the notification is being sent, block is true. If the notification reaches
            // this view's OnGuideNotifycation during the send, the reward is not collected then.
            if (Singleton<DataManager>.Get().GuideIndex == 18)
            {
                //18引导第一次转动轮盘强制胜利
                block = true;
                Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation);
                block = false;
            }
        }
        else
        {
            endingAnimator.SetTrigger("defeat");
            title.text = "千万别气馁！加油！\n抽卡可以增强战力！";
            // A loss resets the win streak.
            Singleton<DataManager>.Get().VictoryCount = 0;
        }

        //播放原生广告
        if (Singleton<DataManager>.Get().GuideIndex >= 20) SingletonMonoBehaviour<AdManager>.Get().PlayNative();
    }
    /// <summary>
    /// 领取奖励
    /// </summary>
    private void GainReward()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        Singleton<DataManager>.Get().Coin += rewardCount;
        Singleton<FxManager>.Get().SpawnFx(Singleton<UIManager>.Get().UIData.Fx_Reward);
        Destroy(true, true);
        Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Menu);
        Singleton<UIManager>.Get().CreateView(SingletonMonoBehaviour<GameManager>.Get().GameMode == GameMode.GameMode_Map ? UI_Type_Enum.E_Map : UI_Type_Enum.E_Battle);
        Singleton<LoadingManager>.Get().LoadNextScene("scene_menu");
    }
    /// <summary>
    /// 广告领取奖励
    /// </summary>
    private void GainRewardByAd()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        SingletonMonoBehaviour<AdManager>.Get().PlayAd(() =>
        {
            Singleton<DataManager>.Get().Coin += rewardCount * rewardAdTimes;
            Singleton<FxManager>.Get().SpawnFx(Singleton<UIManager>.Get().UIData.Fx_Reward);
            Destroy(true, true);
            Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Menu);
            Singleton<UIManager>.Get().CreateView(SingletonMonoBehaviour<GameManager>.Get().GameMode == GameMode.GameMode_Map ? UI_Type_Enum.E_Map : UI_Type_Enum.E_Battle);
            Singleton<LoadingManager>.Get().LoadNextScene("scene_menu");
        });
    }
    /// <summary>
    /// 领取额外奖励
    /// </summary>
    private void Confirm()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        endingAnimator.SetTrigger("extra");
        extrareward.SetActive(false);
    }

    /// <summary>
    /// At guide step 18, any guide notification that arrives outside Ending's own send collects the
    /// plain reward, as if the confirm button had been pressed.
    /// </summary>
    public void OnGuideNotifycation()
    {
        if (Singleton<DataManager>.Get().GuideIndex == 18 && !block) GainReward();
    }
}
