/*
 * Exercises effects, helper components, scene loading and the data table by running the game
 * through World and StandIn, then advancing simulated time and checking what is active, destroyed
 * or reused. Most tests build a fresh World, act, wait a set span and assert on state. Template
 * makes inactive effect prefabs, so tests can spawn effects that nothing in Resources holds. Press
 * sends one mouse press and release at a fixed point.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PartsTests
{
    /// <summary>
    /// The down and the up each get their own Step, so game code sees them in separate frames at
    /// the same point, (300, 400), which the tap test expects as the tap effect's localPosition.
    /// </summary>
    static void Press()
    {
        StandIn.SetMouse(true, new Vector3(300, 400));
        StandIn.Step();
        StandIn.SetMouse(false, new Vector3(300, 400));
        StandIn.Step();
    }

    /// <summary>An inactive effect template, as a prefab that nothing in Resources holds.</summary>
    static GameObject Template<T>(float lifeTime) where T : FxBase
    {
        GameObject go = new GameObject("fx_" + typeof(T).Name);
        // The object is made inactive before AddComponent, so Unity runs no Awake or OnEnable on
        // the template, and lifeTime is set before any copy is made.
        go.SetActive(false);
        go.AddComponent<T>().lifeTime = lifeTime;
        return go;
    }

    [Fact]
    public void TapTipsAndRewardEffectsSpawnUnderFxRootLeaveAfterLifeTimeAndAreReused()
    {
        using World w = new World();
        // This is set before PastGuide, whose Restart quits (which saves) and boots again, so the
        // value reaches the new boot through the save.
        World.Data.SignInRewardTimes = 2;
        w.PastGuide();
        Press();
        GameObject tap = World.Fx("fx_tap");
        Assert.NotNull(tap);
        Assert.Equal(new Vector3(300, 400), tap.transform.localPosition);
        // The tap is still shown at 0.4 s and gone at 0.6 s, so its life ends between these waits;
        // the second Press must return the same object, which shows it is pooled.
        w.Wait(0.4f);
        Assert.NotNull(World.Fx("fx_tap"));
        w.Wait(0.2f);
        Assert.Null(World.Fx("fx_tap"));
        Press();
        Assert.Same(tap, World.Fx("fx_tap"));

        w.Click("signinpanel/root/items/day5");
        GameObject tips = World.Fx("fx_tips");
        // The same pattern holds for the tip: a locked day shows this text, it lasts past 0.9 s
        // and is gone by 1.1 s, and clicking another locked day reuses the instance.
        Assert.Equal("未到领取时间!", tips.GetComponentInChildren<Text>().text);
        w.Wait(0.9f);
        Assert.NotNull(World.Fx("fx_tips"));
        w.Wait(0.2f);
        Assert.Null(World.Fx("fx_tips"));
        w.Click("signinpanel/root/items/day6");
        Assert.Same(tips, World.Fx("fx_tips"));

        w.Click("signinpanel/root/confirmbtn");
        // The short 0.1 s wait lets the reward effect be checked while it shows; 2.1 s later it is
        // gone.
        w.Click("signinpanel/popup/confirmbtn", 0.1f);
        Assert.NotNull(World.Fx("fx_reward"));
        w.Wait(2.1f);
        Assert.Null(World.Fx("fx_reward"));
    }

    [Fact]
    public void SpawnFxByNameDirectionAndFollowPushAndClear()
    {
        using World w = new World();
        FxManager fm = FxManager.Get();
        FxBase tips = fm.SpawnFx("fx_tips", TipsType.TipsType_BestSlot);
        Assert.Same(tips.gameObject, World.Fx("fx_tips"));
        Assert.Equal("已替换至最强!", tips.GetComponentInChildren<Text>().text);

        // Here the template overload takes a world position and Euler angles, and parents the
        // effect under fxRoot. With lifeTime 0.5, the effect is inactive after the 0.6 s wait.
        FxBase dir = fm.SpawnFx(Template<FxDirectionBase>(0.5f), new Vector3(10, 20, 0), new Vector3(0, 0, 45));
        Assert.Equal((fm.fxRoot, new Vector3(10, 20, 0)), (dir.transform.parent, dir.transform.position));
        Assert.Equal(45f, dir.transform.eulerAngles.z, 3);
        w.Wait(0.6f);
        Assert.False(dir.gameObject.activeInHierarchy);

        // A follow effect with lifeTime -1 tracks its target within one 0.1 s wait, and it stays
        // active even after the target is destroyed.
        GameObject target = new GameObject("target"), followFx = Template<FxFollowBase>(-1);
        target.transform.position = new Vector3(5, 6, 0);
        FxBase follow = fm.SpawnFx(followFx, target.transform);
        Assert.Equal((fm.fxRoot, new Vector3(5, 6, 0)), (follow.transform.parent, follow.transform.position));
        target.transform.position = new Vector3(50, 60, 0);
        w.Wait(0.1f);
        Assert.Equal(new Vector3(50, 60, 0), follow.transform.position);
        UnityEngine.Object.Destroy(target);
        w.Wait(1);
        Assert.True(follow.gameObject.activeInHierarchy);

        // Push hides the shown effects, but it keeps them. Spawning through the UIData tips
        // template afterwards returns the same tips instance.
        fm.Push();
        Assert.False(tips.gameObject.activeInHierarchy || follow.gameObject.activeInHierarchy);
        Assert.Same(tips, fm.SpawnFx(UIManager.Get().UIData.Fx_Tips, TipsType.TipsType_PurchaseSuccess));
        fm.Push();
        fm.Clear();
        w.Wait(0.1f);
        // The == null checks use Unity's overloaded equality, which is true for destroyed objects,
        // so Clear has destroyed both effects; spawning still works after that.
        Assert.True(tips == null && follow == null);
        Assert.True(fm.SpawnFx("fx_tips", TipsType.TipsType_BestSlot).gameObject.activeInHierarchy);
        Assert.True(fm.SpawnFx(followFx, new GameObject("t2").transform).gameObject.activeInHierarchy);
    }

    [Fact]
    public void RealTimeEffectsHideOnceAndAReusedFollowEffectRunsItsDelayAgain()
    {
        using World w = new World();
        FxManager fm = FxManager.Get();
        GameObject delayed = Template<FxBase>(0.5f), plain = Template<FxDirectionBase>(0.5f);
        delayed.GetComponent<FxBase>().needDelayHide = true;
        delayed.GetComponent<FxBase>().delayHideTime = 0.2f;
        // Console.Error is captured, so the test can assert that no exception text is written
        // while real-time effects hide. The finally block restores the writer even if an assertion
        // fails.
        TextWriter old = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try
        {
            FxBase slow = fm.SpawnFx(delayed, Vector3.zero), quick = fm.SpawnFx(plain, Vector3.zero, Vector3.zero);
            slow.isRealTime = quick.isRealTime = true;
            // At 0.6 s the plain effect (life 0.5) is hidden, but the delayed one is still shown;
            // at 0.8 s its extra 0.2 s delay has passed.
            w.Wait(0.6f);
            Assert.True(slow.gameObject.activeInHierarchy);
            Assert.False(quick.gameObject.activeInHierarchy);
            w.Wait(0.2f);
            Assert.False(slow.gameObject.activeInHierarchy);
        }
        finally { Console.SetError(old); }
        Assert.DoesNotContain("Exception", log.ToString());

        GameObject followFx = Template<FxFollowBase>(1);
        followFx.GetComponent<FxBase>().delayAction = true;
        followFx.GetComponent<FxBase>().delayActionTime = 0.2f;
        int delays = 0;
        FxBase follow = fm.SpawnFx(followFx, new GameObject("target").transform);
        // The handler is attached after the spawn, yet it counts the first delay, so the delay
        // fires later. A respawn reuses the instance with the handler still attached and runs the
        // 0.2 s delay again, which brings the count to 2.
        follow.onDelay = () => delays++;
        w.Wait(1.2f);
        Assert.Equal((1, false), (delays, follow.gameObject.activeInHierarchy));
        Assert.Same(follow, fm.SpawnFx(followFx, new GameObject("t2").transform));
        w.Wait(0.3f);
        Assert.Equal(2, delays);
    }

    [Fact]
    public void AutoDestroyDonotDestroyAndCircleLayoutRunAsTheEngineRunsThem()
    {
        // No World is booted here; only the engine loop is reset. AutoDestroy with delayTime 1
        // still exists at 0.9 s and is gone at 1.1 s. After a scene load, only the
        // DonotDestroyObject survives.
        StandIn.Reset();
        GameObject timed = new GameObject("timed");
        timed.SetActive(false);
        timed.AddComponent<AutoDestroy>().delayTime = 1;
        timed.SetActive(true);
        GameObject kept = new GameObject("kept");
        kept.AddComponent<DonotDestroyObject>();
        GameObject dropped = new GameObject("dropped");
        StandIn.RunSeconds(0.9f);
        Assert.True(timed != null);
        StandIn.RunSeconds(0.2f);
        Assert.True(timed == null);
        SceneManager.LoadScene("scene_menu");
        StandIn.Step(2);
        Assert.True(kept != null && dropped == null);

        GameObject circle = new GameObject("circle");
        CalcTangentPointByCircleAngle calc = circle.AddComponent<CalcTangentPointByCircleAngle>();
        for (int i = 0; i < 5; i++) new GameObject("p" + i).transform.SetParent(circle.transform);
        calc.count = 4;
        calc.radius = 100;
        // With count 4 and radius 100, the first four children land at 0°, 90°, 180° and 270°:
        // (100,0), (0,100), (-100,0) and (0,-100). The fifth child is hidden. The 1e-3 tolerance
        // absorbs trig rounding.
        calc.Calc();
        Vector3[] want = { new Vector3(100, 0), new Vector3(0, 100), new Vector3(-100, 0), new Vector3(0, -100) };
        for (int i = 0; i < 4; i++)
        {
            Assert.True(circle.transform.GetChild(i).gameObject.activeSelf);
            Assert.True(Vector3.Distance(want[i], circle.transform.GetChild(i).localPosition) < 1e-3f);
        }
        Assert.False(circle.transform.GetChild(4).gameObject.activeSelf);
    }

    [Fact]
    public void AgreementPopupsCloseOnTheirConfirmButtons()
    {
        using World w = new World();
        // The popup paths resolve through World.Path_, which expects the clone under UIRoot to be
        // named "prefab_ui_agreementpanel(Clone)".
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>(PathTools.GetPathByUIType(UI_Type_Enum.E_Agreement)), GameObject.Find("UIRoot").transform);
        w.Click("agreementpanel/useragreement/popup/confirmbtn");
        Assert.Null(World.Find("agreementpanel/useragreement"));
        Assert.True(World.Visible("agreementpanel/privacy/popup/confirmbtn"));
        w.Click("agreementpanel/privacy/popup/confirmbtn");
        Assert.Null(World.Find("agreementpanel/privacy"));
    }

    [Fact]
    public void LoadNextSceneSyncWaitsForLoadComplete()
    {
        StandIn.Reset();
        GameObject dropped = new GameObject("dropped");
        LoadingManager lm = LoadingManager.Get();
        lm.nextSceneName = "scene_game";
        // The load is held back: after 1 s it is not done and old scene objects remain. Only after
        // LoadComplete and two steps does it finish, set curSceneName and destroy them.
        AsyncOperation op = lm.LoadNextSceneSync();
        StandIn.RunSeconds(1);
        Assert.False(op.isDone);
        Assert.True(dropped != null);
        lm.LoadComplete();
        StandIn.Step(2);
        Assert.Equal((true, "scene_game"), (op.isDone, lm.curSceneName));
        Assert.True(dropped == null);
    }

    [Fact]
    public void DataTableRowsMapValuesToColumnsAndMapShowsPairsInTheDebugger()
    {
        DataTable table = new DataTable();
        table.Columns.AddRange(new[] { "id", "name" });
        table.AddRow(new object[] { 7, "rex" });
        Assert.Equal((7, "rex"), ((int)table[0]["id"], (string)table[0]["name"]));
        // Unknown column names read as null; a row with fewer values than columns throws and adds
        // no row.
        Assert.Null(table[0]["missing"]);
        table[0]["name"] = "raptor";
        Assert.Equal("raptor", table[0]["name"]);
        Assert.Throws<IndexOutOfRangeException>(() => table.AddRow(new object[] { 1 }));
        Assert.Single(table.Rows);

        Nova.Map<int, string> map = new Nova.Map<int, string> { { 1, "a" }, { 2, "b" } };
        DebuggerTypeProxyAttribute proxy = typeof(Nova.Map<int, string>).GetCustomAttribute<DebuggerTypeProxyAttribute>(false);
        // ProxyTypeName is an assembly-qualified string, so the part before the first comma names
        // the open generic view. It is then closed over int and string, and its Items must hold
        // the pairs in insertion order.
        Type view = typeof(Nova.Map<,>).Assembly.GetType(proxy.ProxyTypeName.Split(',')[0]).MakeGenericType(typeof(int), typeof(string));
        object items = view.GetProperty("Items").GetValue(Activator.CreateInstance(view, map));
        Assert.Equal(new[] { new KeyValuePair<int, string>(1, "a"), new KeyValuePair<int, string>(2, "b") }, (KeyValuePair<int, string>[])items);
    }
}
