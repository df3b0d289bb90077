/*
 * Builds and runs the town action panel that appears for a chosen map position. The static Show
 * and ShowCopy methods create the prefab on first use through GetInstance. They then set which
 * side buttons are lit, pass the position object to the model, which hands it to the view, and ask
 * the server for the town's info. The reply opens the city info dialog. In level mode, button
 * state follows the current level's star count; in copy mode it follows the remaining copy
 * attempts. Closing destroys the panel, so the next Show builds a fresh one.
 */
using UnityEngine;
using System.Collections.Generic;

using Fm2001Game.SceneObject;
using LitJson;

/// <summary>
/// 城市 操作 CityDashboardDialog：城镇能前往的位置操作面板
/// <para>战斗位置开始战斗</para>
/// <para>商城位置开启商城 对话框</para>
/// <para>镇重生出来位置 开启场景转换</para>
/// </summary>
public class CityDashboardDialog : BaseUICtrl
{
    public static bool isNeedFreshPosition;
    public GameObject btnBattle;
    public GameObject btnExplore;
    public GameObject btnChongzhi;

    public GameObject btnInfo;

    public GameObject btnSaoDang;

    public GameObject goClosecollider;

	int chongzhiRefresh;
	int chongzhiAddFactor;

	/// <summary>
	/// Set true in OnEnable and false in OnDisable, so other code can check whether the panel is
	/// visible without touching the instance.
	/// </summary>
	static public bool isCityDashboardEnable = false;

    private static CityDashboardDialog _instance;

	GameObject goForm;

    /// <summary>
    /// Cached in Awake; SetNumOfBtnOfCopy reads its vipModel and CopyNum from here.
    /// </summary>
    private RoleData roleSystem;
    /// <summary>
    /// 获取数据 Model
    /// </summary>
    private CityDashboardDialogModel Model
    {
        get
        {
            return (CityDashboardDialogModel)GetModel();
        }
    }

    void Awake()
    {
        base.Awake();
        roleSystem = RoleData.Own();
    }

	
    void Start()
    {
        base.Start();

        UIEventListener.Get(goClosecollider).onClick = OnClosecolliderClick;

		goForm = ObjectManage.GetMarkObject("LevelForm");

		// int.Parse throws if the config value is not integer text.
		chongzhiRefresh = int.Parse(ConfigSystem.GetInstance().GetParamByKey("chongzhiRefresh").ToString());
		chongzhiAddFactor = int.Parse(ConfigSystem.GetInstance().GetParamByKey("chongzhiAddFactor").ToString());

        var playerLv = RoleData.Own().Lv;
        // The guide runs only when the player's level exactly equals the opening level from
        // LevelOpenSystem.openLv(30), not at any higher level.
        if (playerLv == LevelOpenSystem.openLv(30))
        {
            Debug.Log("guide sweep");
            StoryGuideDialogCtrl.ShowGuide(18);
            StoryGuideDialogCtrl.JudgeAndShowNext(18, 0, btnSaoDang);
        }
    }

    void OnEnable()
    {
        isCityDashboardEnable = true;
    }
    void OnDisable()
    {
        isCityDashboardEnable = false;
    }

    // Update is called once per frame
    public void Update()
    {
    }
    /// <summary>
    /// 获取本控制器对象
    /// </summary>
    /// <returns></returns>
    public static CityDashboardDialog GetInstance()
    {
        //如果为空，需要创建对象
        if (_instance == null)
        {
            // A destroyed panel compares equal to null under Unity's overloaded ==, so after a
            // close this branch builds a new copy of the prefab.
            GameObject obj = Instantiate(Resources.Load("ScenePrefabs/Common/CityDashboard")) as GameObject;
            _instance = obj.GetComponent<CityDashboardDialog>();
        }
        return _instance;
    }
    /// <summary>
    /// 显示当前控制器
    /// </summary>
    /// <param name="go">城镇按钮位置对象</param>
    public static void Show(GameObject go)
    {
        GetInstance().ShowBtnLevel(go);
    }
    /// <summary>
    /// 普通副本
    /// </summary>
    /// <param name="go"></param>
	public static void ShowCopy(GameObject go)
	{
        GetInstance().ShowBtnCopy(go);

	}
    /// <summary>
    /// 显示 挑战按钮
    /// </summary>
    /// <param name="go"></param>
    private void ShowBtnCopy(GameObject go)
    {
        // Copy mode hides the sweep, explore and reset buttons whatever the stars, and shows only
        // the battle count.
        bool isShow = false;


        btnSaoDang.SetActive(isShow);
        btnExplore.SetActive(isShow);
        btnChongzhi.SetActive(isShow);

        SetNumOfBtnOfCopy();
        //页面显示
        ShowDialog(go);
    }
    /// <summary>
    /// 显示 挑战按钮
    /// </summary>
    /// <param name="go"></param>
	private void ShowBtnLevel(GameObject go)
    {

        bool isShowBattle = false;
        int starCount = 0;
        
        // LevelModel.CurrentLevel must be set before Show; a level with no LevelState counts as
        // zero stars.
        LevelModel levelModel = LevelModel.CurrentLevel;

        if (levelModel.LevelState != null)
            starCount = levelModel.LevelState.Stars;

        //boss 显示
        isShowBattle = starCount >= 3;

        // Example: 0 or 1 star dims both buttons, 2 stars lights explore only, and 3 stars lights
        // both.
        ShowBtnSaoDang(isShowBattle);

        //营救功能按钮
        isShowBattle = starCount >= 2;
        ShowBtnExplore(isShowBattle);
        
        //页面显示
        ShowDialog(go);
    }
    /// <summary>
    /// 城镇操作 界面 显示处理通用方法
    /// </summary>
    /// <param name="go"></param>
    private void ShowDialog(GameObject go)
	{
        int crazyCount = 0;
        //如果是boss 战斗，则读取boss战斗次数
        if (LevelModel.CurrentLevel.IsMax)
        {
            crazyCount = int.Parse(ConfigSystem.GetInstance().GetParamByKey("bossBattleCount").ToString());
            
        }
        else//普通关卡
        {
            crazyCount = int.Parse(ConfigSystem.GetInstance().GetParamByKey("battle_num").ToString());
        }

        // The view is updated first, and then the server request for the town's info is sent.
        Model.Show(go);
        GetCityInfo();
    }

    /// <summary>
    /// 设置是显示战斗按钮还是重置按钮
    /// </summary>
    /// <param name="isShowBattle"></param>
    private void SetBtnBattleOrChongzhi(bool isShowBattle)
    {
        //chongzhi
        btnChongzhi.SetActive(!isShowBattle);
        btnBattle.SetActive(isShowBattle);
        
    }
    //左侧 重置按钮显示
	public void ShowBtnChongzhi(bool isShow)
	{
		if (btnChongzhi!=null)
		{
			btnChongzhi.SetActive(isShow);
		}
	}
    //左侧  营救按钮 显示
    public void ShowBtnExplore(bool isShow)
    {
		// The null check lets the panel work without this button; when unavailable, the icon is
		// tinted black and its count hidden rather than the whole button being removed.
		if (btnExplore != null)
		{
			if (!isShow)
			{
				btnExplore.transform.FindChild("ico").GetComponent<UISprite>().color = Color.black;
			}
			else
			{
				btnExplore.transform.FindChild("ico").GetComponent<UISprite>().color = Color.white;
			}
			btnExplore.transform.FindChild("Num").gameObject.SetActive(isShow);
		}
    }
    //左侧   扫荡按钮 显示
    public void ShowBtnSaoDang(bool isShow)
    {
		if (btnSaoDang != null)
		{
			if (!isShow)
			{
				btnSaoDang.transform.FindChild("ico").GetComponent<UISprite>().color = Color.black;
			}
			else
			{
				btnSaoDang.transform.FindChild("ico").GetComponent<UISprite>().color = Color.white;
			}
			btnSaoDang.transform.FindChild("Num").gameObject.SetActive(isShow);

		}
    }
	//获取城市信息
	private bool _hasNetEnd;

    Dictionary<string, object> cityinfo;

	void GetCityInfo()
	{
		// Cleared before each request; the reply handler sets it true when the panel is gone or
		// the mode is not chapter.
		_hasNetEnd = false;
		Dictionary<string, object> condition = new Dictionary<string, object>();
		// The request carries the level id, the environment type and the battle mode as an int,
		// sent under codes 4 and 480.
		condition.Add("level_id", LevelModel.CurrentLevel.Id);
		condition.Add("envir_type", LevelModel.EnvirType);
        condition.Add("battle_type", (int)ChapterController.typeOfModel);
        DataHelper.GetInstance().SendDataAsync(
			(ushort)4,
			(ushort)480,
			condition,
			false,

			(m, n, rst) =>
			{
                // If the panel was destroyed before the reply arrived, the handler stops here and
                // does not open the city info dialog.
                if (_instance == null)
                {
                    _hasNetEnd = true;
                    return;
                }
                if(ChapterController.typeOfModel == ReelChapterModel.ModelType.chapter)
                {
                }
                else
                {
                    
                    _hasNetEnd = true;
                }
                GetCityInfoSuccess(m, n, rst);
			}, null
		);
	}

	void GetCityInfoSuccess(ushort m, ushort s, Dictionary<string, object> dicRst)
	{
        // The reply dictionary is kept on the panel and handed unchanged to the city info dialog.
        cityinfo = dicRst;

        CityInfoDialogCtrl.Show();
        CityInfoDialogCtrl.GetInstance().SetCityInfo(cityinfo);
	}

    /// <summary>
    /// 关闭
    /// </summary>
    private void OnClosecolliderClick(GameObject go)
    {
        // Destroys the whole panel object; any later Show call goes through GetInstance and builds
        // a new one.
        Destroy(gameObject);
    }

    public void OnHide()
    {
        // Reuses the close handler; the argument passed is not used by it.
        OnClosecolliderClick(gameObject);
    }

	/// <summary>
	/// 设置副本按钮的数量显示
	/// 1左上剩余次数 ,右下最大次数
	/// </summary>
	public void SetNumOfBtnOfCopy()
	{
        // Expects a child named Btn holding BtnBattle; Transform.FindChild returns null when a
        // name is missing, which then fails inside ShowNum.
        Transform btnParent = transform.FindChild("Btn");
		List<Transform> btnLevelList = new List<Transform>();


        int crazyNum = 0;//扫荡次数
        //左上角是剩余次数
        Transform btnTransform;
        btnTransform = btnParent.FindChild("BtnBattle");

        // Example: copy_num 5 plus a VIP bonus of 2 gives 7; with CopyNum 3 the remaining count is
        // 4, and with CopyNum 9 it is clamped to 0.
        crazyNum = int.Parse(ConfigSystem.GetInstance().GetParamByKey("copy_num").ToString()) + roleSystem.vipModel.Copy_add;

        int leftNum = crazyNum - roleSystem.CopyNum > 0 ? (crazyNum - roleSystem.CopyNum) : 0;

        ShowNum(btnTransform, leftNum, crazyNum.ToString());
    }

    /// <summary>
    /// 显示按钮数字
    /// 按钮数字的子节点有两个，剩余次数节点Num ，最大次数节点
    /// </summary>
    /// <param name="tra">按钮节点</param>
    /// <param name="num">剩余次数</param>
    /// <param name="maxNum">最大次数</param>
	private void ShowNum(Transform tra,int num,string maxNum)
	{
		Transform numTran = tra.FindChild("Num");
        // Num is switched on here even if ShowBtnSaoDang or ShowBtnExplore hid it on another
        // button.
        numTran.gameObject.SetActive(true);

		numTran.FindChild("MaxNum").GetComponent<UILabel>().text =maxNum;
		numTran.FindChild("NowNum").GetComponent<UILabel>().text=num.ToString();
	}
}
