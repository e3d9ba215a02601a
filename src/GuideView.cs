/*
 * Runs the step-by-step tutorial overlay. Child 0 is a mask, and child GuideIndex + 1 is the panel
 * for the current step. Each panel button calls GuideNextStep, which hides the current panel, lets
 * other views react (usually through the guide notification, sometimes by opening a view),
 * advances DataManager.GuideIndex and shows the next panel. Steps 4, 18 and 24 are not shown
 * automatically: OnGuideNotifycation reveals steps 4 and 18 after a delay, and step 24 is the end.
 * GameManager.IsGuiding stays true from OnInit until CloseView.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手引导界面
/// </summary>
public class GuideView : BaseView
{
    /// <summary>
    /// Slot i - 1 holds the button of child i; slot 2 stays empty because child 3 has no button and
    /// advances through a notification.
    /// </summary>
    private Button[] guidebtn = new Button[24];
    private GameObject guidemask;
    private GameObject guide21par;

    private void Awake()
    {
        guidemask = transform.GetChild(0).gameObject;
        for (int i = 1; i < 25; i++)
        {
            if (i != 3)
            {
                guidebtn[i - 1] = transform.GetChild(i).Find("btn").GetComponent<Button>();
                guidebtn[i - 1].onClick.AddListener(() => { GuideNextStep(); });
            }
        }
        // Child 21 is the panel for step 20; its "par" object is shown and hidden together with
        // the view.
        guide21par = transform.GetChild(21).Find("par").gameObject;
    }

    protected override void ViewBind()
    {
        base.ViewBind();
        RegisterAction(typeof(GuideViewAction).Name);
    }

    protected override void OnInit()
    {
        SingletonMonoBehaviour<GameManager>.Get().IsGuiding = true;
        this.transform.GetChild(Singleton<DataManager>.Get().GuideIndex + 1).gameObject.SetActive(true);
        // The mask is hidden only while the current step is 20.
        guidemask.SetActive(Singleton<DataManager>.Get().GuideIndex != 20);
    }
    public override void ShowView()
    {
        base.ShowView();
        guide21par.SetActive(true);
    }
    public override void HideView()
    {
        base.HideView();
        guide21par.SetActive(false);
    }
    public override void CloseView()
    {
        base.CloseView();
        SingletonMonoBehaviour<GameManager>.Get().IsGuiding = false;
    }

    /// <summary>
    /// 引导下一步
    /// </summary>
    private void GuideNextStep()
    {
        transform.GetChild(Singleton<DataManager>.Get().GuideIndex + 1).gameObject.SetActive(false);
        switch (Singleton<DataManager>.Get().GuideIndex)
        {
            case 0: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 1: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 3: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 4: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 5: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 6: Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_CardInventory); break;
            case 7: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 8: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 9: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 10: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 11: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 12: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 13: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 14: Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Map); break;
            case 15: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 16: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 17: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 18: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            // Step 19 drops the mask for the next step, and step 20 restores it before opening the
            // battle view.
            case 19: guidemask.SetActive(false); Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 20: guidemask.SetActive(true); Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Battle); break;
            case 21: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            case 22: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); break;
            // Step 23 is the last step: the guide view is destroyed after it sends the
            // notification.
            case 23: Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideNotifycation); Destroy(false, true); break;
        }
        Singleton<DataManager>.Get().GuideIndex += 1;
        // The panels for these steps are shown later by a notification, or never, in the case of
        // step 24.
        if (Singleton<DataManager>.Get().GuideIndex != 4 && Singleton<DataManager>.Get().GuideIndex != 18 && Singleton<DataManager>.Get().GuideIndex != 24)
            this.transform.GetChild(Singleton<DataManager>.Get().GuideIndex + 1).gameObject.SetActive(true);
    }

    public void OnGuideNotifycation()
    {
        switch (Singleton<DataManager>.Get().GuideIndex)
        {
            // Step 2 has no button: a notification hides its panel and, after 2.5s, shows the next
            // panel and advances GuideIndex itself.
            case 2:
                transform.GetChild(3).gameObject.SetActive(false);
                StartCoroutine(OnGuideNotifycationDelay(2.5f));
                break;
            case 4:
                StartCoroutine(OnGuideNotifycationDelay(0.5f));
                break;
            case 18:
                StartCoroutine(OnGuideNotifycationDelay(1.767f));
                break;
        }
    }
    /// <summary>
    /// Reads GuideIndex again after the wait, so a step changed in the meantime shows nothing.
    /// </summary>
    private IEnumerator OnGuideNotifycationDelay(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        switch (Singleton<DataManager>.Get().GuideIndex)
        {
            case 2:
                transform.GetChild(4).gameObject.SetActive(true);
                Singleton<DataManager>.Get().GuideIndex += 1;
                break;
            case 4: transform.GetChild(5).gameObject.SetActive(true); break;
            case 18: transform.GetChild(19).gameObject.SetActive(true); break;
        }
    }
}
