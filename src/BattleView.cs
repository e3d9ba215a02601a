/*
 * Shows a battle screen with up to five enemy cards and a reward progress bar, taking every value
 * from DataManager. Awake looks up the UI references and wires the buttons once. OnInit fills the
 * power text, progress pips and enemy cards each time the view opens. Picking an enemy copies its
 * data into GameManager, opens the prepare view and destroys this one. The switch button calls
 * GetEnemySlot again after an ad and redraws the enemies, and the reward button pays out once
 * progress reaches ten.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleView : BaseView
{
    private GameObject par;
    private Text power;
    private Transform progress;
    private Button gainbtn;
    /// <summary>
    /// Each per-enemy array has five slots, one per button under "mid"; Awake fills index i from
    /// the i-th child, so more than five children would overflow these arrays.
    /// </summary>
    private Button[] enemybtn = new Button[5];
    private Image[] enemymark = new Image[5];
    private Image[] enemyhead = new Image[5];
    private Text[] enemyname = new Text[5];
    private Text[] enemyreward = new Text[5];
    private Text[] enemypower = new Text[5];
    private GameObject[] enemydefeat = new GameObject[5];
    private Button switchbtn;
    private Button closebtn;

    private void Awake()
    {
        par = GetChild("bg/fx_par", false);
        GameObject top = GetChild("top");
        power = this.GetChildComponent<Text>("power", top);
        progress = GetChild("progress", top).transform;
        gainbtn = this.GetChildComponent<Button>("gainbtn", top);
        gainbtn.onClick.AddListener(() => { GainReward(); });

        Transform mid = GetChild("mid").transform;
        for (int i = 0; i < mid.childCount; i++)
        {
            // The copy gives each listener its own index; capturing the shared loop variable would
            // make every button challenge the enemy at the final loop value.
            int temp = i;
            enemybtn[i] = mid.GetChild(i).GetComponent<Button>();
            enemybtn[i].onClick.AddListener(() => { Challenge(temp); });
            enemymark[i] = this.GetChildComponent<Image>("mark", enemybtn[i].gameObject);
            enemyhead[i] = this.GetChildComponent<Image>("headmask/head", enemybtn[i].gameObject, false);
            enemyname[i] = this.GetChildComponent<Text>("name", enemybtn[i].gameObject);
            enemyreward[i] = this.GetChildComponent<Text>("reward", enemybtn[i].gameObject);
            enemypower[i] = this.GetChildComponent<Text>("power", enemybtn[i].gameObject);
            enemydefeat[i] = GetChild("defeat", enemybtn[i].gameObject);
        }

        switchbtn = this.GetChildComponent<Button>("bottom/switchbtn", false);
        switchbtn.onClick.AddListener(() => { SwitchEnemy(); });
        closebtn = this.GetChildComponent<Button>("bottom/closebtn", false);
        // Closing destroys the view and then sends UpdateRedPoint.
        closebtn.onClick.AddListener(() => { Destroy(true); UINotify.Get().SendNotification(UIEvent.UpdateRedPoint); });
    }

    protected override void ViewBind()
    {
        base.ViewBind();

        RegisterAction(nameof(BattleViewAction));
    }

    protected override void OnInit()
    {
        par.SetActive(true);

        power.text = "我的战力:" + DataManager.Get().FightPower;

        // Progress pips light up in order: with BattleRewardProgress at 4, children 0 to 3 are
        // shown and the rest are hidden.
        for (int i = 0; i < progress.childCount; i++)
        {
            progress.GetChild(i).gameObject.SetActive(i < DataManager.Get().BattleRewardProgress);
        }

        // On a first battle the enemy slots are generated before UpdateEnemy reads them.
        if (DataManager.Get().FirstBattle)
        {
            DataManager.Get().GetEnemySlot();
        }
        UpdateEnemy();

        // The native ad only plays once the guide has reached step 24.
        if (DataManager.Get().GuideIndex >= 24)
        {
            AdManager.Get().PlayNative();
        }
    }

    public override void OnClose()
    {
        base.OnClose();

        par.SetActive(false);
    }

    private void UpdateEnemy()
    {
        // The loop runs over BattleEnemyState, so that array's length sets how many enemy cards
        // get drawn.
        for (int i = 0; i < DataManager.Get().BattleEnemyState.Length; i++)
        {
            // A false state means the enemy is beaten. Its button is disabled, its head uses the
            // disabled material, and its defeat marker is shown.
            enemybtn[i].interactable = DataManager.Get().BattleEnemyState[i];
            // Difficulty and head values are used as indexes into the sprite tables in UIData.
            enemymark[i].sprite = UIManager.Get().UIData.UI_Battle_Diffculty[DataManager.Get().BattleEnemyDifficulty[i]];
            enemyhead[i].sprite = UIManager.Get().UIData.UI_Head[DataManager.Get().BattleEnemyHead[i]];
            enemyhead[i].material = DataManager.Get().BattleEnemyState[i] ? null : UIManager.Get().UIData.Mat_UI_DisableState;
            enemyname[i].text = DataManager.Get().BattleEnemyName[i];
            enemyreward[i].text = "x" + DataManager.Get().BattleEnemyReward[i];
            enemypower[i].text = DataManager.Get().BattleEnemyPower[i].ToString();
            enemydefeat[i].SetActive(!DataManager.Get().BattleEnemyState[i]);
        }
    }

    private void GainReward()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);

        // Below ten nothing happens beyond the click sound. At ten or more, progress resets to 0,
        // 3000 coins are added in one payout, and every pip is hidden.
        if (DataManager.Get().BattleRewardProgress >= 10)
        {
            DataManager.Get().BattleRewardProgress = 0;
            DataManager.Get().Coin += 3000;
            UINotify.Get().SendNotification(UIEvent.UpdateCoin);
            for (int i = 0; i < progress.childCount; i++)
            {
                progress.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    private void Challenge(int index)
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);

        // The battle mode and the chosen enemy's index, name, reward, power and card data are
        // written to GameManager before the prepare view is created.
        GameManager.Get().GameMode = GameMode.GameMode_Battle;
        GameManager.Get().EnemyIndex = index;
        GameManager.Get().EnemyName = DataManager.Get().BattleEnemyName[index];
        GameManager.Get().EnemyReward = DataManager.Get().BattleEnemyReward[index];
        GameManager.Get().EnemyPower = DataManager.Get().BattleEnemyPower[index];
        GameManager.Get().EnemyCardId = DataManager.Get().BattleEnemyCardId[index];
        GameManager.Get().EnemyCardCount = DataManager.Get().BattleEnemyCardCount[index];

        UIManager.Get().CreateView(UI_Type_Enum.E_Prepare);

        // This view is destroyed after the prepare view is requested, not before.
        Destroy(true);
    }

    private void SwitchEnemy()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click);

        // New enemies are drawn only inside the callback given to PlayAd, and the cards are
        // redrawn right after.
        AdManager.Get().PlayAd(() =>
        {
            DataManager.Get().GetEnemySlot();
            UpdateEnemy();
        });
    }

    public void OnGuideNotifycation()
    {
        // At guide step 21 the guide forces a challenge against the enemy at index 2.
        if (DataManager.Get().GuideIndex == 21)
        {
            Challenge(2);
        }
    }
}
