/*
 * Runs a daily four-slot card shop paid from DataManager.Coin. InitUI restocks on a new day
 * (resetting ten ad refreshes) or otherwise restores the stored card ids and sold-out flags.
 * Update counts the seconds to the next day once per second and reruns InitUI when they run out.
 * Tapping a slot opens a confirmation popup whose confirm runs Buy, while the reset button rerolls
 * the whole stock after a rewarded ad.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StoreView : BaseView
{
    /// <summary>
    /// Parallel arrays indexed by slot 0–3; Awake fills the UI arrays by child order under
    /// root/items.
    /// </summary>
    private Button[] itembtn = new Button[4];
    private Image[] itemimage = new Image[4];
    private Text[] itemprice = new Text[4];
    private GameObject[] itemsoldout = new GameObject[4];
    private int[] cardId = new int[4];
    private int[] cardPrice = new int[4];
    private bool[] cardSoldOut = new bool[4];

    private Button closebtn;
    private Button resetbtn;
    private Text timer;
    private Text times;
    private GameObject popup;
    private Text title;
    private Image icon;
    private Button popupconfirmbtn;
    private Button popupclosebtn;
    private int cardIndex;
    /// <summary>
    /// Seconds left until the next day; refreshTimer holds the Time.time of the last tick, and
    /// requaireRefresh gates the countdown between OnInit and OnClose.
    /// </summary>
    private int seconds;
    private float refreshTimer;
    private bool requaireRefresh;
    private bool requaireRefreshUI;

    private void Awake()
    {
        closebtn = this.GetChildComponent<Button>("root/closebtn");
        closebtn.onClick.AddListener(() =>
        {
            Destroy();
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateRedPoint);
        });
        resetbtn = this.GetChildComponent<Button>("root/resetbtn");
        resetbtn.onClick.AddListener(() =>
        {
            Refresh();
        });
        timer = this.GetChildComponent<Text>("root/timer");
        times = this.GetChildComponent<Text>("root/times");
        Transform root = GetChild("root/items").transform;
        for (int i = 0; i < root.childCount; i++)
        {
            int temp = i;
            itembtn[i] = root.GetChild(i).GetComponent<Button>();
            itembtn[i].onClick.AddListener(() =>
            {
                OpenPopupPanel(temp);
            });
            itemimage[i] = this.GetChildComponent<Image>("card", itembtn[i].gameObject);
            itemprice[i] = this.GetChildComponent<Text>("price", itembtn[i].gameObject);
            itemsoldout[i] = GetChild("soldout", itembtn[i].gameObject);
        }
        popup = GetChild("popup", true);
        title = this.GetChildComponent<Text>("text", popup);
        icon = this.GetChildComponent<Image>("icon", popup);
        popupconfirmbtn = this.GetChildComponent<Button>("confirmbtn", popup);
        popupconfirmbtn.onClick.AddListener(() =>
        {
            Buy();
        });
        popupclosebtn = this.GetChildComponent<Button>("closebtn", popup);
        popupclosebtn.onClick.AddListener(() =>
        {
            ClosePopupPanel();
        });
    }

    private void Update()
    {
        // Ticks at most once per frame, measured from the tick's own frame time: a tick at 1.02s
        // makes the next one due at 2.02s or later.
        if (requaireRefresh && Time.time - refreshTimer >= 1f)
        {
            refreshTimer = Time.time;
            seconds--;
            if (seconds <= 0)
            {
                // At zero InitUI sees the new day, restocks, and resets seconds before the timer
                // text is written.
                InitUI();
            }
            timer.text = MyTools.ParseSecondsToHHMMSS(seconds);
        }
    }

    public override void OnPreCreateView(int loaderId)
    {
        requaireRefreshUI = true;
        base.OnPreCreateView(loaderId);
    }

    protected override void OnInit()
    {
        InitUI();
        refreshTimer = Time.time;
        requaireRefresh = true;
        if (Singleton<DataManager>.Get().GuideIndex >= 20)
        {
            AdManager.Get().PlayNative();
        }
    }

    public override void OnClose()
    {
        base.OnClose();

        requaireRefresh = false;
    }

    private void InitUI()
    {
        // A new day grants 10 refreshes and sets StoreRefresh so the branch below rolls fresh
        // stock.
        if (Singleton<DataManager>.Get().StoreRefreshTime != DateTime.Now.DayOfYear)
        {
            Singleton<DataManager>.Get().StoreRefreshTime = DateTime.Now.DayOfYear;
            Singleton<DataManager>.Get().StoreRefreshTimes = 10;
            Singleton<DataManager>.Get().StoreRefresh = true;
            requaireRefreshUI = true;
        }
        if (requaireRefreshUI)
        {
            requaireRefreshUI = false;
            if (Singleton<DataManager>.Get().StoreRefresh)
            {
                Singleton<DataManager>.Get().StoreRefresh = false;
                // One random slot gets a card id 74–79 (the integer Range excludes its upper
                // bound) priced at DinosaurRecyclePrice[7] × 1.5; the others take any id 0–79
                // priced from the entry at QualityNumber − 1. The cast truncates, so 333 becomes
                // 499.
                int diamondIndex = UnityEngine.Random.Range(0, 4);
                int diamondCardIndex = UnityEngine.Random.Range(74, 80);
                for (int i = 0; i < cardId.Length; i++)
                {
                    if (i == diamondIndex)
                    {
                        cardId[i] = diamondCardIndex;
                        cardPrice[i] = (int)(Singleton<DataManager>.Get().DinosaurRecyclePrice[7] * 1.5f);
                    }
                    else
                    {
                        cardId[i] = UnityEngine.Random.Range(0, 80);
                        cardPrice[i] = (int)(Singleton<DataManager>.Get().DinosaurRecyclePrice[Singleton<DataManager>.Get().DinosaurDatas[cardId[i]].QualityNumber - 1] * 1.5f);
                    }
                    cardSoldOut[i] = false;
                    itembtn[i].interactable = true;
                    itemimage[i].sprite = Singleton<DataManager>.Get().DinosaurDatas[cardId[i]].Card;
                    itemprice[i].text = cardPrice[i].ToString();
                    itemsoldout[i].SetActive(false);
                }
                // Stored so reopening on the same day restores this stock through the else branch.
                Singleton<DataManager>.Get().StoreCardId = cardId;
                Singleton<DataManager>.Get().StoreCardSoldOut = cardSoldOut;
            }
            else
            {
                // Prices are not stored; they are recomputed from the current recycle prices each
                // time the stock is restored.
                for (int i = 0; i < Singleton<DataManager>.Get().StoreCardId.Length; i++)
                {
                    cardId[i] = Singleton<DataManager>.Get().StoreCardId[i];
                    cardPrice[i] = (int)(Singleton<DataManager>.Get().DinosaurRecyclePrice[Singleton<DataManager>.Get().DinosaurDatas[cardId[i]].QualityNumber - 1] * 1.5f);
                    cardSoldOut[i] = Singleton<DataManager>.Get().StoreCardSoldOut[i];
                    itembtn[i].interactable = !cardSoldOut[i];
                    itemimage[i].sprite = Singleton<DataManager>.Get().DinosaurDatas[cardId[i]].Card;
                    itemprice[i].text = cardPrice[i].ToString();
                    itemsoldout[i].SetActive(cardSoldOut[i]);
                }
            }
        }
        seconds = MyTools.GetSecondsUntilNextDay();
        timer.text = MyTools.ParseSecondsToHHMMSS(seconds);
        times.text = Singleton<DataManager>.Get().StoreRefreshTimes + "/10";
    }

    private void OpenPopupPanel(int index)
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click, false);
        // Sold-out slots do nothing; if there is not enough coin, a tip is shown and no popup
        // opens.
        if (cardSoldOut[index])
        {
            return;
        }
        if (Singleton<DataManager>.Get().Coin < cardPrice[index])
        {
            Singleton<FxManager>.Get().SpawnFx(Singleton<UIManager>.Get().UIData.Fx_Tips, TipsType.TipsType_DiamondIsNotEnough);
            return;
        }
        popup.SetActive(true);
        // Remembered for Buy; the title is assembled from the fixed text, the price and the card's
        // Name.
        cardIndex = index;
        title.text = "您确定花费" + cardPrice[cardIndex] + "钻石购买" + Singleton<DataManager>.Get().DinosaurDatas[cardId[cardIndex]].Name + "吗?";
        icon.sprite = itemimage[cardIndex].sprite;
    }
    
    private void ClosePopupPanel()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click, false);
        popup.SetActive(false);
    }

    private void Buy()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click, false);

        ClosePopupPanel();
        // Spends without a second balance check, depending on the one made when the popup opened.
        Singleton<DataManager>.Get().Coin -= cardPrice[cardIndex];
        Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin);
        itembtn[cardIndex].interactable = false;
        itemsoldout[cardIndex].SetActive(true);
        // Updates the stored sold-out flag; the disabled button keeps the slot from being reopened
        // in this view.
        Singleton<DataManager>.Get().StoreCardSoldOut[cardIndex] = true;
        Singleton<DataManager>.Get().DinosaurCardCount[cardId[cardIndex]]++;
        Singleton<FxManager>.Get().SpawnFx(Singleton<UIManager>.Get().UIData.Fx_Tips, TipsType.TipsType_PurchaseSuccess);
        Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCard);
    }

    private void Refresh()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click, false);
        // Only when refreshes remain; the reroll, the decrement and the stored stock all happen
        // inside the callback passed to PlayAd.
        if (Singleton<DataManager>.Get().StoreRefreshTimes > 0)
        {
            AdManager.Get().PlayAd(() =>
            {
                // Same roll and pricing as InitUI's restock.
                int diamondIndex = UnityEngine.Random.Range(0, 4);
                int diamondCardIndex = UnityEngine.Random.Range(74, 80);
                for (int i = 0; i < cardId.Length; i++)
                {
                    if (i == diamondIndex)
                    {
                        cardId[i] = diamondCardIndex;
                        cardPrice[i] = (int)(Singleton<DataManager>.Get().DinosaurRecyclePrice[7] * 1.5f);
                    }
                    else
                    {
                        cardId[i] = UnityEngine.Random.Range(0, 80);
                        cardPrice[i] = (int)(Singleton<DataManager>.Get().DinosaurRecyclePrice[Singleton<DataManager>.Get().DinosaurDatas[cardId[i]].QualityNumber - 1] * 1.5f);
                    }
                    cardSoldOut[i] = false;
                    itembtn[i].interactable = true;
                    itemimage[i].sprite = Singleton<DataManager>.Get().DinosaurDatas[cardId[i]].Card;
                    itemprice[i].text = cardPrice[i].ToString();
                    itemsoldout[i].SetActive(false);
                }
                Singleton<DataManager>.Get().StoreRefreshTimes--;
                times.text = Singleton<DataManager>.Get().StoreRefreshTimes + "/10";
                Singleton<DataManager>.Get().StoreCardId = cardId;
                Singleton<DataManager>.Get().StoreCardSoldOut = cardSoldOut;
            });
        }
    }
}
