/*
 * Shows a shop of card packages bought with the player's coin balance through a confirm popup.
 * Awake wires each child under root/items to open the popup with its own index, and caches each
 * item's pack image so it can be reused as the popup icon. OpenPopupPanel checks the price and
 * records packageIndex. Buy later reads packageIndex to deduct the price, notify coin and card
 * listeners and open the package view with its reward. A guide step can drive the same popup and
 * purchase path through OnGuideNotifycation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CardPackageView : BaseView
{
    Button closebtn;

    GameObject popup;

    Text title;

    Image icon;

    Button popupconfirmbtn;

    Button popupclosebtn;

    Button[] itembtn = new Button[4];

    Image[] itemimage = new Image[4];

    /// <summary>
    /// Set by OpenPopupPanel and read by Buy, so a purchase always acts on the package whose popup
    /// was opened last.
    /// </summary>
    int packageIndex;

    void Awake()
    {
        closebtn = GetChildComponent<Button>("root/closebtn", false);
        closebtn.onClick.AddListener(delegate () 
        {
            Destroy();
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateRedPoint);
        });

        Transform items = GetChild("root/items", false).transform;
        for (int i = 0; i < items.childCount; i++)
        {
            // Copies the loop index so each listener keeps its own package index instead of the
            // final value of i.
            var temp = i;
            itembtn[i] = items.GetChild(i).GetComponent<Button>();
            itembtn[i].onClick.AddListener(delegate () 
            {
                OpenPopupPanel(temp);
            });
            itemimage[i] = GetChildComponent<Image>("pack", itembtn[i].gameObject, true);
        }

        popup = GetChild("popup", true);

        title = GetChildComponent<Text>("text", popup, true);

        icon = GetChildComponent<Image>("icon", popup, true);

        popupconfirmbtn = GetChildComponent<Button>("confirmbtn", popup, true);
        popupconfirmbtn.onClick.AddListener(delegate () 
        {
            Buy();
        });

        popupclosebtn = GetChildComponent<Button>("closebtn", popup, true);
        popupclosebtn.onClick.AddListener(delegate () 
        {
            ClosePopupPanel();
        });
    }

    protected override void ViewBind()
    {
        base.ViewBind();
        RegisterAction(typeof(CardPackageViewAction).Name);
    }
    protected override void OnInit()
    {
        base.OnInit();
        // The native ad plays only once the guide index has reached 20.
        if (Singleton<DataManager>.Get().GuideIndex >= 20)
        {
            SingletonMonoBehaviour<AdManager>.Get().PlayNative();
        }
    }

    void OpenPopupPanel(int index)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        // Stops with a not-enough tip when coin is below the price; equal coin passes, e.g. 100
        // coin with a 100 price opens the popup.
        if (Singleton<DataManager>.Get().Coin < Singleton<DataManager>.Get().CardPackagePrice[index])
        {
            Singleton<FxManager>.Get().SpawnFx(Singleton<UIManager>.Get().UIData.Fx_Tips, TipsType.TipsType_DiamondIsNotEnough);
            return;
        }
        popup.SetActive(true);
        packageIndex = index;
        title.text = string.Format("您确定花费{0}钻石购买{1}吗?", Singleton<DataManager>.Get().CardPackagePrice[packageIndex], Singleton<DataManager>.Get().CardPackageName[packageIndex]);
        // Reuses the cached item image so the popup icon matches the tapped package.
        icon.sprite = itemimage[packageIndex].sprite;
    }

    void ClosePopupPanel()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        popup.SetActive(false);
    }

    void Buy()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);
        // Hides the popup before the balance changes and the notifications go out.
        ClosePopupPanel();

        Singleton<DataManager>.Get().Coin -= Singleton<DataManager>.Get().CardPackagePrice[packageIndex];

        Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin);

        Singleton<FxManager>.Get().SpawnFx(Singleton<UIManager>.Get().UIData.Fx_Tips, TipsType.TipsType_PurchaseSuccess);

        Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_OpenPackage);

        Singleton<UINotify>.Get().SendNotification(UIEvent.OpenPackage, packageIndex, Singleton<DataManager>.Get().GetCardPackageReward(packageIndex));

        Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCard);
    }

    public void OnGuideNotifycation()
    {
        // Guide index 0 opens the first package's popup, 1 buys the package stored by the last
        // popup, and 5 closes the view; other steps do nothing here.
        switch (Singleton<DataManager>.Get().GuideIndex)
        {
            case 0:
                OpenPopupPanel(0);
                break;
            case 1:
                Buy();
                break;
            case 5:
                Destroy();
                break;
            default:
                break;
        }
    }
}
