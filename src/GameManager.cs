/*
 * A singleton that persists across scenes and holds the current match's enemy data and the guide
 * flag; its Awake keeps the object alive, disables screen sleep and applies the frame rate.
 */
using UnityEngine;

public class GameManager : SingletonMonoBehaviour<GameManager>
{
    //帧率
    public int TargetFrameRate = 300;

    //游戏模式
    public GameMode GameMode;

    //对局敌人的索引
    public int EnemyIndex;

    //对局敌人的姓名
    public string EnemyName;

    //对局敌人的奖励
    public int EnemyReward;

    //对局敌人的战力
    public int EnemyPower;

    //对局敌人的卡牌Id
    public int[] EnemyCardId;

    //对局敌人的卡牌数量
    public int[] EnemyCardCount;

    //是否处于引导中
    public bool IsGuiding;

    protected override void Awake()
    {
        base.Awake();

        DontDestroyOnLoad(gameObject);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // TargetFrameRate is read only here, so changing it later has no effect.
        Application.targetFrameRate = TargetFrameRate;
    }

    private void Update()
    {

    }
}
