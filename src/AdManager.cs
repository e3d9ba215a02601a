/*
 * Bridges the game to the Android activity: Awake looks up the current activity through
 * UnityPlayer, and each request method calls the Java method of the same name on it. Public
 * callbacks record state: the banner-open flag, the pending ad action and the channel. Update
 * quits on Back or Escape and retries the banner every switchTime seconds.
 */
using System;
using UnityEngine;

public enum ChannelType {
    ChannelType_Nothing = 0,
    ChannelType_Android = 1,
    ChannelType_Coolpad = 2,
    ChannelType_OPPO = 3,
    ChannelType_Vivo = 4,
    ChannelType_Huawei = 5,
    ChannelType_Xiaomi = 6,
    ChannelType_QiHu = 7,
    ChannelType_Android_China = 8
}

public class AdManager : SingletonMonoBehaviour<AdManager> {
    private AndroidJavaClass jc;
    private AndroidJavaObject jo;
    private Action onAdPlayed;
    public static bool BlockNative = false;
    public static bool BlockBanner = true;
    /// <summary>
    /// Seconds between banner attempts; switchTimer holds the Time.time of the last attempt, so the
    /// first one fires once Time.time reaches 20.
    /// </summary>
    private float switchTime = 20f;
    private float switchTimer = 0f;
    private bool bannerIsOpened = false;
    public ChannelType CurrentChannel = ChannelType.ChannelType_Nothing;
    protected override void Awake () {
        base.Awake();
        DontDestroyOnLoad(gameObject);
        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    void Update () {
        if (Input.GetKeyDown (KeyCode.Backspace) || Input.GetKeyDown (KeyCode.Escape)) {
            Quit();
        }

        if (Time.time - switchTimer >= switchTime) {
            switchTimer = Time.time;
            PlayBanner();
        }
    }

    public void GetChannel(string channel) {
        // Expects a decimal integer string, e.g. "3" gives ChannelType_OPPO; non-numeric text
        // makes Int32.Parse throw, and numbers outside 0 to 8 give an unnamed enum value.
        CurrentChannel = (ChannelType)Int32.Parse(channel);
    }

    public void Quit()
    {
        jo.Call("Quit");
    }

    public void PlayBanner()
    {
        if(!BlockBanner && !bannerIsOpened)
            jo.Call("PlayBanner");
    }

    public void OnBannerPlayed()
    {
        bannerIsOpened = true;
    }

    public void OnBannerClosed()
    {
        bannerIsOpened = false;
    }

    public void PlayNative()
    {
        if(!BlockNative)
            jo.Call("PlayNative");
    }

    public void PlayAd(Action onAdPlayed)
    {
        this.onAdPlayed = onAdPlayed;
        jo.Call("PlayAd");
    }

    public void OnAdPlayed()
    {
        // Runs the action stored by the latest PlayAd, so PlayAd must be called first; until then
        // the field is null.
        onAdPlayed();
    }

    public void MoreGames()
    {
        jo.Call("MoreGames");
    }

    public void Agreedment()
    {
        jo.Call("Agreedment");
    }
}
