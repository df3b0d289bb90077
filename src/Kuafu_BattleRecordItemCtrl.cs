/*
 * Holds one battle record row's data and a control that instantiates the row prefab. The control
 * fills in the title, the result text and color, both names and the time, and can show a video
 * button. Clicking the record sends its id to the server as battle_id and opens a detail dialog
 * with the whole reply.
 */
using UnityEngine;
using System.Collections.Generic;
public class KuaFuRecordItemData
{
    public int index;
    public string id;
    public string recordJie;
    public string recordTurn;
    public string group;
    public bool isVictory;
    public string attackName;
    public string victimName;
    public string time;
    public bool isShowBtnVideo;

    /// <summary>
    /// The attackerName and victimname parameters fill attackName and victimName.
    /// </summary>
    public KuaFuRecordItemData(int index, string id, string recordJie, string recordTurn, string group, bool isVictory, string attackerName, string victimname, string time, bool isShowBtnVideo)
    {
        this.index = index;
        this.id = id;
        this.recordJie = recordJie;
        this.recordTurn = recordTurn;
        this.group = group;
        this.isVictory = isVictory;
        this.attackName = attackerName;
        this.victimName = victimname;
        this.time = time;
        this.isShowBtnVideo = isShowBtnVideo;
    }
}

public class KuaFu_BattleRecordItemCtrl : UnityEngine.MonoBehaviour {

    public UILabel titleLabel;
    public UILabel isVictoryLabel;
    public UILabel attackerLabel;
    public UILabel victimLabel;
    public UILabel jingongLabel;
    public UILabel timeLabel;
    public GameObject btnVedio;

    private KuaFuRecordItemData _currData;
    private Kuafu_BattleRecordCtrl _parentCtrl;

    void Awake()
    {
        // Hidden here; RefreshDataAndUI only ever activates it, so a later refresh with
        // isShowBtnVideo false keeps whatever state the button already had.
        this.btnVedio.SetActive(false);
    }
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public static KuaFu_BattleRecordItemCtrl Show(Kuafu_BattleRecordCtrl parentCtrl, Transform parent, KuaFuRecordItemData data)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/kuafu_battleRecordItem")) as GameObject;
        Transform goTransform = go.transform;
        // For example index 12 gives "item0012".
        go.name = "item" + data.index.ToString("#0000");
        goTransform.parent = parent;
        goTransform.localScale = Vector3.one;
        goTransform.localPosition = Vector3.zero;
        KuaFu_BattleRecordItemCtrl ctrl = go.GetComponent<KuaFu_BattleRecordItemCtrl>();
        ctrl.initUI(parentCtrl, data);
        return ctrl;
    }
    private void initUI(Kuafu_BattleRecordCtrl parentCtrl, KuaFuRecordItemData data)
    {
        this._parentCtrl = parentCtrl;
        this.RefreshDataAndUI(data);
    }

    public void RefreshDataAndUI(KuaFuRecordItemData data)
    {
        this._currData = data;
        // The three parts are joined with two spaces each.
        this.titleLabel.text = data.recordJie + "  " + data.recordTurn + "  " + data.group;
        if (data.isVictory)
        {
            this.isVictoryLabel.text = Strings._(Strings.JinGong_victory, true);
            this.isVictoryLabel.color = new Color(175f / 255, 221f / 255, 183f / 255, 1);
        }
        else
        {
            this.isVictoryLabel.text = Strings._(Strings.JinGong_failed, true);
            this.isVictoryLabel.color = new Color(1, 205f / 255, 205f / 255, 1);
        }
        if (data.isShowBtnVideo)
        {
            this.btnVedio.SetActive(true);
        }
        this.attackerLabel.text = data.attackName;
        this.victimLabel.text = data.victimName;
        this.jingongLabel.text = Strings._(Strings.JinGong, true);
        this.timeLabel.text = data.time;
        this.gameObject.SetActive(true);


    }

  void OnClickRecord()
  {
    Dictionary<string,object> dic = new Dictionary<string, object> ();
    // The id comes from the data last passed to RefreshDataAndUI.
    dic ["battle_id"] = this._currData.id;

    DataHelper.Rpc("cross.logic_fight_record.on_record"
                          , dic
                          ,
                          delegate(ushort m, ushort s, Dictionary<string, object> rst)
                          {
                              Kuafu_BattleRecordDetailDialogCtrl.Show(rst);
                          }
                         );

  }
    void OnClickVedio()
    {

    }

    static DataHelper.OnRequestSuccess xq;
}
