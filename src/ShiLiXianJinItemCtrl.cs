/*
 * Shows one donation option in the faction donation dialog and carries out the donation. initUI
 * lays out the reward previews, the first cost entry, the image and the button, which is greyed
 * when the donation count is zero. A click sends the request. On success the shared
 * PersonalShiLiInfo and ShiLiData are updated from the reply, and every item gets the new count
 * through the parent. Once the award dialog is dismissed, copies of the cost and contribution
 * icons fly to the parent's bars; on landing an effect plays, any extra reward in the reply is
 * shown, and the parent is redrawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plain holder for one donation option; the button greys when leftXianJinTime is 0.
/// </summary>
public class ShiLiXianJinItemData
{
    public int id;
    public List<AwardData> addAward;
    public List<AwardData> cost;
    public string img;
    public string btnName;
    public int leftXianJinTime;

    public ShiLiXianJinItemData(int id, List<AwardData> addAward, List<AwardData> cost, string img, string btnName, int leftXianJinTime)
    {
        this.id = id;
        this.addAward = addAward;
        this.cost = cost;
        this.img = img;
        this.btnName = btnName;
        this.leftXianJinTime = leftXianJinTime;
    }
}
public class ShiLiXianJinItemCtrl : MonoBehaviour
{
    public UILabel awardDesc;
    public GameObject costAnchor;
    public UILabel btnLabel;
    public GameObject imgTex;
    public UISprite btnBackgroud;
    public GameObject btnHover;
    public GameObject awardsAnchor;

    private ShiliXianJinCtrl _parentCtrl;
    private ShiLiXianJinItemData _currData;
    private PersonalShiLiInfo _selfInfo;
    private ShiLiData _shiliData;
    private AwardItemUICtrl _costItem;
    private AwardItemUICtrl _awardItem;
    private Dictionary<string, object> _rstDic;
    /// <summary>
    /// Set while a cost icon is flying, so the first landing shows the extra reward and redraws
    /// once; the flag is then cleared and later landings skip that step.
    /// </summary>
    private bool _isNeedRefreshUI;



    void Start () 
	{
	
	}
	
	void Update () 
	{
		
	}
	public static ShiLiXianJinItemCtrl Show(ShiliXianJinCtrl parentCtrl, Transform anchor, ShiLiXianJinItemData data, ShiLiData shiliData, PersonalShiLiInfo selfInfo, int addDepth)
	{
        GameObject dlg = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiXianJinItem")) as GameObject;
		Transform tran = dlg.transform;
		tran.parent = anchor;
		tran.localScale = Vector3.one;
		tran.localPosition = Vector3.zero;
        Common.AddDepthOfChilds(dlg, addDepth);
		
        ShiLiXianJinItemCtrl ctrl = dlg.GetComponent<ShiLiXianJinItemCtrl>();
        ctrl.initUI(parentCtrl, data, shiliData, selfInfo, addDepth);
        return ctrl;
    }

    void initUI(ShiliXianJinCtrl parentCtrl, ShiLiXianJinItemData data, ShiLiData shiliData, PersonalShiLiInfo selfInfo, int addDepth)
    {
		_parentCtrl = parentCtrl;
		_currData = data;
        _selfInfo = selfInfo;
        _shiliData = shiliData;

        refreshBtn(data.leftXianJinTime == 0);
        List<AwardData> addAward = data.addAward;
        if (addAward != null && addAward.Count > 0)
        {
            for (int i = 0; i < addAward.Count; i++)
            {
                AwardData awardData = addAward[i];
				
				GameObject costItemObj = AwardItemUICtrl.ShowCost(awardData, awardsAnchor, Vector3.zero, addDepth);
				UILabel addNumberLabel = costItemObj.GetComponent<AwardItemUICtrl>().labelNum;
				
				// Scales the number label and prefixes the award name in an NGUI colour tag, so
				// each line reads "name:count".
				addNumberLabel.transform.localScale = new Vector3(22,22,1);
				
				addNumberLabel.effectStyle = UILabel.Effect.None;
				addNumberLabel.text = "[4C2C13]"+ awardData.name +":[-]"+ addNumberLabel.text;
				awardsAnchor.GetComponent<UIGrid>().repositionNow = true;
                // Only a contribution-type award is kept for the flight; if several exist, the
                // last one wins.
                if (awardData.type == AwardType.GongXian)
                {
                    _awardItem = costItemObj.GetComponent<AwardItemUICtrl>();
                }
            }
        }
		
        btnLabel.text = data.btnName;
		
		TextureLoader.BeginLoad(imgTex,"ShopIcons/" + data.img +".png");
		List<AwardData> cost = data.cost;
		if(cost != null && cost.Count > 0)
		{
			Common.ClearAllOldContents(costAnchor.transform, false);
			// Only the first cost entry is shown, and earlier content under the anchor is cleared
			// so the slot holds one icon.
			GameObject costObj = AwardItemUICtrl.ShowCost(cost[0], costAnchor, Vector3.zero, addDepth);
			_costItem = costObj.GetComponent<AwardItemUICtrl>();
		}
		
		
        return;
    }

    /// <summary>
    /// Set-only property that ShiliXianJinCtrl.RefreshXianJinStatus uses to push a new count into
    /// every item and regrey its button.
    /// </summary>
    public int SetTodayXianJinTime
    {
        set
        {
            _currData.leftXianJinTime = value;
            refreshBtn(_currData.leftXianJinTime == 0);
        }
    }

    void refreshBtn(bool isGray)
    {
        if (isGray)
        {
            btnBackgroud.color = Color.black;
            btnHover.SetActive(false);
        }
        else
        {
            btnBackgroud.color = Color.white;
            btnHover.SetActive(true);
        }
    }

    void OnClickXianJin()
    {
        // The parameter is just the option id as text; ShiliXianJinCtrl sends the same request
        // with "0" to load the list.
        DataHelper.GetInstance().RequestCommon(CommonReqType.ReQuestShiLiGongXian, false, string.Empty + _currData.id, delegate(ushort m, ushort s, Dictionary<string, object> rst)
		{
            int r = int.Parse(rst["result_out"].ToString());
            if (r == 0)
            {
                //成功
                List<AwardData> awards = NetLoading.lastAwards;

				if(awards != null && awards.Count > 0)
				{
					// The stats below update right away, while the flights and the extra reward
					// wait for this dialog's callback.
					AwardElseDialogCtrl.Show(awards, 
						delegate(){
							//点击后回调方法
							_rstDic = rst;
							// With a cost icon, the extra reward waits until the flight lands in
							// OnFinishFly; without one, it is shown now.
							if(_costItem != null && _costItem.awardSpriteGo_cost != null)
							{
								copyGameObjectAndFly(_costItem.awardSpriteGo_cost,_parentCtrl.expSJLFlyToAnchor);
								_isNeedRefreshUI = true;
							}else
							{
								showSJLGotJustNow();
							}

							if(_awardItem != null && _awardItem.awardSpriteGo_cost != null)
							{
								copyGameObjectAndFly(_awardItem.awardSpriteGo_cost,_parentCtrl.expGongxianFlyToAnchor);
							}
						
						}, Strings._(Strings.ShiLiXianJinSuccess), 5
						);
					// Adds each returned award to the local totals: merit and contribution go to
					// the player and people to the faction, while other types are not counted
					// here.
					for(int i = 0; i < awards.Count; i++)
					{
						AwardData data = awards[i];
						if(data.type == AwardType.GongXun)
						{
							_selfInfo.gongXun += data.num;
						}
						else if(data.type == AwardType.GongXian)
						{
							_selfInfo.gongXian += data.num;
						}
						else if(data.type == AwardType.ShiLiPeople)
						{
							_shiliData.People += data.num;
						}
					}
				}


                _selfInfo.job = rst["juewei"].ToString();
                _selfInfo.jobGrade = int.Parse(rst["juewei_id"].ToString());
                _selfInfo.people = int.Parse(rst["ourPopulace"].ToString());
                _selfInfo.nowShenJiangLingExp += int.Parse(rst["sjlExp"].ToString());
                _selfInfo.jobLogo =  rst["jueweiImg"].ToString() ;
                //如果剩余量没有变化
                int oldConUp = _selfInfo.gongxianToNext;
                _selfInfo.gongxianToNext = int.Parse(rst["conUp"].ToString());
                // When the threshold did not change, contribution is capped at it: an old and new
                // conUp of 500 with 520 contribution gives 500.
                if (oldConUp == _selfInfo.gongxianToNext && _selfInfo .gongXian >= _selfInfo .gongxianToNext)
                {
                    _selfInfo .gongXian = _selfInfo .gongxianToNext;
                }
                _selfInfo .hasJobAward = false;

                // Sent to every sibling item through the parent, so all buttons grey or light
                // together.
                _currData.leftXianJinTime = int.Parse(rst["has_contributed"].ToString());
                _shiliData .nowExp = int.Parse(rst["exp"].ToString());
                _shiliData .needExp = int.Parse(rst["expmax"].ToString());
                _shiliData .Groups_level = int.Parse(rst["groups_level"].ToString ());
				_parentCtrl.RefreshXianJinStatus(_currData.leftXianJinTime);
                RoleData.Own().sParamShiliXianjin = "0";
            }
			else if(r == 1)
			{
				//资源不足
				AlertManager.ShowMini(Strings._(Strings.MoreResourceRequired));
			}
            else if (r == 1001)
            {
                //捐献只允许一次
                AlertManager.ShowMini(Strings._(Strings.ShiLiXianJinOnlyOnceED));
            }
			
			
        }, null, true);
    }

    GameObject copyGameObjectAndFly(GameObject copyModel, Transform receiver)
    {
        GameObject flyObj = Instantiate(copyModel) as GameObject;
        Transform flyObjTran = flyObj.transform;
        Transform modelTran = copyModel.transform;
        // Unity keeps world position when a parent changes. After placing the copy at the model's
        // spot, moving it under the receiver's parent puts it in the same space as
        // receiver.localPosition, the tween's end point.
        flyObjTran.parent = modelTran.parent;
        flyObjTran.localScale = modelTran.localScale;
        flyObjTran.localPosition = modelTran.localPosition;
        flyObjTran.parent = receiver.parent;
        TweenPosition.Begin(flyObj, 0.5f, receiver.localPosition).onFinished = OnFinishFly;
        return flyObj;
    }

    void OnFinishFly(UITweener tween)
    {
        // The landing effect sits where the copy arrived and is removed after two seconds; the
        // copy itself is destroyed here.
        GameObject effect = Instantiate(Resources.Load("Art/EffectUI/ef_shili_win/prefab/ef_shili_xianjin_b")) as GameObject;
        Transform tran = effect.transform;
        tran.parent = tween.transform.parent;
        tran.localPosition = tween.transform.localPosition;
        tran.localScale = new Vector3(80,80,1);

        StartCoroutine(destroyEffect(effect));

        Destroy(tween.gameObject);

        if (_isNeedRefreshUI)
        {
            showSJLGotJustNow();
            _isNeedRefreshUI = false;
        }
    }

    IEnumerator destroyEffect(GameObject effect)
    {
        yield return new WaitForSeconds(2);
        Destroy(effect);
    }

    void showSJLGotJustNow()
    {
        // Shows the extra reward from the stored reply at most once, then clears it; the parent is
        // redrawn either way so its bars pick up the new exp.
        if (_rstDic != null && _rstDic.ContainsKey("sjlAward"))
        {
            List<AwardData> awards = AwardSystem.GetAwardsByNetRst(_rstDic, "sjlAward");
            if (awards != null && awards.Count > 0)
            {
                NetLoading.JudgeAddAndShowAwards(awards, null, false);
                AwardElseWithFowardCtrl.Show(awards, null, Strings._(Strings.ShenJiangLingExpTitle), "icon_sjl.png", Strings._(Strings.GetShenJiangLingDesc), delegate { SceneManager.GetInstance().ForwardWithCmd("shop_card", null); }, false);
            }
            _rstDic = null;
        }
        _parentCtrl.RefreshUI();
    }
}
