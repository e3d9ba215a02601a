/*
 * Lets the player claim up to five ad-funded coin rewards per day, with progress markers showing
 * the claims made. OnInit resets the count on a new day and lights one marker per claim. Gain
 * plays an ad, and its callback pays out, lights the next marker, notifies listeners and closes
 * the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardView : BaseView
{
    Button closebtn;
    Button gainbtn;
    Transform progress;

    void Awake()
    {
        closebtn = GetChildComponent<Button>("root/closebtn", false);
        closebtn.onClick.AddListener(delegate ()
        {
            Destroy();
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateRedPoint);
        });

        gainbtn = GetChildComponent<Button>("root/gainbtn", false);
        gainbtn.onClick.AddListener(delegate () 
        {
            Gain();
        });

        progress = GetChild("root/progress", false).transform;

        doTweenId = "dailyreward";
    }

    protected override void OnInit()
    {
        // Only the day-of-year is stored, so any change in that number counts as a new day.
        if (Singleton<DataManager>.Get().DailyRewardTime != System.DateTime.Now.DayOfYear)
        {
            Singleton<DataManager>.Get().DailyRewardTime = System.DateTime.Now.DayOfYear;
            Singleton<DataManager>.Get().DailyRewardTimes = 0;
        }

        for (int i = 0; i < progress.childCount; i++)
        {
            // Marker i shows when i is below the count; with 2 claims, markers 0 and 1 show.
            progress.GetChild(i).gameObject.SetActive(i < Singleton<DataManager>.Get().DailyRewardTimes);
        }

        SingletonMonoBehaviour<AdManager>.Get().PlayNative();
    }

    void Gain()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        if (Singleton<DataManager>.Get().DailyRewardTimes >= 5)
        {
            return;
        }

        SingletonMonoBehaviour<AdManager>.Get().PlayAd(delegate ()
        {
            Singleton<DataManager>.Get().Coin += 300;
            Singleton<DataManager>.Get().DailyRewardTimes++;
            // The fifth claim adds a 3000 bonus on top of the 300, paying 3300 in total.
            if (Singleton<DataManager>.Get().DailyRewardTimes == 5)
            {
                Singleton<DataManager>.Get().Coin += 3000;
            }
            // After the increment the count is one past the new marker's index, so a count of 3
            // lights marker 2.
            progress.GetChild(Singleton<DataManager>.Get().DailyRewardTimes - 1).gameObject.SetActive(true);
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin);
            Singleton<FxManager>.Get().SpawnFx(Singleton<UIManager>.Get().UIData.Fx_Reward);

            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateButton);

            Destroy();
        });
    }
}
