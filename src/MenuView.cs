/*
 * Drives the main menu screen: it shows the player's profile and coins, a swipeable stack of owned
 * cards, and buttons that open other views, with red-point badges and a tutorial hook. Awake looks
 * up every child object and wires button and pointer callbacks, so it must run before OnInit,
 * which fills the screen from DataManager and may start the guide. The card stack uses two card
 * objects that take turns being the front card: pointer callbacks drag the front one, and a long
 * enough swipe throws it behind and loads the following card into it. UpdateRedPoint can open the
 * sign-in, package and lottery views on its own, gated by forceOpen, which the navigation buttons
 * set back to true.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuView : BaseView
{
    GameObject par;

    Image head;
    Text nickname;

    Text coin;

    /// <summary>
    /// Two physical card objects are reused for the whole stack; handleIndex picks which one is in
    /// front and receives drags.
    /// </summary>
    private NovaButton[] handleCard = new NovaButton[2];
    private Image[] handleCardIcon = new Image[2];
    private RectTransform[] handleCardRect = new RectTransform[2];
    private RectTransform rect;
    private GameObject cardoverlap;
    private GameObject handldcard;
    private Image[] slot = new Image[2];
    private GameObject[] furymode = new GameObject[2];
    private GameObject cardvalue;
    private Text cardcount;
    /// <summary>
    /// Minimum horizontal drag, in local units of this view's rect, that counts as a swipe rather
    /// than a snap back.
    /// </summary>
    private float handleOffset = 100;
    /// <summary>
    /// Parallel to handCardCount: entry i here is an index into DinosaurCardCount and
    /// DinosaurDatas, and entry i there is how many of that card the player owns.
    /// </summary>
    private List<int> handCard = new List<int>();
    private List<int> handCardCount = new List<int>();
    private Button lotterybtn;
    private GameObject lotterybtnredpoint;
    private Button signbtn;
    private GameObject signbtnredpoint;
    private Button moregamesbtn;
    private Button dailyrewardbtn;
    private Button limitcardpackagebtn;
    private GameObject limitcardpackagebtnredpoint;
    private Button timelimitedbtn;
    private GameObject contactus;
    private Button mapbtn;
    private GameObject finger;
    private Button cardpackagebtn;
    private GameObject cardpackagebtnredpoint;
    private Button battlebtn;
    private Button cardinventorybtn;
    private Button storebtn;

    /// <summary>
    /// Index (0 or 1) into the handleCard arrays of the card currently on top.
    /// </summary>
    private int handleIndex;
    /// <summary>
    /// Local point where the current press started; drags and swipes are measured from it.
    /// </summary>
    private Vector2 hanldePos;
    /// <summary>
    /// Positions in handCard of the card shown in front and of the card shown behind it; both wrap
    /// to 0 at the end of the list.
    /// </summary>
    private int handCardIndex;
    private int nextHandCardIndex;
    private float idleTime = 30;
    /// <summary>
    /// Holds the Time.time of the last press, not an elapsed time; Update compares against it.
    /// </summary>
    private float idleTimer;
    /// <summary>
    /// Codes collected by UpdateRedPoint: 0 sign-in, 1 time-limited package, 2 lottery.
    /// </summary>
    private List<int> forceOpenPanel = new List<int>();
    /// <summary>
    /// While true, the next UpdateRedPoint with GuideIndex 24 or more may open panels
    /// automatically; it is then cleared until a navigation button sets it again.
    /// </summary>
    private bool forceOpen = true;

    void Awake()
    {
        // Particle object that OnInit turns on and OnClose turns off.
        par = GetChild("bg/fx_par");

        head = GetChildComponent<Image>("top/namebase/namebar/head");
        nickname = GetChildComponent<Text>("top/namebase/namebar/name");

        coin = GetChildComponent<Text>("top/goldbar/gold");

        rect = GetComponent<RectTransform>();

        cardoverlap = GetChild("mid/cards");
        handldcard = GetChild("mid/handle");
        // Both card objects send their pointer events to the same handlers, which act on
        // handleIndex rather than on the card that raised the event.
        handleCard[0] = GetChildComponent<NovaButton>("card1", handldcard);
        handleCard[0].onPointDown = () =>
        {
            OnPointerDown();
        };
        handleCard[0].onPointPressed = () =>
        {
            OnPointerPressed();
        };
        handleCard[0].onPointUp = () =>
        {
            OnPointerUp();
        };
        handleCardIcon[0] = handleCard[0].GetComponent<Image>();
        handleCardRect[0] = handleCard[0].GetComponent<RectTransform>();
        slot[0] = GetChildComponent<Image>("slot", handleCard[0].gameObject);
        furymode[0] = GetChild("furymode", handleCard[0].gameObject);
        handleCard[1] = GetChildComponent<NovaButton>("card2", handldcard);
        handleCard[1].onPointDown = () =>
        {
            OnPointerDown();
        };
        handleCard[1].onPointPressed = () =>
        {
            OnPointerPressed();
        };
        handleCard[1].onPointUp = () =>
        {
            OnPointerUp();
        };
        handleCardIcon[1] = handleCard[1].GetComponent<Image>();
        handleCardRect[1] = handleCard[1].GetComponent<RectTransform>();
        slot[1] = GetChildComponent<Image>("slot", handleCard[1].gameObject);
        furymode[1] = GetChild("furymode", handleCard[1].gameObject);
        cardvalue = GetChild("mid/value");
        cardcount = GetChildComponent<Text>("count", cardvalue);
        lotterybtn = GetChildComponent<Button>("mid/lotterybtn");
        lotterybtn.onClick.AddListener(() =>
        {
            OpenLotteryPanel();
        });
        // Each red point is a child named "redpoint" under its button, shown or hidden by
        // UpdateRedPoint.
        lotterybtnredpoint = GetChild("redpoint", lotterybtn.gameObject);

        signbtn = GetChildComponent<Button>("mid/signbtn");
        signbtn.onClick.AddListener(() =>
        {
            OpenSignInPanel();
        });
        signbtnredpoint = GetChild("redpoint", signbtn.gameObject);

        moregamesbtn = GetChildComponent<Button>("mid/moregamesbtn");
        moregamesbtn.onClick.AddListener(() =>
        {
            MoreGames();
        });

        dailyrewardbtn = GetChildComponent<Button>("mid/dailyrewardbtn");
        dailyrewardbtn.onClick.AddListener(() =>
        {
            OpenDailyRewardPanel();
        });

        limitcardpackagebtn = GetChildComponent<Button>("mid/limitcardpackagebtn");
        limitcardpackagebtn.onClick.AddListener(() =>
        {
            OpenTimeLimitedPackagePanel();
        });
        limitcardpackagebtnredpoint = GetChild("redpoint", limitcardpackagebtn.gameObject);

        timelimitedbtn = GetChildComponent<Button>("mid/timelimitedbtn");
        timelimitedbtn.onClick.AddListener(() =>
        {
            OpenTimeLimitedGiftPanel();
        });

        contactus = GetChild("mid/contactus");

        mapbtn = GetChildComponent<Button>("bottom/mapbtn");
        mapbtn.onClick.AddListener(() =>
        {
            OpenMapPanel();
        });
        // Hint finger on the map button, shown by Update after the player has been idle.
        finger = GetChild("finger", mapbtn.gameObject);

        cardpackagebtn = GetChildComponent<Button>("bottom/cardpackagebtn");
        cardpackagebtn.onClick.AddListener(() =>
        {
            OpenCardPackagePanel();
        });
        cardpackagebtnredpoint = GetChild("redpoint", cardpackagebtn.gameObject);

        battlebtn = GetChildComponent<Button>("bottom/battlebtn");
        battlebtn.onClick.AddListener(() =>
        {
            OpenBattlePanel();
        });

        cardinventorybtn = GetChildComponent<Button>("bottom/cardinventorybtn");
        cardinventorybtn.onClick.AddListener(() =>
        {
            OpenCardInventoryPanel();
        });

        storebtn = GetChildComponent<Button>("bottom/storebtn");
        storebtn.onClick.AddListener(() =>
        {
            OpenStorePanel();
        });
    }

    void Update()
    {
        // Any frame with the primary button or touch held resets the idle timer and hides the
        // hint.
        if (Input.GetMouseButton(0))
        {
            idleTimer = Time.time;
            finger.SetActive(false);
        }
        // Shows the finger once idleTime seconds pass with no press; for example, last press at
        // 100 s shows it at 130 s.
        if (Time.time - idleTimer >= idleTime && !finger.activeSelf)
        {
            finger.SetActive(true);
        }
    }

    protected override void ViewBind()
    {
        base.ViewBind();

        // Registers the menu's action under the MenuViewAction type name.
        RegisterAction(typeof(MenuViewAction).Name);
    }

    protected override void OnInit()
    {
        par.SetActive(true);

        // The stored Head value is used as an index into the UI_Head sprite array.
        head.sprite = UIManager.Get().UIData.UI_Head[DataManager.Get().Head];
        nickname.text = DataManager.Get().NickName;
        // Visibility of the more-games and contact objects depends on the current ad channel.
        moregamesbtn.gameObject.SetActive(AdManager.Get().CurrentChannel == ChannelType.ChannelType_OPPO);
        contactus.SetActive(AdManager.Get().CurrentChannel != ChannelType.ChannelType_Xiaomi);

        UpdateCoin();
        UpdateCard();
        UpdateButton();
        UpdateRedPoint();

        // Guide step 0 opens the card package view and the guide together; steps 6 and 14 open the
        // guide; step 20 opens it only when no guide is already running.
        if (DataManager.Get().GuideIndex == 0)
        {
            OpenCardPackagePanel();
            UIManager.Get().CreateView(UI_Type_Enum.E_Guide);
        }
        else if (DataManager.Get().GuideIndex == 6 || DataManager.Get().GuideIndex == 14)
        {
            UIManager.Get().CreateView(UI_Type_Enum.E_Guide);
        }
        else if (DataManager.Get().GuideIndex == 20 && !GameManager.Get().IsGuiding)
        {
            UIManager.Get().CreateView(UI_Type_Enum.E_Guide);
        }

        // Restarts the idle timer so the hint finger does not appear straight away on open.
        idleTimer = Time.time;
    }

    public override void OnClose()
    {
        base.OnClose();

        par.SetActive(false);
    }

    public void UpdateCoin()
    {
        // "N0" formats with group separators and no decimals under the current culture, such as
        // 1234567 as "1,234,567".
        coin.text = DataManager.Get().Coin.ToString("N0");
    }

    public void UpdateCard()
    {
        handCard.Clear();
        handCardCount.Clear();
        // Scans from the highest card index down, so the stack lists owned cards by descending
        // index and stops after 16 entries. For example, counts {0,3,0,5} give handCard {3,1} and
        // handCardCount {5,3}.
        for (int i = DataManager.Get().DinosaurCardCount.Length - 1; i >= 0; i--)
        {
            if (DataManager.Get().DinosaurCardCount[i] > 0)
            {
                handCard.Add(i);
                handCardCount.Add(DataManager.Get().DinosaurCardCount[i]);
                if (handCard.Count >= 16)
                {
                    break;
                }
            }
        }

        // The stack, handle and count are shown only with more than two distinct owned cards;
        // otherwise they are hidden and the indices are left as they were.
        cardoverlap.SetActive(handCard.Count > 2);
        handldcard.SetActive(handCard.Count > 2);
        cardvalue.SetActive(handCard.Count > 2);
        if (handCard.Count > 2)
        {
            handCardIndex = 0;
            nextHandCardIndex = 1;
            // Card object 0 gets the first card in the list and card object 1 the second.
            handleCardIcon[handCardIndex].sprite = DataManager.Get().DinosaurDatas[handCard[handCardIndex]].Card;
            handleCardIcon[nextHandCardIndex].sprite = DataManager.Get().DinosaurDatas[handCard[nextHandCardIndex]].Card;
            cardcount.text = "x" + handCardCount[handCardIndex];
            // A card's position in DinosaurCardSlot selects its slot badge sprite; -1 means it is
            // not slotted and the badge is hidden.
            int index = DataManager.Get().DinosaurCardSlot.IndexOf(handCard[handCardIndex]);
            slot[0].gameObject.SetActive(index != -1);
            slot[0].sprite = index == -1 ? null : UIManager.Get().UIData.UI_Card_Slot[index];
            slot[0].SetNativeSize();
            // The fury-mode marker shows when ten or more of that card are owned.
            furymode[0].SetActive(handCardCount[handCardIndex] >= 10);
            index = DataManager.Get().DinosaurCardSlot.IndexOf(handCard[nextHandCardIndex]);
            slot[1].gameObject.SetActive(index != -1);
            slot[1].sprite = index == -1 ? null : UIManager.Get().UIData.UI_Card_Slot[index];
            slot[1].SetNativeSize();
            furymode[1].SetActive(handCardCount[nextHandCardIndex] >= 10);
        }

        // Flags other views to refresh their popups because the owned cards may have changed.
        DataManager.Get().RefreshPrepareViewSwitchPopup = true;
        DataManager.Get().RefreshCardInventoryViewSwitchPopup = true;
    }

    public void UpdateButton()
    {
        // Daily reward stays visible if the stored claim day-of-year is not today, or fewer than 5
        // claims have been made.
        dailyrewardbtn.gameObject.SetActive(DataManager.Get().DailyRewardTime != DateTime.Now.DayOfYear || DataManager.Get().DailyRewardTimes < 5);
        // The time-limited gift button appears once at least one hour has passed since the stored
        // gift time.
        timelimitedbtn.gameObject.SetActive(DateTime.Now.Subtract(DataManager.Get().TimeLimitedGiftTime).TotalHours >= 1);
    }

    public void UpdateRedPoint()
    {
        lotterybtnredpoint.SetActive(DataManager.Get().LotteryTimes > 0);
        signbtnredpoint.SetActive(DataManager.Get().SignInRewardTime != DateTime.Now.DayOfYear);
        // Badge shows if any of the three packages is not yet gained and saved online time plus
        // this session's real time has reached its unlock time, such as 500 + 100 against an
        // unlock time of 600.
        limitcardpackagebtnredpoint.SetActive((!DataManager.Get().TimeLimitedPackageIsGained[0] && (DataManager.Get().OnlineTotalTime + Time.realtimeSinceStartup >= DataManager.Get().TimeLimitedPackageUnlockTime[0])) ||
            (!DataManager.Get().TimeLimitedPackageIsGained[1] && (DataManager.Get().OnlineTotalTime + Time.realtimeSinceStartup >= DataManager.Get().TimeLimitedPackageUnlockTime[1])) ||
            (!DataManager.Get().TimeLimitedPackageIsGained[2] && (DataManager.Get().OnlineTotalTime + Time.realtimeSinceStartup >= DataManager.Get().TimeLimitedPackageUnlockTime[2])));
        cardpackagebtnredpoint.SetActive(DataManager.Get().Coin >= 100);

        // At guide step 20 the guide is shown instead of opening panels automatically.
        if (DataManager.Get().GuideIndex == 20)
        {
            UINotify.Get().SendNotification(UIEvent.ShowGuide);
        }
        else if (DataManager.Get().GuideIndex >= 24 && forceOpen)
        {
            // Reads the badges just set above, so it opens panels in the order sign-in, package,
            // lottery, once for each badge that is showing.
            forceOpenPanel.Clear();
            if (signbtnredpoint.activeSelf) forceOpenPanel.Add(0);
            if (limitcardpackagebtnredpoint.activeSelf) forceOpenPanel.Add(1);
            if (lotterybtnredpoint.activeSelf) forceOpenPanel.Add(2);
            if (forceOpenPanel.Count > 0)
            {
                AdManager.BlockNative = true;
                for (int i = 0; i < forceOpenPanel.Count; i++)
                {
                    switch (forceOpenPanel[i])
                    {
                        case 0:
                            UIManager.Get().CreateView(UI_Type_Enum.E_SignIn);
                            break;
                        case 1:
                            UIManager.Get().CreateView(UI_Type_Enum.E_TimeLimitedPackage);
                            break;
                        case 2:
                            UIManager.Get().CreateView(UI_Type_Enum.E_Lottery);
                            break;
                        default:
                            break;
                    }
                }
            }
            // Cleared even when nothing was opened, so the check runs only once until a navigation
            // button re-arms it.
            forceOpen = false;
            AdManager.BlockNative = false;
        }
    }

    private void OnPointerDown()
    {
        // Converts the screen pointer into this view's local space through the UI camera, the same
        // space the drag and release use.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, Input.mousePosition, UIManager.Get().UICamera, out hanldePos);
    }

    private void OnPointerPressed()
    {
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, Input.mousePosition, UIManager.Get().UICamera, out localPoint);
        // Only horizontal movement is applied; the card's y stays at 0 while dragged.
        handleCardRect[handleIndex].anchoredPosition = Vector2.right * (localPoint.x - hanldePos.x);
    }

    private void OnPointerUp()
    {
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, Input.mousePosition, UIManager.Get().UICamera, out localPoint);
        // Swipes of at least handleOffset either way throw the card; shorter drags snap it back to
        // the origin.
        if (Mathf.Abs(localPoint.x - hanldePos.x) >= handleOffset)
        {
            // Direction is +1 or -1; the card tilts 10 degrees about y toward it, flies to x =
            // ±1050 in 0.125 s, then returns to x = 2 after that delay.
            float direction = Mathf.Sign(localPoint.x - hanldePos.x);
            handleCard[handleIndex].interactable = false;
            // Moving it to first sibling draws the thrown card behind the other card.
            handleCardRect[handleIndex].SetAsFirstSibling();
            handleCardRect[handleIndex].localEulerAngles = Vector3.up * 10 * direction;
            handleCardRect[handleIndex].DOLocalMoveX(1050 * direction, 0.125f);
            // Captures the thrown card's index because handleIndex flips below, before the tween
            // completes.
            int temp = handleIndex;
            handleCardRect[handleIndex].DOLocalMoveX(2, 0.125f).SetDelay(0.125f).OnComplete(() =>
            {
                handleCardRect[temp].localEulerAngles = Vector3.zero;
                handleCard[handleIndex].interactable = true;
                // Advances front and back positions with wraparound; with three cards, (0,1)
                // becomes (1,2), then (2,0).
                handCardIndex++;
                if (handCardIndex == handCard.Count) handCardIndex = 0;
                nextHandCardIndex++;
                if (nextHandCardIndex == handCard.Count) nextHandCardIndex = 0;
                // The thrown card, now behind, is loaded with the new back card's art, badge and
                // fury marker, and the count shows the new front card.
                handleCardIcon[temp].sprite = DataManager.Get().DinosaurDatas[handCard[nextHandCardIndex]].Card;
                int index = DataManager.Get().DinosaurCardSlot.IndexOf(handCard[nextHandCardIndex]);
                slot[temp].gameObject.SetActive(index != -1);
                slot[temp].sprite = index == -1 ? null : UIManager.Get().UIData.UI_Card_Slot[index];
                slot[temp].SetNativeSize();
                furymode[temp].SetActive(handCardCount[nextHandCardIndex] >= 10);
                cardcount.text = "x" + handCardCount[handCardIndex];
            });

            // The other card becomes the front one and slides to x = 0 in 0.15 s.
            handleIndex = handleIndex == 0 ? 1 : 0;
            handleCardRect[handleIndex].DOLocalMoveX(0, 0.15f);
        }
        else
        {
            handleCardRect[handleIndex].anchoredPosition = Vector2.zero;
        }
    }

    /// <summary>
    /// Each open handler plays the click sound and creates its view; at guide step 20 it also
    /// closes the guide.
    /// </summary>
    private void OpenLotteryPanel()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        UIManager.Get().CreateView(UI_Type_Enum.E_Lottery);
        if (DataManager.Get().GuideIndex == 20)
        {
            UINotify.Get().SendNotification(UIEvent.CloseGuide);
        }
    }

    private void OpenSignInPanel()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        UIManager.Get().CreateView(UI_Type_Enum.E_SignIn);
        if (DataManager.Get().GuideIndex == 20)
        {
            UINotify.Get().SendNotification(UIEvent.CloseGuide);
        }
    }

    private void OpenDailyRewardPanel()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        UIManager.Get().CreateView(UI_Type_Enum.E_DailyReward);
        if (DataManager.Get().GuideIndex == 20)
        {
            UINotify.Get().SendNotification(UIEvent.CloseGuide);
        }
    }

    private void OpenTimeLimitedPackagePanel()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        UIManager.Get().CreateView(UI_Type_Enum.E_TimeLimitedPackage);
        if (DataManager.Get().GuideIndex == 20)
        {
            UINotify.Get().SendNotification(UIEvent.CloseGuide);
        }
    }

    private void OpenTimeLimitedGiftPanel()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        UIManager.Get().CreateView(UI_Type_Enum.E_TimeLimitedGift);
        if (DataManager.Get().GuideIndex == 20)
        {
            UINotify.Get().SendNotification(UIEvent.CloseGuide);
        }
    }

    private void OpenMapPanel()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        // Navigation buttons set forceOpen so the next red-point update may open panels again.
        forceOpen = true;
        UIManager.Get().CreateView(UI_Type_Enum.E_Map);
        if (DataManager.Get().GuideIndex == 20)
        {
            UINotify.Get().SendNotification(UIEvent.CloseGuide);
        }
    }

    private void OpenCardPackagePanel()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        forceOpen = true;
        UIManager.Get().CreateView(UI_Type_Enum.E_CardPackage);
        if (DataManager.Get().GuideIndex == 20)
        {
            UINotify.Get().SendNotification(UIEvent.CloseGuide);
        }
    }

    /// <summary>
    /// Plays the click sound, re-arms forceOpen and opens the battle view, without sending a guide
    /// notification.
    /// </summary>
    private void OpenBattlePanel()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        forceOpen = true;
        UIManager.Get().CreateView(UI_Type_Enum.E_Battle);
    }

    private void OpenCardInventoryPanel()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        forceOpen = true;
        UIManager.Get().CreateView(UI_Type_Enum.E_CardInventory);
        if (DataManager.Get().GuideIndex == 20)
        {
            UINotify.Get().SendNotification(UIEvent.CloseGuide);
        }
    }

    private void OpenStorePanel()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        forceOpen = true;
        UIManager.Get().CreateView(UI_Type_Enum.E_Store);
        if (DataManager.Get().GuideIndex == 20)
        {
            UINotify.Get().SendNotification(UIEvent.CloseGuide);
        }
    }

    /// <summary>
    /// Hands the more-games request to AdManager.
    /// </summary>
    private void MoreGames()
    {
        AdManager.Get().MoreGames();
    }
}
