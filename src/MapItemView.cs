/*
 * Builds one row of the map path from DataManager's MapDatas and its current MapIndex. InitUI
 * places the row and fills every field once; UpdateUI reapplies only the parts that depend on
 * MapIndex, for use after progress changes. Each row is in one of three states, passed (index
 * below MapIndex), current (equal) or locked (above), which decide its materials, markers, number
 * color and whether its button responds. Select hands the current map's enemy data to GameManager
 * and opens the prepare view.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MapItemView : BaseView
{
    private Image line;
    private GameObject select;
    private Transform selectfx;
    private Transform selectmark;
    private Button selectbtn;
    private Image bg;
    private GameObject pass;
    private GameObject lockobj;
    private Text num;
    private Text mapname;
    private GameObject reward;
    private Image cardicon;
    private Text cardquality;
    private Text cardname;

    /// <summary>
    /// Position of this row in MapDatas, set by InitUI and read by UpdateUI to recompute the row's
    /// state.
    /// </summary>
    private int index;

    void Awake()
    {
        line = this.GetChildComponent<Image>("line", true);
        select = GetChild("select", true);
        selectfx = GetChild("fx", select, true).transform;
        selectmark = GetChild("mark", select, true).transform;
        selectbtn = this.GetChildComponent<Button>("selectbtn", true);
        selectbtn.onClick.AddListener(() =>
        {
            Select();
        });
        bg = selectbtn.GetComponent<Image>();
        pass = GetChild("pass", true);
        lockobj = GetChild("lock", true);
        num = this.GetChildComponent<Text>("num", true);
        mapname = this.GetChildComponent<Text>("name", true);
        reward = GetChild("reward", true);
        cardicon = this.GetChildComponent<Image>("card", reward, true);
        cardquality = this.GetChildComponent<Text>("quality", reward, true);
        cardname = this.GetChildComponent<Text>("name", reward, true);

    }

    public void InitUI(int index)
    {
        this.index = index;

        // Rows zigzag: even indexes sit at x -200 and odd ones at x 200, each row 500 units above
        // the last, starting from y -37250. Example: index 3 lands at (200, -35750).
        transform.localPosition = new Vector3(200 * (index % 2 == 0 ? -1 : 1), -37250) + Vector3.up * 500 * index;
        // The connecting line is hidden on index 149, the top row.
        line.gameObject.SetActive(index != 149);
        // The line shows normally only once this map is passed; the current row's line keeps the
        // disabled material, while its background uses <= and shows normally.
        line.material = index < Singleton<DataManager>.Get().MapIndex ? null : Singleton<UIManager>.Get().UIData.Mat_UI_DisableState;
        line.transform.localEulerAngles = index % 2 == 0 ? Vector3.forward * -130 : Vector3.forward * -50;
        select.SetActive(index == Singleton<DataManager>.Get().MapIndex);
        if (index == Singleton<DataManager>.Get().MapIndex)
        {
            // Only the current row animates: the glow turns a full circle every 30 seconds without
            // end, and the marker moves to local y 320 and back over half a second each way.
            selectfx.DORotate(Vector3.forward * -360, 30, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
            selectmark.DOLocalMoveY(320, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
        }
        // Only the current map's button can be pressed, so Select's use of MapIndex for the enemy
        // data matches this row when the button is clicked.
        selectbtn.interactable = index == Singleton<DataManager>.Get().MapIndex;
        bg.material = index <= Singleton<DataManager>.Get().MapIndex ? null : Singleton<UIManager>.Get().UIData.Mat_UI_DisableState;
        pass.SetActive(index < Singleton<DataManager>.Get().MapIndex);
        lockobj.SetActive(index > Singleton<DataManager>.Get().MapIndex);
        // The shown number is one-based.
        num.text = (index + 1).ToString();
        num.color = index < Singleton<DataManager>.Get().MapIndex ? UIConstants.Color_Map_Pass : (index == Singleton<DataManager>.Get().MapIndex ? UIConstants.Color_Map_Current : UIConstants.Color_Map_Lock);
        mapname.text = Singleton<DataManager>.Get().MapDatas[index].Name;
        // RewardCardId is one-based into DinosaurDatas; 0 means no card reward, and the reward
        // block is left as it was.
        if (Singleton<DataManager>.Get().MapDatas[index].RewardCardId != 0)
        {
            reward.SetActive(true);
            // The reward card sits on the same side as the row, at x -265 or 265.
            reward.transform.localPosition = new Vector3(265 * (index % 2 == 0 ? -1 : 1), 150);
            cardicon.sprite = Singleton<DataManager>.Get().DinosaurDatas[Singleton<DataManager>.Get().MapDatas[index].RewardCardId - 1].Card;
            cardquality.text = Singleton<DataManager>.Get().DinosaurDatas[Singleton<DataManager>.Get().MapDatas[index].RewardCardId - 1].Quality + "卡";
            cardname.text = Singleton<DataManager>.Get().DinosaurDatas[Singleton<DataManager>.Get().MapDatas[index].RewardCardId - 1].Name;
        }
    }

    public void Select()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Click, false);
        SingletonMonoBehaviour<GameManager>.Get().GameMode = GameMode.GameMode_Map;
        SingletonMonoBehaviour<GameManager>.Get().EnemyName = mapname.text;
        SingletonMonoBehaviour<GameManager>.Get().EnemyReward = Singleton<DataManager>.Get().GetMapReward();
        SingletonMonoBehaviour<GameManager>.Get().EnemyCardId = Singleton<DataManager>.Get().MapDatas[Singleton<DataManager>.Get().MapIndex].CardId;
        SingletonMonoBehaviour<GameManager>.Get().EnemyCardCount = Singleton<DataManager>.Get().MapDatas[Singleton<DataManager>.Get().MapIndex].CardCount;
        SingletonMonoBehaviour<GameManager>.Get().EnemyPower = Singleton<DataManager>.Get().GetEnemyPower();
        // Opens the prepare view first, then sends CloseView.
        Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Prepare);
        Singleton<UINotify>.Get().SendNotification(UIEvent.CloseView);
    }

    public void UpdateUI()
    {
        // Same state rules as InitUI; position, number text, name and reward stay as InitUI set
        // them.
        line.material = index < Singleton<DataManager>.Get().MapIndex ? null : Singleton<UIManager>.Get().UIData.Mat_UI_DisableState;
        select.SetActive(index == Singleton<DataManager>.Get().MapIndex);
        if (index == Singleton<DataManager>.Get().MapIndex)
        {
            selectfx.DORotate(Vector3.forward * -360, 30, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
            selectmark.DOLocalMoveY(320, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
        }
        selectbtn.interactable = index == Singleton<DataManager>.Get().MapIndex;
        bg.material = index <= Singleton<DataManager>.Get().MapIndex ? null : Singleton<UIManager>.Get().UIData.Mat_UI_DisableState;
        pass.SetActive(index < Singleton<DataManager>.Get().MapIndex);
        lockobj.SetActive(index > Singleton<DataManager>.Get().MapIndex);
        num.color = index < Singleton<DataManager>.Get().MapIndex ? UIConstants.Color_Map_Pass : (index == Singleton<DataManager>.Get().MapIndex ? UIConstants.Color_Map_Current : UIConstants.Color_Map_Lock);
    }
}
