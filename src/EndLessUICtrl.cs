/*
 * Drives the endless-mode entry screen, which is found through a marked scene object rather than
 * created. Start wires the two challenge buttons and the ranking button, sends one data request
 * whose result goes to MoraleBonusDialogCtrl, and closes the chapter way; OnDisable opens it
 * again. Either challenge button stores its mode in the static EndLessModel and then opens the
 * result UI under the Panel object cached in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndLessUICtrl : BaseUICtrl
{
    #region

    public enum TypeOfEndLess
    {
        jsz = 1,
        jg = 2,
    }

    #endregion

    private static EndLessUICtrl _instance;

    #region UnityObject on Editor

    public GameObject btnStartChallengeOfJSZ;
    public GameObject btnStartChallengeOfJG;
    public GameObject mapEndLessResult;
    private GameObject mapEndLessResultParent;
    public GameObject btnNowRank;

    #endregion

    /// <summary>
    /// 实例化方法
    /// </summary>
    /// <returns></returns>
    public static EndLessUICtrl GetInstance()
    {
        if (null == _instance)
        {
            _instance = ObjectManage.GetMarkObject("model_0001").GetComponent<EndLessUICtrl>();
        }

        return _instance;
    }

    private EndLessUIModel Model
    {
        get { return (EndLessUIModel)GetModel(); }
    }

    #region

    void Awake()
    {
        base.Awake();
        // This is cached once because StartChallenge places the result UI under it.
        mapEndLessResultParent = ObjectManage.GetBaseObject("Panel");
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
        UIEventListener.Get(btnStartChallengeOfJSZ).onClick = btnOnClickStartChallengeOfJSZ;
        UIEventListener.Get(btnStartChallengeOfJG).onClick = btnOnClickStartChallengeOfJG;
        UIEventListener.Get(btnNowRank).onClick = btnOnClickBtnNowRank;

        Init();

        // This pairs with OpenWay in OnDisable, so the chapter way stays closed only while this
        // screen is enabled.
        ChapterController.GetInstance().CloseWay();
    }

    void OnDisable()
    {
        ChapterController.GetInstance().OpenWay(); 
    }

    // Update is called once per frame
    void Update()
    {
    }

    #endregion


    /// <summary>
    /// The field is static, so the last chosen mode outlives this screen and can be read without an
    /// instance.
    /// </summary>
    public static TypeOfEndLess _endLessModel;

    public static TypeOfEndLess EndLessModel
    {
        get { return _endLessModel; }
        set { _endLessModel = value; }
    }

    private void Init()
    {
        RoleData role = RoleData.Own();
        Dictionary<string, object> data = new Dictionary<string, object>();
        DataHelper.GetInstance().SendDataAsync(2, 297, data, true, (m, s, rst) =>
        {
            MoraleBonusDialogCtrl.GetAddAttributeDateSuccess(rst);
        }, null);
    }

    private void btnOnClickBtnNowRank(GameObject goEnevt)
    {
        EndLessRankDialogCtrl.Show();
    }

    private void btnOnClickStartChallengeOfJSZ(GameObject goEnevt)
    {
        Debug.Log("开始挑战 jsz");
        // The mode is stored before StartChallenge opens the result UI, so it is already set when
        // that UI appears.
        EndLessModel = TypeOfEndLess.jsz;
        StartChallenge();
    }

    private void btnOnClickStartChallengeOfJG(GameObject goEnevt)
    {
        Debug.Log("开始挑战 jg");
        EndLessModel = TypeOfEndLess.jg;
        StartChallenge();
    }
    
    /// <summary>
    /// 开始挑战
    /// </summary>
    private void StartChallenge()
    {
        // The back flag is cleared before the result UI opens.
        BaseController.IsBack = false;
        EndLessResultUICtrl.Show(mapEndLessResultParent,false);
    }
    /// <summary>
    /// 点击帮助按钮
    /// </summary>
    private void OnClickHelp()
    {
        HelpCtrl.GetInstance(false, "", 10, 1f);
    }
}
