/*
 * Runs a ten-slot prize wheel. Draw picks a slot from DataManager's LotteryRatio, then spends the
 * daily free draw or plays an ad before OnDrawStarted sets up a spin. Update steps the highlight
 * around the select markers, fast and then slowing, and calls OnDrawFinished, which grants a card
 * package or coins and shows the matching reward child. isDrawing ties these together, blocking
 * closing and new draws until the spin ends. OnInit restores the daily allowance of 10 draws and
 * the free draw whenever the stored day of year changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LotteryView : BaseView
{
    private Button closebtn;
    private Button drawbtn;
    private Text times;
    private GameObject adicon;

    private Transform reward;
    /// <summary>
    /// One highlight marker per wheel slot; Update shows only the one at tempRewardIndex % 10.
    /// </summary>
    private GameObject[] select = new GameObject[10];
    private bool isDrawing;
    private int rewardIndex;
    /// <summary>
    /// Slot where the previous spin stopped, so the next spin starts its highlight there instead of
    /// at slot 0.
    /// </summary>
    private int lastRewardIndex;
    /// <summary>
    /// End of the fast phase, 50 steps plus the winning slot; finalRewardIndex adds 10 slowed
    /// steps, and both land on the winning slot modulo 10.
    /// </summary>
    private int targetRewardIndex;
    private int finalRewardIndex;
    /// <summary>
    /// Running step count of the highlight; only its value modulo 10 picks a marker.
    /// </summary>
    private float tempRewardIndex;
    private float rewardIncreaseTimer;
    /// <summary>
    /// Delay before the next slow step; it grows by 0.04 per step and is then reused as the 0.25
    /// second pause before finishing.
    /// </summary>
    private float rewardIncreaseTime;

    /// <summary>
    /// Maps the package slots 0, 2, 4 and 6, through rewardIndex / 2, to package ids 2, 1, 0 and 3.
    /// </summary>
    private int[] packageIndex = new int[] { 2, 1, 0, 3 };

    private void Awake()
    {
        closebtn = this.GetChildComponent<Button>("root/closebtn", false);
        closebtn.onClick.AddListener(() =>
        {
            if (isDrawing)
            {
                return;
            }
            Destroy(true, true);
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateRedPoint);
        });

        drawbtn = this.GetChildComponent<Button>("root/drawbtn", false);
        drawbtn.onClick.AddListener(() =>
        {
            Draw();
        });
        times = this.GetChildComponent<Text>("root/times", false);
        adicon = GetChild("icon", drawbtn.gameObject, true);

        Transform selectRoot = GetChild("root/select", false).transform;
        for (int i = 0; i < selectRoot.childCount; i++)
        {
            select[i] = selectRoot.GetChild(i).gameObject;
        }
        reward = GetChild("root/reward", false).transform;

        doTweenId = "lottery";
    }

    private void Update()
    {
        if (isDrawing)
        {
            // Fast phase moves one step per frame. Example with last stop 3 and winner 7: the
            // highlight runs from 3 to 57 in 54 frames, then the slow phase takes steps 58 to 67
            // with delays 0.01, 0.05 and so on up to 0.37 seconds, ending on 67 % 10 = 7.
            if (tempRewardIndex < targetRewardIndex)
            {
                tempRewardIndex += 1;
                for (int i = 0; i < select.Length; i++)
                {
                    select[i].SetActive(tempRewardIndex % 10 == i);
                }
            }
            else if (tempRewardIndex < finalRewardIndex)
            {
                if (Time.time - rewardIncreaseTimer >= rewardIncreaseTime)
                {
                    rewardIncreaseTimer = Time.time;
                    rewardIncreaseTime += 0.04f;
                    tempRewardIndex += 1;
                    for (int i = 0; i < select.Length; i++)
                    {
                        select[i].SetActive(tempRewardIndex % 10 == i);
                    }
                    if (tempRewardIndex == finalRewardIndex)
                    {
                        rewardIncreaseTimer = Time.time;
                        rewardIncreaseTime = 0.25f;
                    }
                }
            }
            else
            {
                // Holds the winning slot for 0.25 seconds before the reward is granted.
                if (Time.time - rewardIncreaseTimer >= rewardIncreaseTime)
                {
                    isDrawing = false;
                    OnDrawFinished();
                }
            }
        }
    }

    protected override void ViewBind()
    {
        base.ViewBind();
        RegisterAction(typeof(LotteryViewAction).Name);
    }

    protected override void OnInit()
    {
        // Only the day of year is compared, so any change of calendar day triggers the reset.
        if (Singleton<DataManager>.Get().LotteryTime != DateTime.Now.DayOfYear)
        {
            Singleton<DataManager>.Get().LotteryTime = DateTime.Now.DayOfYear;
            Singleton<DataManager>.Get().LotteryTimes = 10;
            Singleton<DataManager>.Get().FreeLottery = true;
        }
        times.text = string.Format("{0}/10", Singleton<DataManager>.Get().LotteryTimes);
        adicon.SetActive(!Singleton<DataManager>.Get().FreeLottery);
        SingletonMonoBehaviour<AdManager>.Get().PlayNative();
    }

    private void Draw()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click, false);
        if (isDrawing)
        {
            return;
        }
        // With no draws left the click sound still plays but nothing else happens.
        if (Singleton<DataManager>.Get().LotteryTimes <= 0)
        {
            return;
        }
        float randomValue = UnityEngine.Random.Range(0.0f, 1.0f);
        // LotteryRatio is read as ascending cumulative thresholds: the first entry above the
        // random value picks the slot. If no entry is above it, rewardIndex keeps its previous
        // value.
        for (int i = 0; i < Singleton<DataManager>.Get().LotteryRatio.Length; i++)
        {
            if(randomValue < Singleton<DataManager>.Get().LotteryRatio[i])
            {
                rewardIndex = i;
                break;
            }
        }
        // The free draw is used up at once; otherwise the spin starts only from the ad callback.
        // In both cases the draw count drops in OnDrawStarted.
        if (Singleton<DataManager>.Get().FreeLottery)
        {
            Singleton<DataManager>.Get().FreeLottery = false;
            OnDrawStarted();
        }
        else
        {
            SingletonMonoBehaviour<AdManager>.Get().PlayAd(() =>
            {
                OnDrawStarted();
            });
        }
    }

    private void OnDrawStarted()
    {
        Singleton<DataManager>.Get().LotteryTimes -= 1;
        times.text = string.Format("{0}/10", Singleton<DataManager>.Get().LotteryTimes);
        for (int i = 0; i < reward.childCount; i++)
        {
            reward.GetChild(i).gameObject.SetActive(false);
        }
        isDrawing = true;
        targetRewardIndex = 50 + rewardIndex;
        finalRewardIndex = 60 + rewardIndex;
        // The winner is already known, so lastRewardIndex is stored now and the next spin will
        // start from this slot.
        tempRewardIndex = lastRewardIndex;
        rewardIncreaseTimer = Time.time;
        rewardIncreaseTime = 0.01f;
        lastRewardIndex = rewardIndex;
    }

    private void OnDrawFinished()
    {
        isDrawing = false;
        // Even slots open a card package with the reward DataManager builds for that package id;
        // slots 1, 3, 5, 7, 8 and 9 give the coin amounts in the switch below.
        if (rewardIndex == 0 || rewardIndex == 2 || rewardIndex == 4 || rewardIndex == 6)
        {
            Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_OpenPackage);
            Singleton<UINotify>.Get().SendNotification(UIEvent.OpenPackage, packageIndex[rewardIndex / 2], Singleton<DataManager>.Get().GetCardPackageReward(packageIndex[rewardIndex / 2]));
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCard);
        }
        else
        {
            int coin = 0;
            switch (rewardIndex)
            {
                case 1:
                    coin = 1500;
                    break;
                case 3:
                    coin = 300;
                    break;
                case 5:
                    coin = 700;
                    break;
                case 7:
                    coin = 400;
                    break;
                case 8:
                    coin = 1000;
                    break;
                case 9:
                    coin = 500;
                    break;
            }
            Singleton<DataManager>.Get().Coin += coin;
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin);
            Singleton<FxManager>.Get().SpawnFx(Singleton<UIManager>.Get().UIData.Fx_Reward);
        }
        // Once the free draw is spent, the ad marker stays on the draw button.
        adicon.SetActive(!Singleton<DataManager>.Get().FreeLottery);
        for (int i = 0; i < reward.childCount; i++)
        {
            reward.GetChild(i).gameObject.SetActive(rewardIndex == i);
        }
    }
}
