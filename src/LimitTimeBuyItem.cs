/*
 * Builds the limited-time box sale panel. LimitTimeBuyCtrl.Show instantiates it under an anchor,
 * loads the title image and remaining time, and adds one LimitTimeBuyItemCtrl per
 * LimitTimeBuyItemData in ascending Id order. Each item shows its box, price and remaining
 * purchases. Its buy button checks the activity window and count before sending an activity
 * request with the box Id. A successful reply recomputes the count, opens the box and shows the
 * awards, then restores the box and red point once the award display finishes.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 限时特性盒子的公共数据
/// </summary>
public class LimitTimeBuyCommonData
{
	public string Desc;

	public LimitTimeBuyCommonData(string desc)
	{
		Desc = desc;
	}

}

/// <summary>
/// 限时特惠盒子控制
/// </summary>
public class LimitTimeBuyCtrl : MonoBehaviour {
	/// <summary>
	/// 盒子副本的Grid的父节点的transform
	/// </summary>
	public UIGrid ItemAnchor;
	/// <summary>
	/// 标题图片的gameObject
	/// </summary>
	public GameObject TitleImg;
	/// <summary>
	/// 广告语描述的UILabel
	/// </summary>
	public UILabel DescLabel;
	/// <summary>
	/// 剩余时间提示的UILabel
	/// </summary>
	public UILabel TimeTipLabel;
	/// <summary>
	/// 提示内容的UILabel
	/// </summary>
	public UILabel TipLabel;
	/// <summary>
	/// 根据传入的盒子数据初始化限时特惠的盒子
	/// </summary>
	/// <param name="datas">盒子数据</param>
	/// <param name="titleData">标题数据</param>
	/// <param name="commonData">盒子的公共数据</param>
	/// <param name="anchor">放置盒子的锚点的transform</param>
	public static void Show(System.Collections.Generic.List<LimitTimeBuyItemData> datas, ActivityItemData titleData, LimitTimeBuyCommonData commonData, Transform anchor)
	{
		GameObject go = Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/LimitTimeBuy")) as GameObject;
		Transform objTs = go.transform;
		objTs.parent = anchor;
		objTs.localPosition = Vector3.zero;
		objTs.localScale = Vector3.one;
		
		LimitTimeBuyCtrl ctrl = go.GetComponent<LimitTimeBuyCtrl>();
		ctrl.Init(datas, titleData, commonData);
	} 

	void Init(System.Collections.Generic.List<LimitTimeBuyItemData> datas, ActivityItemData titleData, LimitTimeBuyCommonData commonData)
	{
		//标题图片
		string[] otherParams = new string[]{};
		// The title image name is the first ';'-separated field of otherParams, loaded as
		// Language/<name>.png. An empty field loads nothing.
		if (!string.IsNullOrEmpty(titleData.otherParams)) {
			otherParams	= titleData.otherParams.Split (';');
		}
		if (otherParams.Length > 0 &&!string.IsNullOrEmpty(otherParams[0]))
			TextureLoader.BeginLoad(TitleImg, "Language/" + otherParams[0] + ".png");//标题图片

		//更新内容
		DescLabel.text = commonData.Desc;//广告语描述
		int restTime = TimeSystem.GetInstance().RemainTime(titleData.endTime);
		TimeTipLabel.text = Strings._(Strings.RestTime) + TimeSystem.CovertToTimeUnit(restTime);//剩余时间

		Transform itemAnchor = ItemAnchor.transform;
		Common.ClearAllOldContents(itemAnchor);//先清楚原有的内容

		// Sorting is done in place, so the caller's list is reordered too.
		datas.Sort(sortByLevelId);//按照id的大小排序

		for(int i = 0; i < datas.Count; i++) {
			
			LimitTimeBuyItemCtrl.Show(itemAnchor, datas[i], titleData);//显示盒子
		}
		ShowStaticLabelContent();//显示静态的文字内容
	}
	
	/// <summary>
	/// 根据Id进行排序
	/// </summary>
	/// <returns><c>1</c>>-<c>-1</c></returns>
	/// <param name="a">数据A</param>
	/// <param name="b">数据B</param>
	private int sortByLevelId(LimitTimeBuyItemData a, LimitTimeBuyItemData b) {
		return a.Id < b.Id ? -1 : a.Id > b.Id? 1: 0;	
	}
	
	/// <summary>
	/// 显示静态的文字内容
	/// </summary>
	private void ShowStaticLabelContent()
	{
		TipLabel.text = Strings._(Strings.LimitTimeBuyTip);
	}
}

/// <summary>
/// 限时特惠显示的数据
/// </summary>
public class LimitTimeBuyItemData {
	/// <summary>
	/// 物品的ID
	/// </summary>
	public int Id;
	/// <summary>
	/// 剩余的购买数量
	/// </summary>
	public int CurBuyCount;
	/// <summary>
	/// 最大的购买数量
	/// </summary>
	public int MaxBuyCount;
	/// <summary>
	/// 购买所需要的花销
	/// </summary>
	public AwardData CostData;
	/// <summary>
	/// 盒子中物品的奖励
	/// </summary>
	public System.Collections.Generic.List<AwardData> BoxAwards;
}

public class LimitTimeBuyItemCtrl : MonoBehaviour {
	/// <summary>
	/// 灰背景
	/// </summary>
	public GameObject BtnGray;
	/// <summary>
	/// 红点的锚点
	/// </summary>
	public GameObject RedPointAnchor;
	/// <summary>
	/// 盒子图片
	/// </summary>
	public UISprite BoxIcon;
	/// <summary>
	/// 货币图片
	/// </summary>
	public UISprite CoinIcon;
	/// <summary>
	/// 盒子名字
	/// </summary>
	public UILabel BoxNameLabel;
	/// <summary>
	/// 价格
	/// </summary>
	public UILabel PriceLabel;
	/// <summary>
	/// 购买数量的提示
	/// </summary>
	public UILabel CountTipLabel;
	/// <summary>
	/// 购买按钮
	/// </summary>
	public UILabel BtnLabel;
	/// <summary>
	/// 是否可以购买
	/// </summary>
	private bool _canBuyBox;
	/// <summary>
	/// 控制器上保留的数据
	/// </summary>
	private LimitTimeBuyItemData _data;
	/// <summary>
	/// 允许残留的活动数据
	/// </summary>
	private ActivityItemData _activityData;
	/// <summary>
	/// 红点
	/// </summary>
	private RedPointDialogCtrl _redPoint;
	/// <summary>
	/// 显示物品
	/// </summary>
	/// <param name="anchor">父节点的transform</param>
	/// <param name="data">数据</param>
	/// <param name="titleData">活动的显示数据</param>
	public static void Show(Transform anchor, LimitTimeBuyItemData data, ActivityItemData titleData)
	{
		GameObject go = Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/LimitTimeBuyItem")) as GameObject;
		Transform objTs = go.transform;
		// The Id is zero-padded to six digits, for example Id 12 gives limitBuyItem000012.
		go.name = "limitBuyItem" + data.Id.ToString("#000000");
		objTs.parent = anchor;
		objTs.localPosition = Vector3.zero;
		objTs.localScale = Vector3.one;
		
		LimitTimeBuyItemCtrl ctrl = go.GetComponent<LimitTimeBuyItemCtrl>();
		ctrl.Init(data, titleData);
	} 

	/// <summary>
	///  初始化
	/// </summary>
	/// <param name="data">数据</param>
	/// <param name="titleData">活动的显示数据</param>
	void Init(LimitTimeBuyItemData data, ActivityItemData titleData)
	{
		_data = data;
		_activityData = titleData;
		// Strings.BoxesNameStr is indexed by the box Id, and the box sprites are named after it
		// too, so Ids must match those tables.
		BoxNameLabel.text = Strings._(Strings.BoxesNameStr[_data.Id]);//盒子名字
		// The coin sprite is the cost award's image name with "award" replaced by "date".
		CoinIcon.spriteName = data.CostData.img.Replace("award", "date");//货币图片
		PriceLabel.text = data.CostData.num.ToString();//价格
		CountTipLabel.text = Strings._(Strings.BuyCountStr) + data.CurBuyCount + "/" + data.MaxBuyCount;//购买数量的提示
		// CurBuyCount is the remaining count, and any positive value allows buying. The button
		// label, closed box, red point and grey overlay all follow this flag.
		_canBuyBox = data.CurBuyCount > 0 ? true : false;//是否可以购买

		SetBuyBtnLabel(_canBuyBox);//购买按钮
		SetBoxStatus(_canBuyBox);//盒子状态
		SetRedPoint(_canBuyBox);//红点

		BtnGray.SetActive(!_canBuyBox);//灰背景
	}

	/// <summary>
	/// 设置购买按钮
	/// </summary>
	/// <param name="isBuy">是否点击</param>
	private void SetBuyBtnLabel(bool isBuy)
	{
		string btnStr = isBuy ?Strings._(Strings.Buy) : Strings._(Strings.HasBuy);
		BtnLabel.text = btnStr;
	}

	/// <summary>
	/// 设置盒子状态
	/// </summary>
	/// <param name="needClose">是否是合上状态</param>
	/// <param name="needOpenAni">是否需要开盒动画</param>
	private void SetBoxStatus(bool needClose, bool needOpenAni = false)
	{
		// Closed boxes use box_close_<Id> and turn BoxAnimCtrl's animation on; open ones use
		// box_open_<Id> and turn it off. The move effect runs only when needOpenAni is set.
		string iconName = needClose ? "box_close_" : "box_open_";
		iconName += _data.Id;
		BoxIcon.spriteName = iconName;//盒子图片
		BoxIcon.GetComponent<BoxAnimCtrl>().SetAnim = needClose;//开盒动画
		if (needOpenAni)
			BoxOpenEffect();
	}

	/// <summary>
	/// 设置红点
	/// </summary>
	/// <param name="isShow">是否显示</param>
	private void SetRedPoint(bool isShow)
	{
		// Creates the red point only when none exists and destroys it when hidden, so repeated
		// calls never make a second one.
		if (isShow)
		{
			if (_redPoint == null)
			{
				_redPoint = RedPointDialogCtrl.Show(RedPointAnchor);
			}
		}
		else if (_redPoint != null)
		{
			_redPoint.DestoryGo();
			_redPoint = null;
		}
	}

	/// <summary>
	/// 开盒动画
	/// </summary>
	private void BoxOpenEffect()
	{
		BoxIcon.GetComponent<BoxPosAnimCtrl>().IsMove = true;
	}

	/// <summary>
	/// 购买按钮回调
	/// </summary>
	void OnClickBuyBtn()
	{
		// The time window and remaining count are checked locally before any request goes out.
		if (!TimeSystem.IsTimeOn(_activityData.beginTime, _activityData.endTime))
		{
			AlertManager.ShowMini(Strings._(Strings.ActivityNotInTime));
			return;
		}
		
		if (!_canBuyBox)
		{
			AlertManager.ShowMini(Strings._(Strings.NoLimitBuyCountTip));
			return;
		}


		
		Dictionary<string, object> requstParams = new Dictionary<string, object>();
		requstParams.Add("activity_id", _activityData.id);
		requstParams.Add("param", _data.Id.ToString());

		foreach (KeyValuePair<string, object> item in requstParams) 
		{
			Debug.Log(" the key = " + item.Key + " the value = " + item.Value.ToString());
		}

		// Automatic award display is turned off for this request and back on in the callback, so
		// the awards are shown here after the box state is updated.
		NetLoading.isAutoShowAwards = false;//需要自己控制 不要自动开启
		DataHelper.GetInstance().SendDataAsync(ProtoIndexes.GET_COMMON_REQ, (ushort)(CommonReqType.activity), requstParams, true,
		                                       (ushort m, ushort s, Dictionary<string, object> rst) =>
		                                       {
			NetLoading.isAutoShowAwards = true;//记得恢复
			int iResult = int.Parse(rst["resultMsg"].ToString());//返回结果

			if (iResult == 0)
			{
			    int restCount = int.Parse(rst["out_params"].ToString());
                // out_params is subtracted from MaxBuyCount. For example, with a maximum of 3 and
                // out_params 1, CurBuyCount becomes 2 and buying stays possible.
                _data.CurBuyCount = _data.MaxBuyCount - restCount;//购买数量
				SetBoxStatus(false, true);
				SetRedPoint(false);
				_canBuyBox = _data.CurBuyCount > 0 ? true : false;//是否可以购买
				SetBuyBtnLabel(_canBuyBox);
				BtnGray.SetActive(!_canBuyBox);
				CountTipLabel.text = Strings._(Strings.BuyCountStr) + _data.CurBuyCount + "/" + _data.MaxBuyCount;
				Debug.Log("award string count = " + NetLoading.lastAwards.Count);
				// needShowAwardsDialog is raised only around beginShowAwards. Its callback closes
				// the box again and brings the red point back if purchases remain.
				NetLoading.needShowAwardsDialog = true;
				NetLoading.beginShowAwards(NetLoading.lastAwards, () =>
				                           {
					                           SetBoxStatus(_canBuyBox);
					                           SetRedPoint(_canBuyBox);
				                           });
				NetLoading.needShowAwardsDialog = false;
			}
			else if (iResult == 1)
			{
				// Codes 1, 2 and 5 show a notice; any other code leaves the panel as it was.
				AlertManager.ShowMini(Strings._(Strings.ActivityNotInTime));               
			}
			else if (iResult == 2)
			{
				AlertManager.ShowMini(Strings._(Strings.NoLimitBuyCountTip));
			}
			else if (iResult == 5)
			{
			   AlertManager.ShowMini(Strings._(Strings.MoreDaobiRequired));
			}
		                                       });
	}

	/// <summary>
	/// 预览盒子内的奖励
	/// </summary>
	void OnClickBox()
	{
		// Previews every award in the box.
		AwardDialogCtrl.ShowPreview(_data.BoxAwards, true, _data.BoxAwards.Count);
	}

}
