/*
 * Manages a card collection screen and the per-card item widget it fills its lists with.
 * CardInventoryView shows the three equipped slots, a full card list filtered by quality, a detail
 * popup, a recycle panel that sells cards for coins, and a switch popup that lists candidates for
 * one slot. CardItemView draws one card with its count, lock, slot badge and fury marker. In
 * switch mode it writes the new slot assignment to DataManager and then calls back into the view.
 * The view rebuilds its lists based on two flags, requaireRefreshUI for the main list and
 * requaireRefresh for the switch popup. Both flags are set by the view's own actions and by
 * DataManager.RefreshCardInventoryViewSwitchPopup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardInventoryView : BaseView
{
    private GameObject par;
    private GameObject[] mycardobj = new GameObject[3];
    private Image[] mycard = new Image[3];
    private Text[] mycardcount = new Text[3];
    private GameObject[] mycardfurymode = new GameObject[3];
    private Button[] mycardswitchbtn = new Button[3];
    /// <summary>
    /// Filter buttons are indexed by quality, and filter 0 shows every quality because UpdateState
    /// treats 0 as no filter.
    /// </summary>
    private Button[] filterbtn = new Button[9];
    private Image[] filterbtnbg = new Image[9];

    private Transform cardroot;
    private Button closebtn;

    private GameObject detail;
    private Image card;
    private Text count;
    private Button recyclebtn;
    private Button closedetailbtn;

    private GameObject recycle;
    private Text cardcount;
    private Text cardprice;
    private Button addbtn;
    private Button reducebtn;
    private Text recyclecount;
    private Button popuprecyclebtn;
    private Button popupadrecyclebtn;
    private Button popupclosebtn;

    private GameObject switchpopup;
    private RectTransform switchpopuproot;
    private Button switchpopupclosebtn;
    /// <summary>
    /// The slot that the switch popup was last built for. It starts at -1, so the first
    /// OpenSwitchPopup call always builds the list.
    /// </summary>
    private int slotIndex = -1;
    /// <summary>
    /// cardItems holds only the switch popup's widgets and is rebuilt per slot. allCardItems holds
    /// the main list's widgets, created once and kept for the life of the view.
    /// </summary>
    private List<CardItemView> cardItems = new List<CardItemView>();
    private List<CardItemView> allCardItems = new List<CardItemView>();

    private int curQuality = 0;
    private int selectCardIndex = -1;
    private int curCardCount = 0;
    private int curRecycleCount = 0;
    private int curCardPrice = 0;

    /// <summary>
    /// requaireRefresh forces the switch popup to rebuild even for the same slot. requaireRefreshUI
    /// makes the next OnInit create the main list from scratch.
    /// </summary>
    private bool requaireRefresh = false;
    private bool requaireRefreshUI = false;

    private void Awake()
    {
        par = GetChild("bg/fx_par", false);

        Transform top = GetChild("root/mycard", false).transform;
        for (int i = 0; i < top.childCount; i++)
        {
            mycardobj[i] = top.GetChild(i).gameObject;
            mycard[i] = this.GetChildComponent<Image>("card", mycardobj[i]);
            mycardcount[i] = this.GetChildComponent<Text>("count", mycardobj[i]);
            mycardfurymode[i] = GetChild("furymode", mycardobj[i]);

            int temp = i;
            mycardswitchbtn[i] = this.GetChildComponent<Button>("switchbtn", mycardobj[i]);
            // Each switch button opens the popup for its own slot index, captured through temp.
            mycardswitchbtn[i].onClick.AddListener(() => { OpenSwitchPopup(temp); });
        }

        Transform content = GetChild("root/btnscrollview/viewport/content", false).transform;
        for (int i = 0; i < content.childCount; i++)
        {
            int temp = i;
            filterbtn[i] = content.GetChild(i).GetComponent<Button>();
            filterbtn[i].onClick.AddListener(() => { FilterCard(temp); });

            filterbtnbg[i] = filterbtn[i].GetComponent<Image>();
        }

        cardroot = GetChild("root/scrollview/viewport/content", false).transform;

        closebtn = this.GetChildComponent<Button>("root/closebtn", false);
        // Closing destroys the view and then sends UpdateRedPoint.
        closebtn.onClick.AddListener(() => { Destroy(true); UINotify.Get().SendNotification(UIEvent.UpdateRedPoint); });

        detail = GetChild("detail");
        card = this.GetChildComponent<Image>("card", detail);
        count = this.GetChildComponent<Text>("count", detail);
        recyclebtn = this.GetChildComponent<Button>("recyclebtn", detail);
        recyclebtn.onClick.AddListener(() => { OpenRecyclePanel(); });
        closedetailbtn = this.GetChildComponent<Button>("mask", detail);
        closedetailbtn.onClick.AddListener(() => { CloseDetailPopup(); });

        recycle = GetChild("recycle");
        cardcount = this.GetChildComponent<Text>("count", recycle);
        cardprice = this.GetChildComponent<Text>("price", recycle);
        addbtn = this.GetChildComponent<Button>("addbtn", recycle);
        addbtn.onClick.AddListener(() => { ModifyRecycleCount(1); });
        reducebtn = this.GetChildComponent<Button>("reducebtn", recycle);
        reducebtn.onClick.AddListener(() => { ModifyRecycleCount(-1); });
        recyclecount = this.GetChildComponent<Text>("recyclecount", recycle);
        popuprecyclebtn = this.GetChildComponent<Button>("recyclebtn", recycle);
        popuprecyclebtn.onClick.AddListener(() => { Recycle(1); });
        popupadrecyclebtn = this.GetChildComponent<Button>("adrecyclebtn", recycle);
        // The ad-backed recycle button runs Recycle(2), which doubles the coin payout, inside the
        // PlayAd callback.
        popupadrecyclebtn.onClick.AddListener(() => { AdManager.Get().PlayAd(() => { Recycle(2); }); });
        popupclosebtn = this.GetChildComponent<Button>("closebtn", recycle);
        popupclosebtn.onClick.AddListener(() => { CloseRecyclePanel(); });

        switchpopup = GetChild("switchpopup", false);
        switchpopuproot = this.GetChildComponent<RectTransform>("scrollview/viewport/content", switchpopup, false);
        switchpopupclosebtn = this.GetChildComponent<Button>("closebtn", switchpopup);
        switchpopupclosebtn.onClick.AddListener(() => { CloseSwitchPopup(); });
    }

    protected override void ViewBind()
    {
        base.ViewBind();

        RegisterAction(nameof(CardInventoryViewAction));
    }

    public override void OnPreCreateView(int loaderId)
    {
        // The flag is set before the base call, so the OnInit that follows builds the main card
        // list.
        requaireRefreshUI = true;

        base.OnPreCreateView(loaderId);
    }

    protected override void OnInit()
    {
        par.SetActive(true);

        for (int i = 0; i < mycard.Length; i++)
        {
            // A slot value of -1 means the slot is empty and its card object is hidden. Otherwise
            // the value is a card index into DinosaurDatas and DinosaurCardCount.
            if (DataManager.Get().DinosaurCardSlot[i] == -1)
            {
                mycardobj[i].SetActive(false);
            }
            else
            {
                mycardobj[i].SetActive(true);
                mycard[i].sprite = DataManager.Get().DinosaurDatas[DataManager.Get().DinosaurCardSlot[i]].Card;
                mycardcount[i].text = "x" + DataManager.Get().DinosaurCardCount[DataManager.Get().DinosaurCardSlot[i]];
                // The fury marker shows at ten or more copies of the card in that slot.
                mycardfurymode[i].SetActive(DataManager.Get().DinosaurCardCount[DataManager.Get().DinosaurCardSlot[i]] >= 10);
            }
        }

        if (requaireRefreshUI)
        {
            requaireRefreshUI = false;
            // The main list is built from the highest card index down to 0. As a result,
            // allCardItems[k] holds card (Length - 1 - k), and Recycle depends on that order.
            for (int i = DataManager.Get().DinosaurCardCount.Length - 1; i >= 0; i--)
            {
                CardItemView cardItemView = UIManager.Get().CreateView<CardItemView>(UI_Type_Enum.E_CardItem);
                MyTools.AddChild_ClearAll(cardItemView.transform, cardroot, !DataManager.Get().DinosaurCardSlot.Contains(i));
                // Main-list items receive slotIndex, no property comparison, and OpenDetailPopup
                // as the callback, so tapping one opens the detail popup.
                cardItemView.InitUI(slotIndex, i, false, OpenDetailPopup);
                allCardItems.Add(cardItemView);
            }
        }
        else if (DataManager.Get().RefreshCardInventoryViewSwitchPopup)
        {
            // The shared DataManager flag is moved into requaireRefresh and cleared. The existing
            // items then refresh their counts and filter visibility without being recreated.
            requaireRefresh = DataManager.Get().RefreshCardInventoryViewSwitchPopup;
            DataManager.Get().RefreshCardInventoryViewSwitchPopup = false;
            for (int i = 0; i < allCardItems.Count; i++)
            {
                allCardItems[i].UpdateCount();
                allCardItems[i].UpdateState(curQuality);
            }
        }

        // The native ad plays only from guide step 20 on.
        if (DataManager.Get().GuideIndex >= 20)
        {
            AdManager.Get().PlayNative();
        }
    }

    public override void OnClose()
    {
        base.OnClose();

        par.SetActive(false);
    }

    private void OpenSwitchPopup(int slotIndex)
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);

        switchpopup.SetActive(true);
        // The popup list is reused when the same slot is opened again, unless a slot change or a
        // recycle has set requaireRefresh.
        if (this.slotIndex != slotIndex || requaireRefresh)
        {
            this.slotIndex = slotIndex;
            requaireRefresh = false;
            if (cardItems.Count > 0)
            {
                for (int i = cardItems.Count - 1; i >= 0; i--)
                {
                    // Old popup items are destroyed from the end of the list backwards before the
                    // list is cleared, and the scroll content is moved back to its start.
                    cardItems[i].Destroy(true, false);
                }
                cardItems.Clear();
            }
            switchpopuproot.localPosition = Vector3.zero;

            // Before switch.
            int slotCardIndex = DataManager.Get().DinosaurCardSlot[slotIndex];
            // The current slot card's attack and defence become the baseline, so each candidate
            // shows its difference from the card it would replace.
            int slotAtk = DataManager.Get().GetDinosaurAttack(slotCardIndex);
            int slotDef = DataManager.Get().GetDinosaurDefence(slotCardIndex);

            for (int i = DataManager.Get().DinosaurCardCount.Length - 1; i >= 0; i--)
            {
                // Not have.
                if (DataManager.Get().DinosaurCardCount[i] == 0)
                    continue;

                // Same dinosaur card with another slot.
                if (slotCardIndex == i)
                    continue;

                CardItemView cardItemView = UIManager.Get().CreateView<CardItemView>(UI_Type_Enum.E_CardItem);
                MyTools.AddChild_ClearAll(cardItemView.transform, switchpopuproot, true);
                // Popup items run in switch mode with UpdateMyCard as the callback, so selecting
                // one rewrites the slot and then refreshes this view.
                cardItemView.InitUI(slotIndex, i, true, UpdateMyCard, slotAtk, slotDef);
                cardItems.Add(cardItemView);
            }
        }
    }

    private void CloseSwitchPopup()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);

        switchpopup.SetActive(false);
    }

    private void UpdateMyCard(int cardIndex)
    {
        // The slot assignment has just changed, so the popup must be rebuilt on its next open.
        requaireRefresh = true;

        switchpopup.SetActive(false);
        for (int i = 0; i < mycard.Length; i++)
        {
            // Slots at -1 are skipped here, so their objects keep whatever active state they
            // already had.
            if (DataManager.Get().DinosaurCardSlot[i] != -1)
            {
                mycardobj[i].SetActive(true);
                mycard[i].sprite = DataManager.Get().DinosaurDatas[DataManager.Get().DinosaurCardSlot[i]].Card;
                mycardcount[i].text = "x" + DataManager.Get().DinosaurCardCount[DataManager.Get().DinosaurCardSlot[i]];
                mycardfurymode[i].SetActive(DataManager.Get().DinosaurCardCount[DataManager.Get().DinosaurCardSlot[i]] >= 10);
            }
        }

        // Filter visibility is reapplied because UpdateState hides any card that now sits in a
        // slot.
        for (int i = 0; i < allCardItems.Count; i++)
        {
            allCardItems[i].UpdateState(curQuality);
        }
    }

    private void FilterCard(int quality)
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);

        // Clicking the active filter again does nothing beyond the click sound.
        if (curQuality == quality)
            return;

        // The previous filter button gets the disabled material and the new one has it removed.
        // The main list then scrolls back to the top and is filtered again.
        filterbtnbg[curQuality].material = UIManager.Get().UIData.Mat_UI_DisableState;
        curQuality = quality;
        filterbtnbg[curQuality].material = null;

        cardroot.localPosition = Vector3.zero;

        for (int i = 0; i < allCardItems.Count; i++)
        {
            allCardItems[i].UpdateState(quality);
        }
    }

    public void OpenDetailPopup(int cardIndex)
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);

        detail.SetActive(true);
        selectCardIndex = cardIndex;
        curCardCount = DataManager.Get().DinosaurCardCount[cardIndex];
        // Below ten copies the text also says how many are missing for fury mode. For example, 7
        // copies gives 10 - 7 = 3.
        count.text = curCardCount >= 10 ? $"当前卡牌数量：{curCardCount}张。" : $"当前卡牌数量：{curCardCount}张，距离狂暴模式还差{10 - curCardCount}张。";
        card.sprite = DataManager.Get().DinosaurDatas[cardIndex].Card;
    }

    private void CloseDetailPopup()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);

        detail.SetActive(false);
    }

    private void OpenRecyclePanel()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);

        CloseDetailPopup();
        recycle.SetActive(true);
        // The recycle amount starts at one card, so the price shown first is the unit price.
        curRecycleCount = 1;
        cardcount.text = curCardCount + "张";
        // The price table is indexed by quality minus one: a card of quality 1 reads entry 0.
        curCardPrice = DataManager.Get().DinosaurRecyclePrice[DataManager.Get().DinosaurDatas[selectCardIndex].QualityNumber - 1];
        // "N0" formats the price with no decimals and with group separators from the current
        // culture.
        cardprice.text = curCardPrice.ToString("N0");
        recyclecount.text = curRecycleCount.ToString();
    }

    private void CloseRecyclePanel()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);

        recycle.SetActive(false);
    }

    private void ModifyRecycleCount(int number)
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);

        // The amount stays between 1 and the number of copies owned. Clicks past either end return
        // without updating anything.
        if ((number == -1 && curRecycleCount == 1) || (number == 1 && curRecycleCount == curCardCount))
        {
            return;
        }
        curRecycleCount += number;
        // The price is the unit price times the amount. For example, a unit price of 500 and three
        // cards give 1500.
        curCardPrice = DataManager.Get().DinosaurRecyclePrice[DataManager.Get().DinosaurDatas[selectCardIndex].QualityNumber - 1] * curRecycleCount;
        cardprice.text = curCardPrice.ToString("N0");
        recyclecount.text = curRecycleCount.ToString();
    }

    private void Recycle(int times)
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);

        CloseRecyclePanel();
        // The times argument is 1 for the plain button and 2 for the ad button. With a price of
        // 1500, the ad path adds 3000 coins.
        DataManager.Get().Coin += curCardPrice * times;
        UINotify.Get().SendNotification(UIEvent.UpdateCoin);
        // The recycled copies are subtracted from the stored count for the selected card.
        DataManager.Get().DinosaurCardCount[selectCardIndex] -= curRecycleCount;
        // Counts changed, so the switch popup list is rebuilt on its next open.
        requaireRefresh = true;
        // The main list was filled in reverse card order, so 79 - selectCardIndex maps the card
        // index back to its widget's position.
        allCardItems[79 - selectCardIndex].UpdateCount();
        UINotify.Get().SendNotification(UIEvent.UpdateCard);
    }

    public void OnGuideNotifycation()
    {
        // The guide alternates between opening slot 0, 1 and 2 and selecting the popup item at the
        // same position, then closes the view at step 13. The select steps expect the popup list
        // to already contain that item.
        switch (DataManager.Get().GuideIndex)
        {
            case 7:
                OpenSwitchPopup(0);
                break;
            case 8:
                cardItems[0].Select();
                break;
            case 9:
                OpenSwitchPopup(1);
                break;
            case 10:
                cardItems[1].Select();
                break;
            case 11:
                OpenSwitchPopup(2);
                break;
            case 12:
                cardItems[2].Select();
                break;
            case 13:
                Destroy(true);
                break;
            default:
                break;
        }
    }
}

/// <summary>
/// Widget for one card, used both in the main list and in the switch popup.
/// </summary>
public class CardItemView : BaseView
{
    private Image card;
    private GameObject property;
    private Text atk;
    private Text def;
    private Text count;
    private Button selectbtn;
    private Image slot;
    private GameObject lockobj;
    private GameObject furymode;

    /// <summary>
    /// slotIndex and isSwitchSlot matter only in switch mode, where Select writes cardIndex into
    /// that slot.
    /// </summary>
    private int slotIndex;
    private int cardIndex;
    private bool isSwitchSlot;
    private Action<int> onSelect;
    private int quality;
    private int cardCount;

    private void Awake()
    {
        card = this.GetChildComponent<Image>("card");
        property = GetChild("property");
        atk = this.GetChildComponent<Text>("atk", property);
        def = this.GetChildComponent<Text>("def", property);
        count = this.GetChildComponent<Text>("count");
        // The select button sits on the card image itself.
        selectbtn = card.GetComponent<Button>();
        selectbtn.onClick.AddListener(() => { Select(); });
        slot = this.GetChildComponent<Image>("slot");
        lockobj = GetChild("lock");
        furymode = GetChild("furymode");
    }

    public void InitUI(int slotIndex, int cardIndex, bool requaireProperty, Action<int> onSelect, int compareAtk = 0, int compareDef = 0)
    {
        this.slotIndex = slotIndex;
        this.cardIndex = cardIndex;
        this.onSelect = onSelect;

        card.sprite = DataManager.Get().DinosaurDatas[cardIndex].Card;
        quality = DataManager.Get().DinosaurDatas[cardIndex].QualityNumber;

        // requaireProperty both turns on the attack and defence comparison and puts Select into
        // switch mode.
        isSwitchSlot = requaireProperty;
        if (requaireProperty)
        {
            property.SetActive(true);

            int atkValue = DataManager.Get().GetDinosaurAttack(cardIndex) - compareAtk;
            int defValue = DataManager.Get().GetDinosaurDefence(cardIndex) - compareDef;

            // The sign of the difference picks the arrow and colour. For example, an attack of 120
            // against a baseline of 100 shows 20 with an up arrow, and 80 shows 20 with a down
            // arrow.
            if (atkValue > 0)
            {
                atk.text = string.Format("攻击力 {0} {1}", atkValue, "▲");
                atk.color = UIConstants.Color_Power_Greater;
            }
            else if (atkValue == 0)
            {
                atk.text = "攻击力 0 ";
                atk.color = Color.white;
            }
            else
            {
                atk.text = string.Format("攻击力 {0} {1}", -atkValue, "▼");
                atk.color = UIConstants.Color_Power_Lower;
            }

            if (defValue > 0)
            {
                def.text = string.Format("防御力 {0} {1}", defValue, "▲");
                def.color = UIConstants.Color_Power_Greater;
            }
            else if (defValue == 0)
            {
                def.text = "防御力 0 ";
                def.color = Color.white;
            }
            else
            {
                def.text = string.Format("防御力 {0} {1}", -defValue, "▼");
                def.color = UIConstants.Color_Power_Lower;
            }
        }
        else
        {
            property.SetActive(false);
        }

        cardCount = DataManager.Get().DinosaurCardCount[cardIndex];
        count.text = "x" + cardCount;
        count.gameObject.SetActive(cardCount != 0);

        // IndexOf returns the slot holding this card, or -1. A found slot picks that slot's badge
        // sprite, which SetNativeSize then sizes to the sprite.
        int cardSlot = DataManager.Get().DinosaurCardSlot.IndexOf(cardIndex);
        slot.gameObject.SetActive(cardSlot != -1);
        slot.sprite = cardSlot == -1 ? null : UIManager.Get().UIData.UI_Card_Slot[cardSlot];
        slot.SetNativeSize();

        // A card with zero copies shows the lock and hides its count.
        lockobj.SetActive(cardCount == 0);

        furymode.SetActive(DataManager.Get().DinosaurCardCount[cardIndex] >= 10);
    }

    public void Select()
    {
        // Cards with no copies ignore clicks, including the click sound.
        if (cardCount == 0)
            return;

        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);

        if (isSwitchSlot)
        {
            // If the chosen card already sits in another slot, the two slots swap. For example,
            // with slots [3, 5, 7], picking card 7 for slot 0 gives [7, 5, 3].
            int oldIndex = DataManager.Get().DinosaurCardSlot.IndexOf(cardIndex);
            if (oldIndex != -1)
            {
                DataManager.Get().DinosaurCardSlot[oldIndex] = DataManager.Get().DinosaurCardSlot[slotIndex];
            }
            DataManager.Get().DinosaurCardSlot[slotIndex] = cardIndex;
            DataManager.Get().UpdateSlot();
        }

        // The callback receives the card index in both modes. UpdateCard is sent after the slot
        // data has been written.
        onSelect?.Invoke(cardIndex);
        UINotify.Get().SendNotification(UIEvent.UpdateCard);
    }

    public void UpdateState(int quality)
    {
        // The widget is visible when the filter is 0 or matches its quality, and it is never
        // visible while its card sits in any slot.
        gameObject.SetActive((quality == 0 || this.quality == quality) && !DataManager.Get().DinosaurCardSlot.Contains(cardIndex));
    }

    /// <summary>
    /// Refreshes the count, the lock and the fury mode marker.
    /// </summary>
    public void UpdateCount()
    {
        // Only the count, lock and fury marker change here. The slot badge and filter visibility
        // are left to InitUI and UpdateState.
        cardCount = DataManager.Get().DinosaurCardCount[cardIndex];
        count.text = "x" + cardCount;
        count.gameObject.SetActive(cardCount != 0);
        lockobj.SetActive(cardCount == 0);
        furymode.SetActive(cardCount >= 10);
    }
}
