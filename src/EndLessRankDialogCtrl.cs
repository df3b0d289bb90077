/*
 * Runs the endless-mode ranking dialog, a single instance created on demand from a Resources
 * prefab. Start wires the three tier tabs and the day toggle and reads two level thresholds from
 * config; Init then picks the tab that matches the player's level and requests today's ranking.
 * Each request clears the existing rows and tags itself with a counter, so only the newest reply
 * reaches the model through RefreshData, and CreateRank builds one EndLessRank row per entry.
 * Lvtype (the tier) and isDay together choose the rank type, and the dialog destroys itself when
 * the scene is about to return.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndLessRankDialogCtrl : BaseUICtrl
{
    private static EndLessRankDialogCtrl _instance;

    #region

    private EndLessRankDialogModel Model
    {
        get { return (EndLessRankDialogModel)GetModel(); }
    }

    /// <summary>
    /// Get 视图对象
    /// </summary>
    private EndLessRankDialogView View
    {
        get { return (EndLessRankDialogView)GetView(); }
    }

    #endregion

    #region

    void Awake()
    {
        // rolesystem has to be set here because Init, called from Start, compares its level with
        // the thresholds.
        SceneManager.GetInstance().AddForwardDestroy(this.gameObject);
        base.Awake();
        Model.DemoStr = "MVC模板生成完毕！";
        rolesystem = RoleData.Own();
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
        UIEventListener.Get(onClose).onClick = OnClickClose;
        UIEventListener.Get(btnYiBan).onClick = OnClickYiBan;
        UIEventListener.Get(btnKuNan).onClick = OnClickKunNan;
        UIEventListener.Get(btnLianYi).onClick = OnClickLianYi;
        UIEventListener.Get(btnDayOrYesterday).onClick = OnClickDayOrYesterday;
        // isDay and both thresholds must be set before Init, which reads all three to choose the
        // first rank type.
        isDay = true;
        lvYK = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endlessModellv").ToString());
        lvKL = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endlessModellv", 1).ToString());
        Init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion


    #region toggle的切换
    public void OnClickTab()
    {
        // Moves to the next of the three tabs and wraps around. Example: curBtnsIndex 2 becomes 3,
        // and 3 % 3 is 0, so btns[0] is checked and OnClickYiBan runs, which sets curBtnsIndex
        // back to 0.
        btns[++curBtnsIndex % 3].isChecked = true;
        switch ((curBtnsIndex % 3))
        {
            case 0:
                OnClickYiBan(null);
                break;
            case 1:
                OnClickKunNan(null);
                break;
            case 2:
                OnClickLianYi(null);
                break;
        }
    }
    #endregion
    #region 实例化
    public static EndLessRankDialogCtrl GetInstance()
    {
        // The instance is created on first use. After OnWillReturnScene destroys it, Unity's null
        // comparison treats the destroyed component as null, so the next call creates a fresh
        // dialog.
        if (_instance == null)
        {
            GameObject go = Object.Instantiate(Resources.Load("ScenePrefabs/Common/EndLessRankDialog")) as GameObject;

            _instance = go.GetComponent<EndLessRankDialogCtrl>();

        }

        return _instance;
    }
    #endregion

    #region 呈现控件

    /// <summary>  
    /// 呈现控件
    /// </summary>
    public static void Show()
    {
        GetInstance().ShowDiaglog();
    }

    private void ShowDiaglog()
    {
        Common.SafeCall(() =>
        {
            Model.Show();
        });
    }

    #endregion

    #region Action

    /// <summary>
    /// 点击关闭
    /// </summary>
    /// <param name="goEnevt"></param>
    private void OnClickClose(GameObject goEnevt)
    {
    }

    #endregion

    #region 解决了换场景不销毁

    public void OnEnable()
    {
        // Subscribing while enabled and unsubscribing on disable keeps the static scene event from
        // calling into a disabled or destroyed dialog.
        SceneManager.onWillReturnScene += OnWillReturnScene;
    }

    public void OnDisable()
    {
        SceneManager.onWillReturnScene -= OnWillReturnScene;
    }

    private bool OnWillReturnScene()
    {
        UnityEngine.Object.Destroy(this.gameObject);
        return false;
    }
    #endregion
    ///////////////////////////////////////////////////////////////////////----------华丽分割线-----------
    public UILabel Default;

    public GameObject btnYiBan;
    public GameObject btnKuNan;
    public GameObject btnLianYi;

    public UICheckbox[] btns;

    public int curBtnsIndex;

    public GameObject btnDayOrYesterday;

    public GameObject Rank;

    public Transform RankParent;

    public UILabel[] labels;

    public GameObject onClose;

    public UILabel labValue;

    private RoleData rolesystem;

    private bool isDay;

    private int lvYK;

    private int lvKL;

    private int Lvtype;

    private int rankRequestId;

    private void Init()
    {
        // This is set to 2 whichever tab is chosen below, so the first OnClickTab always moves to
        // index 0.
        curBtnsIndex = 2;
        Default.text = Strings._(Strings.RankTip);
        
        labValue.text = "<-" + Strings._(Strings.YestodayRank);

        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].text =Strings._(Strings.EndLessRankDialoglabel[i]);
        }
        // Maps the player's level to a tier and a rank type. Below lvYK gives tier 1 with type 6
        // (9 for yesterday), below lvKL gives tier 2 with type 7 (10), and otherwise tier 3 with
        // type 8 (11). Example: with lvYK 20, lvKL 40 and level 25, the request uses type 7 and
        // the KuNan tab starts checked.
        int type = 0;
        if (rolesystem.Lv < lvYK)
        {
            if (isDay)
            {
                type = 6;
            }
            else
            {
                type = 9;
            }
            Lvtype = 1;
            btnYiBan.GetComponent<UICheckbox>().startsChecked = true;
        }
        else
        {
            if (rolesystem.Lv < lvKL)
            {
                if (isDay)
                {
                    type = 7;
                }
                else
                {
                    type = 10;
                }
                Lvtype = 2;
                btnKuNan.GetComponent<UICheckbox>().startsChecked = true;
            }
            else
            {
                if (isDay)
                {
                    type = 8;
                }
                else
                {
                    type = 11;
                }
                Lvtype = 3;
                btnLianYi.GetComponent<UICheckbox>().startsChecked = true;
            }
        }

        GetRank(type);
    }

    private void GetRank(int type)
    {
        // Old rows are removed before every request, and only the reply to the latest request is used.
        DestoryAllRank();
        // The callback keeps this id and compares it with the field when the reply arrives. A tab
        // switch in between raises the field, so the older reply is dropped.
        int requestId = ++rankRequestId;
        Dictionary<string, object> DataWindow = new Dictionary<string, object>();
        DataWindow.Add("rank_type", type);
        DataHelper.GetInstance().SendDataAsync(7, 710, DataWindow, false, (m, s, rst) =>
        {
            if (requestId != rankRequestId)
            {
                return;
            }
            if(rst!=null)
            {
                Default.gameObject.SetActive(false);
                // Reduces the six request types to two for the model: types 6 to 8 become 1, and
                // types 9 to 11 become 2.
                type = type < 9 ? 1 : 2;
                RefreshData(rst,type);
            }
            else
            {
                Default.gameObject.SetActive(true);
            }   
        }, null);
    }

    private void RefreshData(Dictionary<string, object> dicRst, int type)
    {
        Model.RefreshData(dicRst, type);
    }

    public void CreateRank(List<EndLessRankDialogModel> lstRank)
    {
        // Rows are raised above the dialog's current highest widget depth so they draw over it.
        int maxDepth = Common.GetMaxDepthOfChilds(this.gameObject);   
        for (int i = 0; i < lstRank.Count; i++)
        {
            GameObject go = Instantiate(Rank) as GameObject;
            go.transform.parent = RankParent;
            // The index is padded to four digits: index 0 gives rank_0001 and index 11 gives
            // rank_0012.
            go.transform.name = "rank_" + (i + 1).ToString("#0000");
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            Common.AddDepthOfChilds(go, maxDepth);
            // Assigning the model fills the row at once through EndLessRank's setter; the grid is
            // flagged to reposition its children afterwards.
            go.GetComponent<EndLessRank>().EndLess = lstRank[i];
            RankParent.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    /// <summary>
    /// Each tier handler records the tab index and the tier, then requests today's or yesterday's
    /// type for that tier depending on isDay.
    /// </summary>
    private void OnClickYiBan(GameObject go)
    {
        curBtnsIndex = 0;
        if (isDay)
        {
            GetRank(6);
        }
        else
        {
            GetRank(9);
        }
        Lvtype = 1;
    }

    private void OnClickKunNan(GameObject go)
    {
        curBtnsIndex = 1;
        if (isDay)
        {
            GetRank(7);
        }
        else
        {
            GetRank(10);
        }
        Lvtype = 2;
    }

    private void OnClickLianYi(GameObject go)
    {
        curBtnsIndex = 2;
        if (isDay)
        {
            GetRank(8);
        }
        else
        {
            GetRank(11);
        }
        Lvtype = 3;
    }

    private void OnClickDayOrYesterday(GameObject go)
    {
        // The label names the view the toggle switches to: it offers yesterday while today is
        // shown, and the reverse.
        isDay = !isDay;
        if (isDay)
        {
            labValue.text = "<-" +Strings._(Strings.YestodayRank);
        }
        else
        {
            labValue.text = "<-" + Strings._(Strings.TodayRank);
        }
        // Re-requests the current tier with the new day flag. After Init, Lvtype holds one of 1, 2
        // or 3, so exactly one handler fires.
        if (Lvtype == 1)
        {
            OnClickYiBan(null);
        }
        if (Lvtype == 2)
        {
            OnClickKunNan(null);
        }
        if (Lvtype == 3)
        {
            OnClickLianYi(null);
        }
    }

    private void DestoryAllRank()
    {
        // Destroy takes effect at the end of the frame, so the child count stays fixed during the
        // loop and every child is reached.
        for (int i = 0; i < RankParent.GetChildCount(); i++)
        {
            GameObject go = RankParent.GetChild(i).gameObject;
            Destroy(go);
        }
    }
}
