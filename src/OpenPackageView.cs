/*
 * Runs the pack-opening sequence in three steps tracked by stepIndex: after a 0.6 s lock the
 * player swipes vertically to tear the pack (step 0), then the cards of the given id array are
 * revealed one at a time by tapping (step 1), and finally the kept cards pop in together as a grid
 * (step 2). blockInput is raised while each animation plays, so Update and NextCard ignore input
 * until it clears. Each reveal raises the player's stored count of that card. The recycle popup
 * can sell copies for coins, once or doubled after an ad, which also drops that card from the
 * final grid.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 开包界面
/// </summary>
public class OpenPackageView : BaseView
{
    // 根节点
    private GameObject root;
    // 动画控制器
    private Animator animator;
    // 包背景
    private Image packagebg;
    // 包碎片
    private Image packagepiece;

    // 卡背
    private Image card;
    // 卡号
    private Text num;
    // 卡数量
    private Text count;
    // 回收按钮
    private Button recyclebtn;
    // 确定按钮
    private Button confirmbtn;

    // 弹窗
    private GameObject popup;
    // 卡数量
    private Text cardcount;
    // 卡价格
    private Text cardprice;
    // 增加按钮
    private Button addbtn;
    // 减少按钮
    private Button reducebtn;
    // 回收数量
    private Text recyclecount;
    // 直接回收
    private Button popuprecyclebtn;
    // 广告回收
    private Button popupadrecyclebtn;
    // 关闭按钮
    private Button popupclosebtn;

    // 卡片列表
    private GameObject list;
    // 列表动画
    private DOTweenAnimation listAnim;
    // 卡列表
    private Image[] cards;
    // 确定按钮
    private Button listconfirmbtn;

    // 卡片Id
    private int[] cardId;
    // 卡片下标
    private int cardIndex;
    // 卡库存数量
    private int curCardCount;
    // 当前回收数量
    private int curRecycleCount;
    // 当前卡片回收金币数量
    private int curCardPrice;
    // 临时卡集合
    private List<int> tempCardId = new List<int>();

    // 界面步骤
    private int stepIndex;
    // 阻止输入
    private bool blockInput;
    // 最小划动距离
    private float minGestureDistance = 150;
    // 触摸起始位置
    private Vector3 lastPos;

    /// <summary>
    /// Caches the widgets under root, popup and list and wires the buttons: the card mask advances,
    /// the recycle button opens the popup, and the popup's plus, minus, direct and ad buttons
    /// adjust or finish the recycle.
    /// </summary>
    private void Awake()
    {
        root = GetChild("root");
        animator = root.GetComponent<Animator>();
        packagebg = GetChildComponent<Image>("pack", root);
        packagepiece = GetChildComponent<Image>("piece1/pack", root, false);
        card = GetChildComponent<Image>("card1", root);
        num = GetChildComponent<Text>("num", root);
        count = GetChildComponent<Text>("count", root);
        recyclebtn = GetChildComponent<Button>("btn", root);
        recyclebtn.onClick.AddListener(delegate { OpenPopupPanel(); });
        confirmbtn = GetChildComponent<Button>("mask", root);
        confirmbtn.onClick.AddListener(delegate { NextCard(); });
        popup = GetChild("popup");
        cardcount = GetChildComponent<Text>("count", popup);
        cardprice = GetChildComponent<Text>("price", popup);
        addbtn = GetChildComponent<Button>("addbtn", popup);
        addbtn.onClick.AddListener(delegate { ModifyRecycleCount(1); });
        reducebtn = GetChildComponent<Button>("reducebtn", popup);
        reducebtn.onClick.AddListener(delegate { ModifyRecycleCount(-1); });
        recyclecount = GetChildComponent<Text>("recyclecount", popup);
        popuprecyclebtn = GetChildComponent<Button>("recyclebtn", popup);
        popuprecyclebtn.onClick.AddListener(delegate { Recycle(1); });
        popupadrecyclebtn = GetChildComponent<Button>("adrecyclebtn", popup);
        // Recycle(2) sits inside the ad's completion callback, so the doubled coins are credited
        // only when PlayAd invokes it.
        popupadrecyclebtn.onClick.AddListener(delegate { SingletonMonoBehaviour<AdManager>.Get().PlayAd(()=> { Recycle(2); } ); });
        popupclosebtn = GetChildComponent<Button>("closebtn", popup);
        popupclosebtn.onClick.AddListener(delegate { ClosePopupPanel(); });
        list = GetChild("list");
        listAnim = list.GetComponent<DOTweenAnimation>();
        // Images come back in hierarchy order, so cards[i] is the grid cell for the i-th kept card
        // in Step3; GetComponentsInChildren also returns an Image on the cards object itself if it
        // has one.
        cards = GetChild("cards",list).GetComponentsInChildren<Image>();
        listconfirmbtn = GetChildComponent<Button>("confirmbtn", list);
        listconfirmbtn.onClick.AddListener(delegate { Destroy(true, true); });
    }

    /// <summary>
    /// Polls input every frame. In step 0 it records where a press began and starts Step2 once the
    /// held pointer has moved more than minGestureDistance (150 px) vertically, e.g. a drag from
    /// y=400 to y=560; horizontal movement is ignored.
    /// </summary>
    private void Update()
    {
        if(blockInput)
        {
            return;
        }

        if(stepIndex==0)
        {
            if(Input.GetMouseButtonDown(0))
            {
                lastPos=Input.mousePosition;
            }

            if (Input.GetMouseButton(0)&& Mathf.Abs((Input.mousePosition-lastPos).y)>minGestureDistance)
            {
                // Step2 sets stepIndex to 1 and raises blockInput before its first yield, so this
                // branch cannot fire again on the next frame.
                StartCoroutine(Step2());
            }
        }else if(stepIndex==1)
        {
            // At guide index 4 a tap anywhere advances, not only a tap on the card mask; NextCard
            // still rejects it while a reveal is playing.
            if(Singleton<DataManager>.Get().GuideIndex==4&& Input.GetMouseButtonDown(0))
            {
                NextCard();
            }
        }
    }

    protected override void ViewBind()
    {
        base.ViewBind();
        RegisterAction(typeof(OpenPackageViewAction).Name);
    }

    /// <summary>
    /// Entry point: packageIndex picks the pack artwork and cardId lists the cards in reveal order.
    /// cardId is kept by reference for indexing, while tempCardId is a separate list of the same
    /// ids that recycling shrinks for the grid. The grid needs at least cardId.Length images.
    /// </summary>
    public void OpenPackage(int packageIndex,int[] cardId)
    {
        // 初始化
        this.cardId = cardId;
        tempCardId.Clear();
        tempCardId.AddRange(cardId);
        cardIndex = 0;
        packagebg.sprite = Singleton<UIManager>.Get().UIData.UI_Package_Bg[packageIndex];
        packagepiece.sprite = Singleton<UIManager>.Get().UIData.UI_Package_Piece[packageIndex];

        for(int i=0;i<cardId.Length;i++)
        {
           // Grid cells start at zero scale so Step3 can grow them in; cells left unfilled there
           // stay invisible.
           cards[i].transform.localScale = Vector3.zero;
        }

        // The face-down back shows until UpdateCard reveals the first card.
        card.sprite = Singleton<UIManager>.Get().UIData.UI_CardBack;

        root.SetActive(true);
        list.SetActive(false);
        // Step1 locks input for 0.6 s before the swipe is accepted.
        StartCoroutine(Step1());
    }

    // 等待后允许滑动开包
    private IEnumerator Step1()
    {
        stepIndex = 0;
        blockInput = true;
        yield return new WaitForSeconds(0.6f);
        blockInput = false;
    }

    // 播放动画显示卡片
    private IEnumerator Step2()
    {
        if (Singleton<DataManager>.Get().GuideIndex == 2)
        {
            // Guide index 2 is told that the pack has been opened.
            Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation);
        }

        animator.SetTrigger("open");
        stepIndex = 1;
        blockInput = true;
        // The 2 s wait covers the open animation; blockInput stays set until UpdateCard finishes
        // the first reveal.
        yield return new WaitForSeconds(2);
        StartCoroutine(UpdateCard());
    }

    // 本地触屏下一张或显示全部
    private void Step3()
    {
        // On the last card this switches to step 2 and shows the grid; otherwise it advances
        // cardIndex and reveals the next card with input locked.
        if (cardIndex== cardId.Length - 1)
        {
            if(Singleton<DataManager>.Get().GuideIndex==4)
            {
                Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation);
            }

            stepIndex = 2;
            root.gameObject.SetActive(false);
            list.gameObject.SetActive(true);
            listAnim.DORestart();
            for (int i = 0; i < tempCardId.Count; i++)
            {
                cards[i].sprite = Singleton<DataManager>.Get().DinosaurDatas[tempCardId[i]].Card;
                // Staggered pop-in: card i starts after 0.275 + 0.15·i s (0.275, 0.425, 0.575 for
                // three cards) and grows to full size over 0.15 s. Only tempCardId.Count cells are
                // filled, so cells freed by recycling stay at zero scale.
                cards[i].transform.DOScale(Vector3.one, 0.15f).SetDelay(0.35f + 0.15f * i-0.075f);
            }
        }else
        {
            cardIndex++;
            blockInput = true;
            StartCoroutine(UpdateCard());
        }
    }

    // 更新卡片
    private IEnumerator UpdateCard()
    {
        // Quality above 4 counts as special: it gets its own sound and animator trigger and shows
        // the card back for 0.75 s before the face, then waits another 0.25 s. Other cards show
        // the face at once and unlock after 0.333 s.
        SingletonMonoBehaviour<SoundManager>.Get().PlaySound(Singleton<DataManager>.Get().DinosaurDatas[cardId[cardIndex]].QualityNumber > 4 ? Audio_Type_Enum.Audio_Type_Melin : Audio_Type_Enum.Audio_Type_SlideCard);
        animator.SetTrigger(Singleton<DataManager>.Get().DinosaurDatas[cardId[cardIndex]].QualityNumber > 4 ? "showup_speical" : "showup_normal");
        card.sprite= Singleton<DataManager>.Get().DinosaurDatas[cardId[cardIndex]].QualityNumber > 4 ? Singleton<UIManager>.Get().UIData.UI_CardBack: Singleton<DataManager>.Get().DinosaurDatas[cardId[cardIndex]].Card;
        num.text = string.Format("第{0}张", cardIndex + 1);
        // curCardCount is read before the increment below, so it is the stock before this copy.
        // Because recycling is capped at that value, at least the newly drawn copy remains.
        curCardCount = Singleton<DataManager>.Get().DinosaurCardCount[cardId[cardIndex]];
        bool isOnSlot = Singleton<DataManager>.Get().DinosaurCardSlot.Contains(cardId[cardIndex]);
        // Recycling is offered only for a card not in a battle slot that was already owned more
        // than once.
        recyclebtn.gameObject.SetActive(!isOnSlot && curCardCount > 1);
        Singleton<DataManager>.Get().DinosaurCardCount[cardId[cardIndex]]++;
        // Below 10 copies the text also gives the shortfall, e.g. 7 copies shows 3 missing. 10 is
        // the count at which PrepareView shows its fury marker.
        count.text = curCardCount < 10 ? string.Format("当前卡牌数量：{0}张，距离狂暴模式还差{1}张。{2}", curCardCount,(10- curCardCount) , isOnSlot ? "\n无法回收上阵卡牌。": ""): string.Format("当前卡牌数量：{0}张。{1}", curCardCount, isOnSlot ? "\n无法回收上阵卡牌。" : "");
        yield return new WaitForSeconds(Singleton<DataManager>.Get().DinosaurDatas[cardId[cardIndex]].QualityNumber > 4 ?0.75f:0.333f);
        card.sprite = Singleton<DataManager>.Get().DinosaurDatas[cardId[cardIndex]].Card;
        yield return new WaitForSeconds(Singleton<DataManager>.Get().DinosaurDatas[cardId[cardIndex]].QualityNumber > 4 ? 0.25f : 0);
        // Clearing blockInput here is what lets NextCard, and Update's guide tap, accept the next
        // tap.
        blockInput = false;
    }

    // 下一张
    private void NextCard()
    {
        // Taps count only during step 1 and after the current reveal has unlocked.
        if (stepIndex != 1 || blockInput)
        {
            return;
        }

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        Step3();

    }

    // 弹窗开启
    private void OpenPopupPanel()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        popup.SetActive(true);
        // Each opening restarts at one copy, so curCardPrice starts as the single-copy price from
        // the quality-indexed table (quality 1 reads element 0).
        curRecycleCount = 1;
        cardcount.text = curCardCount.ToString() + "张";
        curCardPrice = Singleton<DataManager>.Get().DinosaurRecyclePrice[Singleton<DataManager>.Get().DinosaurDatas[cardId[cardIndex]].QualityNumber - 1];
        cardprice.text = curCardPrice.ToString("N0");
        recyclecount.text = curRecycleCount.ToString();
    }

    // 弹窗关闭
    private void ClosePopupPanel()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        popup.SetActive(false);
    }

    // 修改回收数量
    private void ModifyRecycleCount(int number)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        // Keeps the amount between 1 and curCardCount; the click sound still plays when a press is
        // ignored.
        if (number==-1&&curRecycleCount==1||number==1&& curRecycleCount== curCardCount)
        {
            return;
        }
        curRecycleCount += number;
        // The price is the unit price times the amount, e.g. unit 100 and 3 copies gives 300,
        // which N0 shows with thousands separators.
        curCardPrice = Singleton<DataManager>.Get().DinosaurRecyclePrice[Singleton<DataManager>.Get().DinosaurDatas[cardId[cardIndex]].QualityNumber - 1]*curRecycleCount;
        cardprice.text = curCardPrice.ToString("N0");
        recyclecount.text = curRecycleCount.ToString();
    }

    // 回收
    private void Recycle(int times)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        ClosePopupPanel();     
        // times is 1 for the direct button and 2 after an ad, so the ad path credits twice
        // curCardPrice.
        Singleton<DataManager>.Get().Coin += curCardPrice* times;
        Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin);
        Singleton<DataManager>.Get().DinosaurCardCount[cardId[cardIndex]] -= curRecycleCount;
        // Removes one occurrence of this id, so the grid leaves out the recycled card even when
        // the pack held duplicates.
        tempCardId.Remove(cardId[cardIndex]);
        // Recycling then moves on to the next card or to the grid, the same as a tap would.
        Step3();
    }

    // 新手引导通知
    public void OnGuideNotifycation()
    {
        // At guide index 3 the guide advances the reveal directly; at index 4 it closes the view,
        // but only once the grid is showing.
        switch (Singleton<DataManager>.Get().GuideIndex)
        {
            case 3:
                Step3();
                break;
            case 4:
                if(stepIndex==2)
                {
                    Destroy(true,true);
                }
                break;
        }
    }

}
