/*
 * Shows the pre-battle screen: the player's three slotted cards with copy counts and fury markers
 * at 10 or more copies, the opponent's cards face down, both fight powers, and either the map
 * number or the arena label. Tapping a slot opens an info popup whose switch button lists the
 * other owned cards. Picking one, watching an ad for the best slots, or a guide step redraws the
 * slots through UpdateCard. Starting the battle reveals the opponent's cards one by one behind a
 * mask, then closes this view, creates the game view and loads the game scene.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 准备界面
/// </summary>
public class PrepareView : BaseView
{
    // 对手名字
    private Text enemyname;
    // 地图标题
    private Text maptitle;
    // 地图数字
    private Text mapnumber;
    // 开始游戏
    private Button startbtn;
    // 开始游戏动画
    private DOTweenAnimation startbtndotween1;
    // 开始游戏动画
    private DOTweenAnimation startbtndotween2;
    // 广告增加到最优槽
    private Button adbtn;
    // 关闭按钮
    private Button closebtn;

    // 我的战斗力
    private Text mypower;
    // 敌人战斗力
    private Text enemypower;
    // 我的名字
    private Text myname;

    // 槽按钮
    private Button[] mycardbtn = new Button[3];
    // 我的槽
    private Image[] mycard = new Image[3];
    // 狂暴标识
    private GameObject[] mycardfurymode = new GameObject[3];
    // 剩余数量
    private Text[] mycardcount = new Text[3];
    // 敌人槽
    private Image[] enemycard = new Image[3];
    // 狂暴标识
    private GameObject[] enemycardfurymode = new GameObject[3];
    // 剩余数量
    private Text[] enemycardcount = new Text[3];
    // 敌人卡动画
    private DOTweenAnimation[] enemycardanimation = new DOTweenAnimation[3];

    // 恐龙信息弹窗
    private GameObject infopopup;
    // 恐龙信息弹窗关闭按钮
    private Button infopopupclosebtn;
    // 恐龙信息弹窗切换按钮
    private Button infopopupswitchbtn;
    // 卡片
    private Image infopopupcard;
    // 数量
    private Text infopopupcount;

    // 恐龙切换弹窗
    private GameObject switchpopup;
    // 切换列表容器
    private RectTransform switchpopuproot;
    // 恐龙切换弹窗关闭按钮
    private Button switchpopupclosebtn;

    // 遮罩
    private GameObject mask;

    // 上次槽位
    private int lastSlotIndex;
    // 槽位
    private int slotIndex = -1;
    // 卡片下标
    private int cardIndex;
    // 切换滚动列表恐龙卡片
    private List<CardItemView> cardItems = new List<CardItemView>();

    /// <summary>
    /// Caches the widgets and wires every button. temp copies the loop index, so each slot
    /// button's closure keeps its own slot number.
    /// </summary>
    private void Awake()
    {
        enemyname = GetChildComponent<Text>("top/name", false);
        maptitle = GetChildComponent<Text>("top/title", false);
        mapnumber = GetChildComponent<Text>("top/num", false);
        startbtn = GetChildComponent<Button>("mid/startbtn", false);
        startbtn.onClick.AddListener(delegate { StartCoroutine(StartGame()); });
        startbtndotween1 = GetChildComponent<DOTweenAnimation>("icon", startbtn.gameObject);
        startbtndotween2 = GetChildComponent<DOTweenAnimation>("fx", startbtn.gameObject);
        adbtn = GetChildComponent<Button>("mid/adbtn", false);
        adbtn.onClick.AddListener(delegate { GetBestSlot(); });
        closebtn = GetChildComponent<Button>("mid/closebtn", false);
        // Closing also sends a red-point update after the view is destroyed.
        closebtn.onClick.AddListener(delegate { Destroy(true, true); Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateRedPoint); });
        mypower = GetChildComponent<Text>("mid/mypower/num", false);
        enemypower = GetChildComponent<Text>("mid/enemypower/num", false);
        // The slot arrays hold three entries, so mid/mycard is expected to have at most three
        // children, each supplying a card image, a fury marker and a count.
        Transform mycard = GetChild("mid/mycard", false).transform;
        for (int i = 0; i < mycard.childCount; i++)
        {
            int temp = i;
            mycardbtn[i] = mycard.GetChild(i).GetComponent<Button>();
            mycardbtn[i].onClick.AddListener(delegate { OpenInfoPopup(temp); });
            this.mycard[i] = GetChildComponent<Image>("card", mycardbtn[i].gameObject);
            mycardfurymode[i] = GetChild("furymode", mycardbtn[i].gameObject);
            mycardcount[i] = GetChildComponent<Text>("count", mycardbtn[i].gameObject);
        }
        Transform enemycard = GetChild("mid/enemycard", false).transform;
        for (int i = 0; i < enemycard.childCount; i++)
        {
            this.enemycard[i] = GetChildComponent<Image>("card", enemycard.GetChild(i).gameObject);
            enemycardfurymode[i] = GetChild("furymode", enemycard.GetChild(i).gameObject);
            enemycardcount[i] = GetChildComponent<Text>("count", enemycard.GetChild(i).gameObject);
            // Each enemy card's tween is kept so StartGame can replay it during the reveal.
            enemycardanimation[i] = this.enemycard[i].GetComponent<DOTweenAnimation>();
        }
        myname = GetChildComponent<Text>("bottom/name", false);
        infopopup = GetChild("infopopup", false);
        infopopupclosebtn = GetChildComponent<Button>("mask", infopopup);
        infopopupclosebtn.onClick.AddListener(delegate { CloseInfoPopup(); });
        infopopupswitchbtn = GetChildComponent<Button>("switchbtn", infopopup);
        infopopupswitchbtn.onClick.AddListener(delegate { OpenSwitchPopup(); });
        infopopupcard = GetChildComponent<Image>("card", infopopup);
        infopopupcount = GetChildComponent<Text>("count", infopopup);
        switchpopup = GetChild("switchpopup", false);
        switchpopuproot = GetChildComponent<RectTransform>("scrollview/viewport/content", switchpopup, false);
        switchpopupclosebtn = GetChildComponent<Button>("closebtn", switchpopup);
        switchpopupclosebtn.onClick.AddListener(delegate { CloseSwitchPopup(); });
        mask = GetChild("mask");
    }

    protected override void ViewBind()
    {
        base.ViewBind();
        RegisterAction(typeof(PrepareViewAction).Name);
    }

    protected override void OnInit()
    {
        enemyname.text = "对手:" + SingletonMonoBehaviour<GameManager>.Get().EnemyName;
        // In map mode the title leaves a gap for mapnumber, which shows MapIndex + 1 (index 0
        // shows 1). In other modes the title is empty and the number field carries the arena
        // label.
        maptitle.text = SingletonMonoBehaviour<GameManager>.Get().GameMode == GameMode.GameMode_Map ? "第            关" : "";
        mapnumber.text = SingletonMonoBehaviour<GameManager>.Get().GameMode == GameMode.GameMode_Map ? (Singleton<DataManager>.Get().MapIndex + 1).ToString() : "竞技对决";
        mypower.text = "战斗力:" + Singleton<DataManager>.Get().FightPower;
        enemypower.text = "战斗力:" + SingletonMonoBehaviour<GameManager>.Get().EnemyPower;
        myname.text = "用户名:"+Singleton<DataManager>.Get().NickName;
        for (int i = 0; i < mycard.Length; i++)
        {
            mycard[i].sprite= Singleton<DataManager>.Get().DinosaurDatas[Singleton<DataManager>.Get().DinosaurCardSlot[i]].Card;
            // The fury marker appears at 10 or more copies of the slotted card.
            mycardfurymode[i].SetActive(Singleton<DataManager>.Get().DinosaurCardCount[Singleton<DataManager>.Get().DinosaurCardSlot[i]] >= 10);
            mycardcount[i].text = "x" + Singleton<DataManager>.Get().DinosaurCardCount[Singleton<DataManager>.Get().DinosaurCardSlot[i]];
        }
        for (int i = 0; i < enemycard.Length; i++)
        {
            // Enemy cards stay face down, with no fury marker or count, until StartGame reveals
            // them.
            enemycard[i].sprite = Singleton<UIManager>.Get().UIData.UI_CardBack;
            enemycardfurymode[i].SetActive(false);
            enemycardcount[i].gameObject.SetActive(false);
        }

        startbtndotween1.DORestart();
        startbtndotween2.DORestart();
    }

    // 开始游戏
    private IEnumerator StartGame()
    {
        // The mask stays on for the whole sequence, about 2.25 s with three enemy cards (3 × 0.25
        // s + 1.5 s).
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        mask.SetActive(true);
        startbtndotween1.DOPause();
        // Pausing can stop the pulse mid-scale, so both icons are reset to full size.
        startbtndotween1.transform.localScale = Vector3.one;
        startbtndotween2.DOPause();
        startbtndotween2.transform.localScale = Vector3.one;
        for (int i = 0; i < enemycardanimation.Length; i++)
        {
            enemycardanimation[i].DORestart();
        }
        for (int i = 0; i < enemycard.Length; i++)
        {
            // The wait comes before each card, so the cards turn over 0.25 s apart.
            yield return new WaitForSeconds(0.25f);
            enemycard[i].sprite = Singleton<DataManager>.Get().DinosaurDatas[SingletonMonoBehaviour<GameManager>.Get().EnemyCardId[i]].Card;
            // The opponent's fury marker uses the same 10-copy threshold as the player's slots.
            enemycardfurymode[i].SetActive(SingletonMonoBehaviour<GameManager>.Get().EnemyCardCount[i] >= 10);
            enemycardcount[i].gameObject.SetActive(true);
            enemycardcount[i].text = "x" + SingletonMonoBehaviour<GameManager>.Get().EnemyCardCount[i];
        }
        yield return new WaitForSeconds(1.5f);
        mask.SetActive(false);
        // The view is torn down first; then the menu and open views are closed, the game view is
        // created and scene_game is loaded.
        Destroy(true,true);
        Singleton<UINotify>.Get().SendNotification(UIEvent.CloseMenu);
        Singleton<UINotify>.Get().SendNotification(UIEvent.CloseView);
        Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Game);
        Singleton<LoadingManager>.Get().LoadNextScene("scene_game");
    }

    // 获取最优
    private void GetBestSlot()
    {
        // Nothing changes unless the ad's callback runs. DataManager then picks the slots, the
        // slots are redrawn, other views are told through UpdateCard and a best-slot tip appears.
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        SingletonMonoBehaviour<AdManager>.Get().PlayAd(()=> {
            Singleton<DataManager>.Get().GetBestSlot();
            UpdateCard(0);
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCard);
            Singleton<FxManager>.Get().SpawnFx(Singleton<UIManager>.Get().UIData.Fx_Tips, TipsType.TipsType_BestSlot);
        });
    }

    // 打开弹窗
    private void OpenInfoPopup(int slotIndex)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        // Stores the tapped slot and the card id in it; OpenSwitchPopup builds its list from both.
        this.slotIndex = slotIndex;
        cardIndex = Singleton<DataManager>.Get().DinosaurCardSlot[slotIndex];
        infopopup.SetActive(true);
        // The popup reuses the slot's current sprite rather than looking the card up again.
        infopopupcard.sprite = mycard[slotIndex].sprite;
        infopopupcount.text = string.Format("当前卡牌数量:{0}张。",Singleton<DataManager>.Get().DinosaurCardCount[cardIndex]);
    }

    // 关闭弹窗
    private void CloseInfoPopup()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        infopopup.SetActive(false);
    }

    // 打开切换列表弹窗
    private void OpenSwitchPopup()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        infopopup.SetActive(false);
        switchpopup.SetActive(true);

        // The list is rebuilt only when it was built for another slot or the data flagged it
        // stale. Otherwise the old items stay as they are.
        if(lastSlotIndex!=slotIndex || Singleton<DataManager>.Get().RefreshPrepareViewSwitchPopup)
        {
            // The stale flag is cleared so later openings for the same slot reuse the items.
            Singleton<DataManager>.Get().RefreshPrepareViewSwitchPopup = false;
            // 记录列表所属槽位
            lastSlotIndex = slotIndex;
            //生成列表
            if (cardItems.Count > 0)
            {
                // Existing items are destroyed back to front before the list is cleared and
                // refilled.
                for (int i = cardItems.Count - 1; i >= 0; i--)
                {
                    cardItems[i].Destroy(true, false);
                }
            }
            cardItems.Clear();
            // Resets the scroll content so a rebuilt list starts at its beginning.
            switchpopuproot.localPosition = Vector3.zero;
            // The attack and defence of the card now in the slot are passed to every item.
            int countAttack = Singleton<DataManager>.Get().GetDinosaurAttack(cardIndex);
            int countDefence = Singleton<DataManager>.Get().GetDinosaurDefence(cardIndex);
            // Walks card ids from highest to lowest, so higher ids are listed first. Unowned cards
            // and the card already in this slot are skipped, while cards in other slots stay in
            // the list.
            for (int i = Singleton<DataManager>.Get().DinosaurCardCount.Length - 1; i >= 0; i--)
            {
                if (Singleton<DataManager>.Get().DinosaurCardCount[i] != 0 && cardIndex != i)
                {
                    CardItemView item = Singleton<UIManager>.Get().CreateView<CardItemView>(UI_Type_Enum.E_CardItem);
                    MyTools.AddChild_ClearAll(item.transform, switchpopuproot);
                    // UpdateCard is passed to each item as its callback, together with the slot
                    // and the candidate id.
                    item.InitUI(slotIndex, i, true, UpdateCard, countAttack, countDefence);
                    cardItems.Add(item);
                }
            }
        }
    }

    // 关闭切换列表弹窗
    private void CloseSwitchPopup()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        switchpopup.SetActive(false);
    }

    // 更新卡片
    private void UpdateCard(int temp)
    {
        // Closes the switch list and redraws the fight power and all three slots from DataManager.
        // The int argument is never read, so callers pass 0.
        switchpopup.SetActive(false);
        mypower.text = "战斗力:" + Singleton<DataManager>.Get().FightPower;
        for (int i = 0; i < mycard.Length; i++)
        {
            mycard[i].sprite = Singleton<DataManager>.Get().DinosaurDatas[Singleton<DataManager>.Get().DinosaurCardSlot[i]].Card;
            mycardfurymode[i].SetActive(Singleton<DataManager>.Get().DinosaurCardCount[Singleton<DataManager>.Get().DinosaurCardSlot[i]] >= 10);
            mycardcount[i].text = "x" + Singleton<DataManager>.Get().DinosaurCardCount[Singleton<DataManager>.Get().DinosaurCardSlot[i]];
        }
    }

    // 新手引导通知
    public void OnGuideNotifycation()
    {
        // Guide indices 16 and 22 apply the best-slot change without an ad; 17 and 23 start the
        // battle exactly as the start button does.
        switch (Singleton<DataManager>.Get().GuideIndex)
        {
            case 16:
            case 22:
                Singleton<DataManager>.Get().GetBestSlot();
                UpdateCard(0);
                Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCard);
                Singleton<FxManager>.Get().SpawnFx(Singleton<UIManager>.Get().UIData.Fx_Tips, TipsType.TipsType_BestSlot);
                break;
            case 17:
            case 23:
                StartCoroutine(StartGame());
                break;
        }
    }
}
