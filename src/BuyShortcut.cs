/*
 * Runs a fixed set of shortcut purchases paid from the role's YuanBao balance. Each Buy method
 * records the purchase kind and its amount in instance fields, prices it from a section of
 * config.json or from role data, and fills the localized confirm text. It then shows a modal or
 * goes straight to SendRequestToSvr. SendRequestToSvr checks the balance and sends a request
 * holding every parameter key; OnBuyShortCutSuccess reloads player data, fires onBuySuccess and
 * runs any follow-up step. All kinds share one set of fields, so the last Buy call before
 * confirming decides what is sent.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyShortcut {
	/// <summary>
	/// One shared instance. Reset clears it, so the next GetInstance builds a new one and reloads
	/// the config.
	/// </summary>
	private static BuyShortcut _instance = null;
	private static Dictionary<string,object> _dicConfig;
	/// <summary>
	/// Static, so listeners survive Reset and are told the kind of every successful purchase.
	/// </summary>
	public static OnBuySuccess onBuySuccess;
	public delegate void OnBuySuccess(BuyShortcutType type);
	
	private BuyShortcutType _type;
	//通用
	private int _needDaobi;
	//兑换粮草
	private int _buyLiangcao;
	//购买魂魄
	private int _buySoul;
	private int _remain_hangup_count;
	//强制征收
	private int _count_revenue_liangcao;
	private int _count_invade_levels;
	//挂机前多倍奖励
	private int _multilRatio;
	
	private string _buyMsg = string.Empty;
	
	public BuyShortcut() {
	}
	
	public static BuyShortcut GetInstance() {
		if(_instance == null) {
			_instance = new BuyShortcut();
			// config.json is read only when a new instance is created, so changed config data is
			// seen only after Reset.
			_dicConfig = DataService.GetData("config.json") as Dictionary<string,object>;
		}
		return _instance;
	}

	public static void Reset() {
		_instance = null;
	}

	public void BuyLiangcao(int liangcao) {
		_type = BuyShortcutType.DaobiToLiangcao;
		_buyLiangcao = liangcao;
		Dictionary<string, object> rate = _dicConfig["daobi_to_liangcao"] as Dictionary<string, object>;
		float v1 = float.Parse(rate["param1"].ToString());
		// An int amount over a float rate gives float division, rounded up: 250 with param1 100
		// gives 2.5, so 3 is charged.
		_needDaobi = (int)Mathf.Ceil(_buyLiangcao / v1);
		_buyMsg = Strings._(Strings.ShortCutLiangcao,true);
		// The template's m and n take the cost and the amount; Replace swaps every matching
		// character in the text.
		_buyMsg = _buyMsg.Replace("m",_needDaobi.ToString());
		_buyMsg = _buyMsg.Replace("n",_buyLiangcao.ToString());
		AlertManager.ShowModal(_buyMsg,SendRequestToSvr);
	}
	
	public void BuySoul(int soul) {
		_type = BuyShortcutType.DaobiToSoul;
		_buySoul = soul;
		Dictionary<string, object> rate = _dicConfig["yuanbao_to_soul"] as Dictionary<string, object>;
		float v1 = float.Parse(rate["param1"].ToString());
		// Same rounding as the liangcao case, using the yuanbao_to_soul rate.
		_needDaobi = (int)Mathf.Ceil(_buySoul / v1);
		_buyMsg = Strings._(Strings.ShortCutSoul,true);
		_buyMsg = _buyMsg.Replace("m",_needDaobi.ToString());
		_buyMsg = _buyMsg.Replace("n",_buySoul.ToString());
		AlertManager.ShowModal(_buyMsg,SendRequestToSvr);
	}
	
	public void BuyFinishHangupImmediately(int remainHangupCount, bool needAffirm) {
		_type = BuyShortcutType.FinishHangupImmediately;
		_remain_hangup_count = remainHangupCount;
		Dictionary<string, object> rate = _dicConfig["finish_hangup_immediately"] as Dictionary<string, object>;
		int v1 = int.Parse(rate["param1"].ToString());
		// Cost grows linearly with the remaining count, plus one: 3 remaining with param1 2 costs
		// 7.
		_needDaobi = _remain_hangup_count * v1 + 1;
		_buyMsg = Strings._(Strings.ShortCutFinishHangup,true);
		_buyMsg = _buyMsg.Replace("m",_needDaobi.ToString());
		// With needAffirm false the request is sent at once, with no dialog.
		if(needAffirm)
			AlertManager.ShowModal(_buyMsg,SendRequestToSvr);
		else
			SendRequestToSvr();
	}
	
	public void BuyExploreCount() {
		_type = BuyShortcutType.ExploreCount;
		_needDaobi = int.Parse(ConfigSystem.GetInstance().GetParamByKey("search_gold"));
		//额外增加 增加寻宝 10 * 额外次数
		_needDaobi = _needDaobi + 10 * RoleData.Own().count_force_explore;
		_buyMsg = Strings._(Strings.ShortCutExplore,true);
		_buyMsg = _buyMsg.Replace("m",_needDaobi.ToString());
		AlertManager.ShowModal(_buyMsg,SendRequestToSvr);
	}
	
	public void BuyForceRevenue(int countRevenueLiangcao) {
		_type = BuyShortcutType.ForceRevenue;
		_count_revenue_liangcao = countRevenueLiangcao;
		Dictionary<string, object> rate = _dicConfig["force_revenue"] as Dictionary<string, object>;
		float v1 = float.Parse(rate["param1"].ToString());
		float v2 = float.Parse(rate["param2"].ToString());
		var count = RoleData.Own().count_force_revenue;
		//(param1 * 粮草数 * param2^强制征收次数) 向下取整
		_needDaobi = (int)Mathf.Floor(_count_revenue_liangcao * v1 * Mathf.Pow(v2,count));
		_buyMsg = Strings._(Strings.ShortCutRevenue,true);
		_buyMsg = _buyMsg.Replace("m",_needDaobi.ToString());
		AlertManager.ShowModal(_buyMsg,SendRequestToSvr);
	}
	
	public void BuyMultilHangup(int mutilHangupRatio, float singleSoul) {
		_type = BuyShortcutType.MultilHangup;
		_multilRatio = mutilHangupRatio;
		Dictionary<string, object> rate = _dicConfig["multil_hangup"] as Dictionary<string, object>;
		int v1 = int.Parse(rate["param1"].ToString());
		int v2 = int.Parse(rate["param2"].ToString());
		// Float arithmetic, then Convert.ToInt32, which rounds to nearest with halves to even
		// rather than truncating: soul 30, ratio 2, param1 3 and param2 5 give 25.
		_needDaobi = System.Convert.ToInt32(singleSoul * _multilRatio / v1 + v2);
		_buyMsg = Strings._(Strings.ShortCutHanupMutil,true);
		_buyMsg = _buyMsg.Replace("m",_needDaobi.ToString());
		_buyMsg = _buyMsg.Replace("n",_buyLiangcao.ToString());
		AlertManager.ShowModal(_buyMsg,SendRequestToSvr);
	}
	
	public void BuyRetakeAllInvadedLevel(int countInvadeLevels) {
		_type = BuyShortcutType.RetakeAllInvadedLevel;
		_count_invade_levels = countInvadeLevels;
		Dictionary<string, object> rate = _dicConfig["retake_all"] as Dictionary<string, object>;
		int v1 = int.Parse(rate["param1"].ToString());
		// Cost is the count times param1.
		_needDaobi = _count_invade_levels * v1;
		_buyMsg = Strings._(Strings.ShortCutRetakeAll,true);
		_buyMsg = _buyMsg.Replace("m",_needDaobi.ToString());
		AlertManager.ShowModal(_buyMsg,SendRequestToSvr);
	}
	
	/// <summary>
	/// Runs on modal confirm or directly, and reads the fields set by the last Buy call.
	/// </summary>
	void SendRequestToSvr() {
		// The balance check comes first, so a short balance ends here for every kind. When
		// Init.instance exists, the player is also sent to the recharge shop tab.
		if(_needDaobi > RoleData.Own().YuanBao) {
			if(Init.instance == null) {
				AlertManager.ShowMini(Strings._(Strings.MoreDaobiRequired,true));
			}
			else {
				AlertManager.ShowMini(Strings._(Strings.MoreDaobiRequired,true));
				Init.GotoShopWithTag(Init.ShopTag.Recharge); //当元宝不足时，导到充值界面
			}
			return;
		}
		// Every parameter key is sent as 0 so the request has the same shape for all kinds; the
		// switch then fills only the key that applies.
		Dictionary<string,object> dicParam = new Dictionary<string, object>();
		dicParam["type"] = (int)_type;
		dicParam["buy_liangcao"] = 0;
		dicParam["buy_soul"] = 0;
		dicParam["remain_hangup_count"] = 0;
		dicParam["count_revenue_liangcao"] = 0;
		dicParam["multil_hangup_daobi"] = 0;
		dicParam["count_invade_levels"] = 0;
		dicParam["multil_ratio"] = 0;
		switch (_type) {
		case BuyShortcutType.DaobiToLiangcao:
			dicParam["buy_liangcao"] = _buyLiangcao; break;
		case BuyShortcutType.DaobiToSoul:
			dicParam["buy_soul"] = _buySoul; break;
		case BuyShortcutType.FinishHangupImmediately:
			dicParam["remain_hangup_count"] = _remain_hangup_count; break;
		case BuyShortcutType.ExploreCount:
			break; //寻宝什么都不需要
		case BuyShortcutType.RetakeAllInvadedLevel:
			dicParam["count_invade_levels"] = _count_invade_levels; break;
		case BuyShortcutType.ForceRevenue:
			// Forced collection is refused locally when liangcao is already at its cap; this check
			// runs after the balance check.
			if(RoleData.Own().Liangcao >= RoleData.Own().liangcao_max) {
				AlertManager.ShowMini(Strings._(Strings.LiangcaoFull,true));
				return;
			}
			dicParam["count_revenue_liangcao"] = _count_revenue_liangcao; break;
		case BuyShortcutType.MultilHangup:
			dicParam["multil_ratio"] = _multilRatio;
			// Only this kind also sends the computed cost itself.
			dicParam["multil_hangup_daobi"] = _needDaobi;
			break;
		default:
			Debug.LogError("type error!");
			return;
		}
		DataHelper.GetInstance().SendDataAsync(5,540,dicParam,false,OnBuyShortCutSuccess,null);
	}
	
	public void OnBuyShortCutSuccess(ushort m,ushort s,Dictionary<string,object> dicRst) {
		// player_info arrives as a JSON string and is deserialized before the role's data is
		// reloaded from it.
		var playInfo = EDJson.Json.Deserialize(dicRst["player_info"].ToString()) as Dictionary<string,object>;
		RoleData.Own().LoadPlayInfo(playInfo);
		AlertManager.ShowMini(Strings._(Strings.PurchaseSuccess,true));

		if(onBuySuccess != null) {
			// Listeners run before the kind-specific follow-up below.
			onBuySuccess(this._type);
		}

		//购买以后
		if(this._type == BuyShortcutType.ExploreCount) {
			//寻宝动作
            ExploreLevelDialogCtrl.GetInstance().StartProcess();
		}
		else if(this._type == BuyShortcutType.RetakeAllInvadedLevel) {
			// After retaking all levels the app moves to the ZhengLiang scene.
			App.Forward(Scenes.ZhengLiang);
		}
		else if(this._type == BuyShortcutType.MultilHangup) {
		}
	}
}
