/*
 * Offers a coin gift for watching an ad: when PlayAd's callback runs, it adds 1000 coins and saves
 * the balance with ES3. It also stamps and saves TimeLimitedGiftTime as the current time, sends
 * coin and button update notifications, and closes the view.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TimeLimitedGiftView : BaseView
{
    private Button closebtn;
    private Button gainbtn;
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
            Gain();
        });
        doTweenId = "timelimitedgift";
    }

    protected override void OnInit()
    {
        base.OnInit();
        AdManager.Get().PlayNative();
    }

    private void Gain()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click, false);
        AdManager.Get().PlayAd(() =>
        {
            // Coin and the claim time are written to ES3 right away rather than left to a later
            // save.
            Singleton<DataManager>.Get().Coin += 1000;
            ES3.Save("Coin", Singleton<DataManager>.Get().Coin);
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin);
            Singleton<FxManager>.Get().SpawnFx(Singleton<UIManager>.Get().UIData.Fx_Reward);
            Singleton<DataManager>.Get().TimeLimitedGiftTime = DateTime.Now;
            ES3.Save("TimeLimitedGiftTime", Singleton<DataManager>.Get().TimeLimitedGiftTime);
            // Sent after the new claim time is stored, so listeners that refresh buttons read the
            // updated value.
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateButton);
            Destroy();
        });
    }
}
