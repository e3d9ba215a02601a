/*
 * Drives a loading screen. Awake starts the PreLoad coroutine, which pre-creates the game's views
 * one per frame and raises targetValue in sixteenths after each step, while Update eases the
 * slider toward that target. The slider's change listener is the only way out: once the eased
 * value reaches 0.99 it sets isComplete and calls OnPreLoadFinished, which requests the menu
 * scene, opens the menu view and removes this view. The bar therefore trails the real work, and
 * loading can only finish after PreLoad has set targetValue to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : BaseView
{
    private Slider loading;
    /// <summary>
    /// Progress the slider eases toward; PreLoad raises it step by step from 1/16 to 1 and never
    /// lowers it.
    /// </summary>
    private float targetValue;
    /// <summary>
    /// Guards the change listener so OnPreLoadFinished runs once, even though the slider keeps
    /// moving after passing 0.99.
    /// </summary>
    private bool isComplete;

    void Awake()
    {
        loading = this.GetChildComponent<Slider>("bottom/slider", false);
        loading.onValueChanged.AddListener((value) =>
        {
            if (value >= 0.99f&&!isComplete)
            {
                StopCoroutine(PreLoad());
                isComplete = true;
                OnPreLoadFinished();
            }
        });
        StartCoroutine(PreLoad());
        AdManager.BlockBanner = false;
        SingletonMonoBehaviour<AdManager>.Get().PlayBanner();
    }

    void Update()
    {
        // Lerp by deltaTime covers a fixed fraction of the remaining gap each frame, so with a
        // target of 1 the value approaches it without reaching it exactly; the 0.99 threshold in
        // the listener is what lets loading end.
        loading.value = Mathf.Lerp(loading.value, targetValue, Time.deltaTime);
    }

    private System.Collections.IEnumerator PreLoad()
    {
        // Each wait ends the frame, so the work is spread across frames and the slider can redraw
        // between steps.
        yield return new WaitForEndOfFrame();
        Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_Battle, true);
        yield return new WaitForEndOfFrame();
        targetValue = 1.0f / 16;
        System.Collections.Generic.List<BaseView> views = new System.Collections.Generic.List<BaseView>();
        // 160 card item views are pre-created without being shown, then every one is handed to
        // Destroy(true, true) before the next step.
        for (int i = 0; i < 10 * 16; i++)
        {
            views.Add(Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_CardItem, false));
        }
        for (int i = 0; i < 10 * 16; i++)
        {
            views[i].Destroy(true, true);
        }
        yield return new WaitForEndOfFrame();
        targetValue = 1.0f / 8;
        Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_CardInventory, true);
        yield return new WaitForEndOfFrame();
        targetValue = 3.0f / 16;
        Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_CardPackage, true);
        yield return new WaitForEndOfFrame();
        targetValue = 1.0f / 4;
        Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_DailyReward, true);
        yield return new WaitForEndOfFrame();
        targetValue = 5.0f / 16;
        Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_Game, true);
        yield return new WaitForEndOfFrame();
        targetValue = 3.0f / 8;
        Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_Lottery, true);
        yield return new WaitForEndOfFrame();
        targetValue = 7.0f / 16;
        views.Clear();
        // 150 map item views follow the same pattern as the card items above: created, then each
        // passed to Destroy(true, true).
        for (int i = 0; i < 10 * 15; i++)
        {
            views.Add(Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_MapItem, false));
        }
        for (int i = 0; i < 10 * 15; i++)
        {
            views[i].Destroy(true, true);
        }
        yield return new WaitForEndOfFrame();
        targetValue = 1.0f / 2;
        Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_Map, true);
        yield return new WaitForEndOfFrame();
        targetValue = 9.0f / 16;
        Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_Menu, true);
        yield return new WaitForEndOfFrame();
        targetValue = 5.0f / 8;
        Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_OpenPackage, true);
        yield return new WaitForEndOfFrame();
        targetValue = 11.0f / 16;
        Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_Prepare, true);
        yield return new WaitForEndOfFrame();
        targetValue = 3.0f / 4;
        Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_SignIn, true);
        yield return new WaitForEndOfFrame();
        targetValue = 13.0f / 16;
        Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_Store, true);
        yield return new WaitForEndOfFrame();
        targetValue = 7.0f / 8;
        Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_TimeLimitedGift, true);
        yield return new WaitForEndOfFrame();
        targetValue = 15.0f / 16;
        Singleton<UIManager>.Get().PreCreateView(UI_Type_Enum.E_TimeLimitedPackage, true);
        yield return new WaitForEndOfFrame();
        targetValue = 1;
    }

    private void OnPreLoadFinished()
    {
        // Runs from the slider listener; this view removes itself with DestroyImmediate only after
        // the scene load is requested and the menu view is created.
        Singleton<LoadingManager>.Get().LoadNextScene("scene_menu");
        Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Menu);
        DestroyImmediate();
    }
}
