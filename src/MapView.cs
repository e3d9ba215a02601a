/*
 * Shows a scrollable map with one row per MapDatas entry. Rows are built only on the first OnInit
 * after OnPreCreateView. Later openings refresh the rows around MapIndex when DataManager's
 * RefreshMapView is set, then scroll to the current map. Update ties the background shader offset
 * to the scroll position, and OnGuideNotifycation lets guide steps 15 and 19 pick the first map or
 * close the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapView : BaseView
{
    private ScrollRect scroll;
    private List<MapItemView> mapItemViews = new List<MapItemView>();
    private Button closebtn;
    private Material bg;

    /// <summary>
    /// Set only by OnPreCreateView; without it OnInit builds no rows.
    /// </summary>
    private bool requaireRefreshUI;

    private void Awake()
    {
        scroll = this.GetChildComponent<ScrollRect>("root", true);
        closebtn = this.GetChildComponent<Button>("closebtn", true);
        closebtn.onClick.AddListener(() =>
        {
            Destroy(true, true);
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateRedPoint);
        });
        bg = this.GetChildComponent<Image>("bg", true).material;
    }

    private void Update()
    {
        // The negated content y, scaled down by 1000, drives the background material's _Y value so
        // the background follows the scroll.
        bg.SetFloat("_Y", -scroll.content.anchoredPosition.y / 1000);
    }

    protected override void ViewBind()
    {
        base.ViewBind();
        RegisterAction(typeof(MapViewAction).Name);
    }

    public override void OnPreCreateView(int loaderId)
    {
        requaireRefreshUI = true;
        base.OnPreCreateView(loaderId);
    }

    protected override void OnInit()
    {
        if (requaireRefreshUI)
        {
            requaireRefreshUI = false;
            for (int i = 0; i < Singleton<DataManager>.Get().MapDatas.Length; i++)
            {
                MapItemView mapItemView = Singleton<UIManager>.Get().CreateView<MapItemView>(UI_Type_Enum.E_MapItem);
                MyTools.AddChild_ClearAll(mapItemView.transform, scroll.content, true);
                mapItemView.InitUI(i);
                mapItemViews.Add(mapItemView);
            }
        }
        if (Singleton<DataManager>.Get().RefreshMapView)
        {
            Singleton<DataManager>.Get().RefreshMapView = false;
            // After progress advances, the previous row turns passed and the new one current;
            // MapIndex must be at least 1 whenever RefreshMapView is set.
            mapItemViews[Singleton<DataManager>.Get().MapIndex - 1].UpdateUI();
            mapItemViews[Singleton<DataManager>.Get().MapIndex].UpdateUI();
        }
        // Content y is 37600 - 500 * MapIndex, for example 32600 at map 10, so the current row is
        // in view; from map 145 on it is held at -34912.
        scroll.content.anchoredPosition = Singleton<DataManager>.Get().MapIndex >= 145 ? Vector3.up * -34912 : Vector3.up * (37600 - Singleton<DataManager>.Get().MapIndex * 500);
        scroll.enabled = true;
        if (Singleton<DataManager>.Get().GuideIndex == 20)
        {
            Singleton<UINotify>.Get().SendNotification(UIEvent.CloseGuide);
        }
    }

    public override void OnClose()
    {
        base.OnClose();
        // Scrolling is off while the view is closed and is turned back on in OnInit.
        scroll.enabled = false;
    }

    public void OnGuideNotifycation()
    {
        switch (Singleton<DataManager>.Get().GuideIndex)
        {
            case 15:
                mapItemViews[0].Select();
                break;
            case 19:
                Destroy(true, true);
                break;
        }
    }
}
