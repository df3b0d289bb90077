/*
 * Holds the sweep results. The model attached to the dialog passes show, label and cleanup calls
 * to its view. SetResult turns each round in the sweep reply into its own instance in a static
 * list, then asks the view to display them. Each round instance records victory, two feature flags
 * and its award lists.
 */
using System.Collections.Generic;


/// <summary>
/// 扫荡信息
/// </summary>
public class SweepDialogModel : BaseUIModel
{
    //定义一个已经扫荡过后的战斗记录列表 
    private static List<SweepDialogModel> _lstSweep = new List<SweepDialogModel>();

    //扫荡成功获得的所有物品信息列表 
    private List<AwardData> _lstAward;
    private List<AwardData> _lstColorEggAward;
    private List<AwardData> _allAward;
    //扫荡是否成功 
    private bool _isvictory;

    private string _demoStr;

    //新增计算是否开启元元换流星逻辑
    private bool _isOpenYY;
    private bool _isOpenNH;
    /// <summary>
    /// Only SetResult builds these, one per round dictionary.
    /// </summary>
    private SweepDialogModel(Dictionary<string, object> dic)
    {
        // Each flag is true only when the field's string form is exactly 1.
        _isvictory = dic["is_victory"].ToString() == "1";
        _isOpenYY = "1" == dic["is_open_yyhl"].ToString();
        _isOpenNH = "1" == dic["is_open_nhlx"].ToString();
        _lstAward = AwardSystem.GetAwardsByNetRst(dic, "s_awards");

        List<AwardData> lstColorEggAward = new List<AwardData>();
        lstColorEggAward = AwardSystem.GetAwardsByNetRst(dic, "caidan_awards");
        _lstColorEggAward = lstColorEggAward;

        // allAward lists the normal awards first. The colour egg awards follow when that list is
        // non-null and non-empty.
        List<AwardData> lstAll = new List<AwardData>();
        lstAll.AddRange(_lstAward);
        if (lstColorEggAward != null && lstColorEggAward.Count > 0)
            lstAll.AddRange(lstColorEggAward);
        _allAward = lstAll;
    }


    public static List<SweepDialogModel> LstSweep
    {
        get { return SweepDialogModel._lstSweep; }
    }

    public bool IsVictory
    {
        get { return _isvictory; }
    }

    public bool IsOpenNH
    {
        get { return _isOpenNH; }
    }
    public bool IsOpenYY
    {
        get { return _isOpenYY; }
    }
    public List<AwardData> LstAward
    {
        get { return _lstAward; }
    }

    public List<AwardData> LstColorEggAward
    {
        get { return _lstColorEggAward; }
    }

    public List<AwardData> allAward
    {
        get { return _allAward; }
    }

    SweepDialogView View
    {
        get { return (SweepDialogView)GetView(); }
    }

    public string DemoStr
    {
        get
        {
            return _demoStr;
        }
        set
        {
            _demoStr = value;
            // The setter needs the view, because it writes straight into the demo label.
            View.SetDemoLabel(_demoStr);
        }
    }

    public void Show()
    {
        View.Show();
    }

    /// <summary>
    /// 扫荡成功，系接收到数据添加进列表中 
    /// </summary>
    /// <param name="dicRst"></param>
    public void SetResult(Dictionary<string, object> dicRst)
    {
        #region 扫荡数据列表的输出
        // The list is static and shared, so each new result replaces the rounds of the previous
        // one.
        LstSweep.Clear();

        Dictionary<string, object> dicNew = new Dictionary<string, object>();

        // Every key except errmsg must map to one round's dictionary. The records follow the
        // dictionary's enumeration order.
        foreach (string key in dicRst.Keys)
        {
            if (key != "errmsg")
            {
                dicNew = dicRst[key] as Dictionary<string, object>;
                SweepDialogModel newItem = new SweepDialogModel(dicNew);
                LstSweep.Add(newItem);
            }
        }
        #endregion
        View.ShowResult();
    }

    /// <summary>
    /// 判断是否显示提示文措和背景 
    /// </summary>
    /// <param name="isshow"></param>
    public void isShowTs(bool isshow)
    {
        View.isShowTs(isshow);
    }
    public void isShoeWb(bool isshow)
    {
        View.isShoeWb(isshow);
    }

    /// <summary>
    /// Destorys all sweep record.
    /// 清空物品特显的动画 
    /// </summary>
    public void DestoryAllSweepRecord()
    {
        View.DestoryAllSweepRecord();
    }
}
