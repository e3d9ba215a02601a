/*
 * Shows a seven-day sign-in board and grants one reward per calendar day. Awake caches the seven
 * item slots, the claim buttons and the reward popup. OnInit compares the stored sign-in day with
 * today's day of year to decide whether a claim is allowed and which slot is next. Every claim
 * path ends in OpenPopupPanel, which records a multiplier of 1 (confirm button or tapping the
 * pulsing slot) or 2 (after a rewarded ad). The popup's confirm runs OnSignIn, which pays cards or
 * coins, advances the counter, stamps today and greys out both claim buttons; rewardIndex and
 * rewardTimes carry the choice between these steps.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SignInView : BaseView
{
    /// <summary>
    /// One entry per sign-in day, filled in Awake by child order under root/items; OnInit and
    /// OnSignIn walk all seven masks, so that container must supply seven children, and more than
    /// seven would overrun these arrays.
    /// </summary>
    private Button[] itembtn = new Button[7];
    private Image[] itemimage = new Image[7];
    private GameObject[] itemmask = new GameObject[7];

    private Button closebtn;
    private Button gainbtn;
    private Image gainbtnbg;
    private Image gainbtntext;
    private Button confirmbtn;
    private Image confirmbtnbg;
    private Image confirmbtntext;

    private GameObject popup;
    private GameObject doublereward;
    private Image normalrewardimage;
    private Image doublerewardimage;
    private Button popupconfirmbtn;

    /// <summary>
    /// Set by OnPreCreateView so a new view rebuilds slot state once in OnInit; OnInit also sets it
    /// when the stored day differs from today.
    /// </summary>
    private bool requaireRefreshUI;
    private bool canSignIn;
    /// <summary>
    /// Zero-based slot being claimed, copied from SignInRewardTimes in OnInit; rewardTimes is the 1
    /// or 2 multiplier chosen in OpenPopupPanel and read by OnSignIn.
    /// </summary>
    private int rewardIndex;
    private int rewardTimes;

    private void Awake()
    {
        closebtn = this.GetChildComponent<Button>("root/closebtn");
        closebtn.onClick.AddListener(() =>
        {
            Destroy();
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateRedPoint);
        });
        gainbtn = this.GetChildComponent<Button>("root/gainbtn");
        gainbtn.onClick.AddListener(() =>
        {
            GainByAd();
        });
        gainbtnbg = this.GetChildComponent<Image>("bg", gainbtn.gameObject);
        gainbtntext = this.GetChildComponent<Image>("title", gainbtn.gameObject);
        confirmbtn = this.GetChildComponent<Button>("root/confirmbtn");
        confirmbtn.onClick.AddListener(() =>
        {
            Gain();
        });
        confirmbtnbg = this.GetChildComponent<Image>("bg", confirmbtn.gameObject);
        confirmbtntext = this.GetChildComponent<Image>("title", confirmbtn.gameObject);
        Transform root = GetChild("root/items").transform;
        for (int i = 0; i < root.childCount; i++)
        {
            // A per-iteration copy, so each listener gets its own slot index instead of sharing
            // the loop variable.
            int temp = i;
            itembtn[i] = root.GetChild(i).GetComponent<Button>();
            itembtn[i].onClick.AddListener(() =>
            {
                GainByClickItem(temp);
            });
            itemimage[i] = this.GetChildComponent<Image>("base", root.GetChild(i).gameObject);
            itemmask[i] = GetChild("mask", root.GetChild(i).gameObject);
        }
        popup = GetChild("popup", true);
        doublereward = GetChild("reward/double", popup, false);
        normalrewardimage = this.GetChildComponent<Image>("reward/normal/base", popup, false);
        doublerewardimage = this.GetChildComponent<Image>("base", doublereward);
        popupconfirmbtn = this.GetChildComponent<Button>("confirmbtn", popup);
        popupconfirmbtn.onClick.AddListener(() =>
        {
            OnSignIn();
        });

        doTweenId = "signin";
    }

    protected override void ViewBind()
    {
        base.ViewBind();
        RegisterAction(typeof(SignInViewAction).Name);
    }

    public override void OnPreCreateView(int loaderId)
    {
        requaireRefreshUI = true;
        base.OnPreCreateView(loaderId);
    }

    protected override void OnInit()
    {
        // On a new day a finished cycle (count 7) wraps to 0 so a new week starts; lower counts
        // are kept, so missed days do not lose progress. Example: count 7 stamped yesterday
        // becomes 0, making slot 0 claimable.
        if (Singleton<DataManager>.Get().SignInRewardTime != DateTime.Now.DayOfYear)
        {
            Singleton<DataManager>.Get().SignInRewardTimes = Singleton<DataManager>.Get().SignInRewardTimes == 7 ? 0 : Singleton<DataManager>.Get().SignInRewardTimes;
            requaireRefreshUI = true;
        }
        if (requaireRefreshUI)
        {
            requaireRefreshUI = false;
            // Needs both an unfinished cycle and no claim stamped today; e.g. count 3 with an
            // older day gives canSignIn true and rewardIndex 3.
            canSignIn = Singleton<DataManager>.Get().SignInRewardTimes < 7 && Singleton<DataManager>.Get().SignInRewardTime != DateTime.Now.DayOfYear;
            rewardIndex = Singleton<DataManager>.Get().SignInRewardTimes;
            for (int i = 0; i < itemmask.Length; i++)
            {
                // Masks cover already claimed slots: with count 3, slots 0–2 are masked.
                itemmask[i].SetActive(i < Singleton<DataManager>.Get().SignInRewardTimes);
                if (canSignIn && i == Singleton<DataManager>.Get().SignInRewardTimes)
                {
                    // Pulses the claimable slot with an endless yoyo scale to 1.05 over 0.5s;
                    // OnSignIn kills this tween and restores the scale.
                    itembtn[i].transform.DOScale(1.05f * Vector3.one, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
                }
            }
            // A null material restores normal rendering when claimable; otherwise the
            // disable-state material greys the button and the label switches to the claimed
            // sprite, with SetNativeSize refitting the image to it.
            gainbtnbg.material = canSignIn ? null : Singleton<UIManager>.Get().UIData.Mat_UI_DisableState;
            gainbtntext.sprite = canSignIn ? Singleton<UIManager>.Get().UIData.UI_SignIn_Text_Gain_Ad : Singleton<UIManager>.Get().UIData.UI_SignIn_Text_Gained;
            gainbtntext.SetNativeSize();
            confirmbtnbg.material = canSignIn ? null : Singleton<UIManager>.Get().UIData.Mat_UI_DisableState;
            confirmbtntext.sprite = canSignIn ? Singleton<UIManager>.Get().UIData.UI_SignIn_Text_Gain : Singleton<UIManager>.Get().UIData.UI_SignIn_Text_Gained;
            confirmbtntext.SetNativeSize();
        }
        AdManager.Get().PlayNative();
    }

    private void Gain()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click, false);
        // Checked after the click sound, so a blocked tap still gives audio feedback.
        if (!canSignIn)
        {
            return;
        }
        OpenPopupPanel(1);
    }

    private void GainByAd()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click, false);
        if (!canSignIn)
        {
            return;
        }
        // The popup opens only from the ad's completion callback, and with the doubled multiplier.
        AdManager.Get().PlayAd(() =>
        {
            OpenPopupPanel(2);
        });
    }

    private void GainByClickItem(int index)
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click, false);
        // Only the slot matching the current count opens the popup, at single reward; any other
        // slot, or any slot once claimed today, shows the not-today tip.
        if (canSignIn && index == Singleton<DataManager>.Get().SignInRewardTimes)
        {
            OpenPopupPanel(1);
            return;
        }
        Singleton<FxManager>.Get().SpawnFx(Singleton<UIManager>.Get().UIData.Fx_Tips, TipsType.TipsType_TodayIsNotSignInDay);
    }

    private void OpenPopupPanel(int times)
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click, false);
        popup.SetActive(true);
        rewardTimes = times;
        // Shows the second reward image only for the doubled claim; both images reuse the claimed
        // slot's base sprite.
        doublereward.SetActive(times == 2);
        normalrewardimage.sprite = itemimage[rewardIndex].sprite;
        doublerewardimage.sprite = times == 2 ? itemimage[rewardIndex].sprite : null;
    }
    
    private void OnSignIn()
    {
        popup.SetActive(false);
        // Cleared before paying out so the buttons and slot taps reject another claim while
        // package views are open.
        canSignIn = false;
        // Slots 0, 1 and 6 give card packages: package index 1 for slot 0 and 3 for slots 1 and 6.
        if (rewardIndex == 0 || rewardIndex == 1 || rewardIndex == 6)
        {
            BaseView baseView = Singleton<UIManager>.Get().CreateView<BaseView>(UI_Type_Enum.E_OpenPackage);
            int packageIndex = rewardIndex == 0 ? 1 : 3;
            Singleton<UINotify>.Get().SendNotification(UIEvent.OpenPackage, packageIndex, Singleton<DataManager>.Get().GetCardPackageReward(packageIndex));
            // For a doubled claim the second package view is created from the first view's close
            // callback, so the two openings run one after the other; the second view's callback is
            // cleared so nothing chains further.
            if (rewardTimes == 1)
            {
                baseView.OnCloseAction = null;
            }
            else
            {
                baseView.OnCloseAction = () =>
                {
                    BaseView baseView2 = Singleton<UIManager>.Get().CreateView<BaseView>(UI_Type_Enum.E_OpenPackage);
                    int packageIndex2 = rewardIndex == 0 ? 1 : 3;
                    Singleton<UINotify>.Get().SendNotification(UIEvent.OpenPackage, packageIndex2, Singleton<DataManager>.Get().GetCardPackageReward(packageIndex2));
                    baseView2.OnCloseAction = null;
                };
            }
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCard);
        }
        else
        {
            int money = 0;
            // Slots 2–5 pay 400, 500, 700 and 1000 coins times rewardTimes; slot 4 claimed after
            // an ad gives 700 × 2 = 1400.
            switch (rewardIndex)
            {
                case 2:
                    money = 400;
                    break;
                case 3:
                    money = 500;
                    break;
                case 4:
                    money = 700;
                    break;
                case 5:
                    money = 1000;
                    break;
            }
            Singleton<DataManager>.Get().Coin += money * rewardTimes;
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin);
            Singleton<FxManager>.Get().SpawnFx(Singleton<UIManager>.Get().UIData.Fx_Reward);
        }
        itembtn[rewardIndex].transform.DOKill();
        itembtn[rewardIndex].transform.localScale = Vector3.one;
        // Advancing the count and stamping today makes OnInit's check refuse further claims until
        // a later day; after slot 6 the count sits at 7 until then.
        Singleton<DataManager>.Get().SignInRewardTimes  +=1;
        Singleton<DataManager>.Get().SignInRewardTime = DateTime.Now.DayOfYear;
        for (int i = 0; i < itemmask.Length; i++)
        {
            itemmask[i].SetActive(i < Singleton<DataManager>.Get().SignInRewardTimes);
        }
        // Same disabled state as OnInit's non-claimable branch, applied now because canSignIn has
        // just been cleared.
        gainbtnbg.material = Singleton<UIManager>.Get().UIData.Mat_UI_DisableState;
        gainbtntext.sprite = Singleton<UIManager>.Get().UIData.UI_SignIn_Text_Gained;
        gainbtntext.SetNativeSize();
        confirmbtnbg.material = Singleton<UIManager>.Get().UIData.Mat_UI_DisableState;
        confirmbtntext.sprite = Singleton<UIManager>.Get().UIData.UI_SignIn_Text_Gained;
        confirmbtntext.SetNativeSize();
    }
}
