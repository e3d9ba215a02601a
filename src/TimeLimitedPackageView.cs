/*
 * Drives a view with three timed card packs. Each pack unlocks once accumulated online time
 * reaches its threshold, and it is claimed by watching ads until its count for the day reaches a
 * total. Awake caches the child widgets and wires the buttons. OnInit calls InitUI, which clears
 * the daily counts on a new day and redraws the selected pack when requaireRefreshUI is set.
 * Update ticks once a second, recomputing unlocks and the countdown, and calls InitUI again when
 * the countdown runs out. SelectPackage swaps the pack on display, and Gain plays an ad whose
 * callback advances and saves the pack's count, opening the pack once the count is complete.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimeLimitedPackageView : BaseView
{
    private Button closebtn;
    private Text timer;
    /// <summary>
    /// These three-element arrays are indexed by the selected slot, 0 to 2, which is the same index
    /// used for DataManager's per-pack arrays.
    /// </summary>
    private GameObject[] packagebg = new GameObject[3];
    private GameObject[] scrollview = new GameObject[3];
    private GameObject lockobj;
    private Text locktitle;
    private Text price;
    private Button[] packagebtn = new Button[3];
    private Button adbtn;
    private Image[] adbtnimage;
    private RectTransform progressbase;
    private RectTransform progress;
    private Image[] progressbg;

    /// <summary>
    /// Per-slot unlock flags, recomputed every second in Update and on each InitUI.
    /// </summary>
    private bool[] packageUnlcok = new bool[3];
    private int index;//当前选中的包裹编号
    private int seconds;//距离下一个刷新时间的秒数
    private float refreshTimer;//倒计时刷新UI计时器
    private bool requaireRefreshUI;//是否需要刷新UI
    /// <summary>
    /// Translates a slot to the card package number used for CardPackagePrice, GetCardPackageReward
    /// and the OpenPackage notification; for example, slot 1 maps to 2.
    /// </summary>
    private int[] packageIndex = { 0, 2, 3 };//客户端决定的奇幻卡包映射表

    private void Awake()
    {
        GameObject root = GetChild("root");
        closebtn = GetChildComponent<Button>("closebtn", root);
        closebtn.onClick.AddListener(() => { Destroy(); Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateRedPoint); });
        timer = GetChildComponent<Text>("timer", root);
        packagebg[0] = GetChild("package1", root);
        packagebg[1] = GetChild("package2", root);
        packagebg[2] = GetChild("package3", root);
        lockobj = GetChild("lock", root);
        locktitle = GetChildComponent<Text>("locktext", lockobj);
        scrollview[0] = GetChild("scrollview1", root);
        scrollview[1] = GetChild("scrollview2", root);
        scrollview[2] = GetChild("scrollview3", root);
        price = GetChildComponent<Text>("price", root);
        packagebtn[0] = GetChildComponent<Button>("btn1", root);
        packagebtn[0].onClick.AddListener(() => { SelectPackage(0); });
        packagebtn[1] = GetChildComponent<Button>("btn2", root);
        packagebtn[1].onClick.AddListener(() => { SelectPackage(1); });
        packagebtn[2] = GetChildComponent<Button>("btn3", root);
        packagebtn[2].onClick.AddListener(() => { SelectPackage(2); });
        adbtn = GetChildComponent<Button>("gainbtn", root);
        adbtn.onClick.AddListener(() => { Gain(); });
        // The result includes the button's own Image if it has one, so the disabled material
        // covers the whole button.
        adbtnimage = adbtn.GetComponentsInChildren<Image>();
        progressbase = GetChildComponent<RectTransform>("progressbase", root);
        progress = GetChildComponent<RectTransform>("progress", root);
        // Passing true includes inactive children, since bars past the pack's total are
        // deactivated; the loops index this array by bar number, so it needs one Image per bar.
        progressbg = progress.GetComponentsInChildren<Image>(true);

        doTweenId = "timelimitedpackage";
    }

    private void Update()
    {
        // refreshTimer is reset to the current time rather than advanced by one, so each tick
        // takes exactly one second off seconds.
        if (Time.time - refreshTimer >= 1)//每秒刷新界面
        {
            refreshTimer = Time.time;
            seconds--;
            // When the countdown ends, InitUI checks for a new day and restarts the countdown.
            if (seconds <= 0) InitUI();

            for (int i = 0; i < packageUnlcok.Length; i++)
            {
                // For example, 1200 from OnlineTotalTime plus 600 seconds since startup reaches a
                // threshold of 1800 and unlocks that slot.
                packageUnlcok[i] = Singleton<DataManager>.Get().OnlineTotalTime + Time.realtimeSinceStartup >= Singleton<DataManager>.Get().TimeLimitedPackageUnlockTime[i];
            }
            lockobj.SetActive(!packageUnlcok[index]);
            timer.text = MyTools.ParseSecondsToHHMMSS(seconds);
        }
    }

    protected override void ViewBind()
    {
        base.ViewBind();
        RegisterAction(nameof(TimeLimitedPackageViewAction));
    }

    public override void OnPreCreateView(int loaderId)
    {
        // Forces the next InitUI, run from OnInit, to redraw the selected slot.
        requaireRefreshUI = true;//确保界面重置回刷新
        base.OnPreCreateView(loaderId);
    }

    protected override void OnInit()
    {
        InitUI();

        // Starting the one-second tick at init keeps Update from firing on its first frame.
        refreshTimer = Time.time;

        SingletonMonoBehaviour<AdManager>.Get().PlayNative();
    }

    private void InitUI()
    {
        // Compares only the stored day of the year with today's.
        if (Singleton<DataManager>.Get().TimeLimitedPackageTime != DateTime.Now.DayOfYear)
        {
            Singleton<DataManager>.Get().TimeLimitedPackageTime = DateTime.Now.DayOfYear;
            ES3.Save("TimeLimitedPackageTime", Singleton<DataManager>.Get().TimeLimitedPackageTime);

            // Fresh arrays of three zeros and three falses clear every slot's ad count and claimed
            // flag, and each array is saved right away.
            Singleton<DataManager>.Get().TimeLimitedPackageTimes = new int[3];
            ES3.Save("TimeLimitedPackageTimes", Singleton<DataManager>.Get().TimeLimitedPackageTimes);
            Singleton<DataManager>.Get().TimeLimitedPackageIsGained = new bool[3];
            ES3.Save("TimeLimitedPackageIsGained", Singleton<DataManager>.Get().TimeLimitedPackageIsGained);

            // A view already refreshed moves its selected button back first, so the refresh below
            // shifts it only once.
            if (!requaireRefreshUI) packagebtn[index].transform.localPosition -= Vector3.right * 20;
            requaireRefreshUI = true;
        }

        for (int i = 0; i < packageUnlcok.Length; i++)
        {
            packageUnlcok[i] = Singleton<DataManager>.Get().OnlineTotalTime + Time.realtimeSinceStartup >= Singleton<DataManager>.Get().TimeLimitedPackageUnlockTime[i];
        }
        // Reads the unlock state just computed, so this line must follow the loop above.
        lockobj.SetActive(!packageUnlcok[index]);
        if (requaireRefreshUI)
        {
            requaireRefreshUI = false;

            // Shifting the selected button by 20 happens here and is undone in SelectPackage, or
            // above on a new day.
            packagebg[index].SetActive(true);
            // The threshold is shown divided by 60 as minutes; for example, 1800 gives 30.
            locktitle.text = string.Format("累计在线{0}分钟可抽取", Singleton<DataManager>.Get().TimeLimitedPackageUnlockTime[index] / 60);
            scrollview[index].SetActive(true);
            // N0 adds group separators with no decimals, so 12000 may read 12,000 depending on the
            // culture.
            price.text = Singleton<DataManager>.Get().CardPackagePrice[packageIndex[index]].ToString("N0");
            packagebtn[index].transform.localPosition += Vector3.right * 20;

            // For example, a slot with a total of 3 and a count of 1 shows three bars, fills the
            // first, and hides any further bars.
            for (int i = 0; i < progressbase.childCount; i++)
            {
                progressbase.GetChild(i).gameObject.SetActive(i < Singleton<DataManager>.Get().TimeLimitedPackageTotalTimes[index]);
                progress.GetChild(i).gameObject.SetActive(i < Singleton<DataManager>.Get().TimeLimitedPackageTotalTimes[index]);
                progressbg[i].enabled = i < Singleton<DataManager>.Get().TimeLimitedPackageTimes[index];
            }
            // The width grows by 100 per bar plus 10, so a total of 3 gives 310 by 70.
            progressbase.sizeDelta = new Vector2(10 + Singleton<DataManager>.Get().TimeLimitedPackageTotalTimes[index] * 100, 70);
            progress.sizeDelta = progressbase.sizeDelta;
            for (int i = 0; i < adbtnimage.Length; i++)
            {
                // When the slot's count reaches its total, every image gets the disabled material;
                // otherwise null restores the default material.
                adbtnimage[i].material = Singleton<DataManager>.Get().TimeLimitedPackageTimes[index] == Singleton<DataManager>.Get().TimeLimitedPackageTotalTimes[index] ?
                                Singleton<UIManager>.Get().UIData.Mat_UI_DisableState : null;
            }
        }

        // Recomputed on every InitUI, including the one Update triggers when the countdown ends.
        seconds = MyTools.GetSecondsUntilNextDay();
        timer.text = MyTools.ParseSecondsToHHMMSS(seconds);
    }

    private void SelectPackage(int index)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click, false);

        // Clicking the current slot ends here after the click sound, with nothing to redraw.
        if (this.index == index) return;
        packagebg[this.index].SetActive(false);
        scrollview[this.index].SetActive(false);
        // Undoes the 20-unit shift applied when this slot was drawn, so exactly one button stays
        // shifted.
        packagebtn[this.index].transform.localPosition -= Vector3.right * 20;
        this.index = index;
        packagebg[this.index].SetActive(true);
        // Uses the unlock flags from the last Update tick or InitUI rather than recomputing them.
        lockobj.SetActive(!packageUnlcok[this.index]);
        locktitle.text = string.Format("累计在线{0}分钟可抽取", Singleton<DataManager>.Get().TimeLimitedPackageUnlockTime[this.index] / 60);
        scrollview[this.index].SetActive(true);
        price.text = Singleton<DataManager>.Get().CardPackagePrice[packageIndex[this.index]].ToString("N0");
        packagebtn[this.index].transform.localPosition += Vector3.right * 20;

        // This is the same redraw as in InitUI; index here is the parameter, which already equals
        // this.index.
        for (int i = 0; i < progressbase.childCount; i++)
        {
            progressbase.GetChild(i).gameObject.SetActive(i < Singleton<DataManager>.Get().TimeLimitedPackageTotalTimes[index]);
            progress.GetChild(i).gameObject.SetActive(i < Singleton<DataManager>.Get().TimeLimitedPackageTotalTimes[index]);
            progressbg[i].enabled = i < Singleton<DataManager>.Get().TimeLimitedPackageTimes[index];
        }
        progressbase.sizeDelta = new Vector2(10 + Singleton<DataManager>.Get().TimeLimitedPackageTotalTimes[index] * 100, 70);
        progress.sizeDelta = progressbase.sizeDelta;
        for (int i = 0; i < adbtnimage.Length; i++)
        {
            adbtnimage[i].material = Singleton<DataManager>.Get().TimeLimitedPackageTimes[index] == Singleton<DataManager>.Get().TimeLimitedPackageTotalTimes[index] ?
                                        Singleton<UIManager>.Get().UIData.Mat_UI_DisableState : null;
        }
    }

    private void Gain()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click, false);
        // The pack selected now is the one the ad counts for, even if another is selected before
        // the callback runs.
        int index = this.index;
        // Locked or already completed slots start no ad.
        if (!packageUnlcok[index]) return;
        if (Singleton<DataManager>.Get().TimeLimitedPackageTimes[index] == Singleton<DataManager>.Get().TimeLimitedPackageTotalTimes[index]) return;

        // Progress is counted only in the ad completion callback; the bars and the ad button show
        // the pack selected when it runs.
        SingletonMonoBehaviour<AdManager>.Get().PlayAd(() =>
        {
            //记录玩家的次数
            Singleton<DataManager>.Get().TimeLimitedPackageTimes[index]++;
            // The count is saved after each ad, so partial progress survives a restart.
            ES3.Save("TimeLimitedPackageTimes", Singleton<DataManager>.Get().TimeLimitedPackageTimes);

            if (Singleton<DataManager>.Get().TimeLimitedPackageTimes[index] == Singleton<DataManager>.Get().TimeLimitedPackageTotalTimes[index])
            {
                // Marks the slot as claimed for the day; the next new-day reset in InitUI clears
                // the flag.
                Singleton<DataManager>.Get().TimeLimitedPackageIsGained[index] = true;
                //打开卡包界面
                Singleton<UIManager>.Get().CreateView<BaseView>(UI_Type_Enum.E_OpenPackage);
                // Sends the mapped package number, with its reward from GetCardPackageReward,
                // after creating the open-package view.
                Singleton<UINotify>.Get().SendNotification(UIEvent.OpenPackage, packageIndex[index], Singleton<DataManager>.Get().GetCardPackageReward(packageIndex[index]));
                Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCard);
                for (int i = 0; i < adbtnimage.Length; i++)
                {
                    adbtnimage[i].material = Singleton<DataManager>.Get().TimeLimitedPackageTimes[this.index] == Singleton<DataManager>.Get().TimeLimitedPackageTotalTimes[this.index] ?
                                    Singleton<UIManager>.Get().UIData.Mat_UI_DisableState : null;
                }
            }

            for (int i = 0; i < progress.childCount; i++)
            {
                progressbg[i].enabled = i < Singleton<DataManager>.Get().TimeLimitedPackageTimes[this.index];
            }
        });
    }
}
