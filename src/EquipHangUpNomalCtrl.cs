/*
 * Shows the start panel of a hang-up task: the begin cost, and an unlock countdown while the
 * player's VIP level is below vip_open. RefreshUIByRst fills it from the task's info dictionary.
 * OnClickBeginTask sends the start request and passes replies that carry the task to
 * parentCtrl.RefreshUIByNst.
 */
using Data;
using System.Collections.Generic;
using UnityEngine;

public class EquipHangUpNomalCtrl : MonoBehaviour {
	public EquipHangUpDescCtrl parentCtrl;
	public GameObject beginCostAnchor;
	public UILabel leftUnLockTime;
	private AwardItemUICtrl _costItem; //开始任务耗材
	private int _taskId;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void RefreshUIByRst(Dictionary<string, object> infoDic, int taskId, bool isShow, int addDepth) {
		_taskId = taskId;
		if (isShow) {
			gameObject.SetActive(true);
			// Stops the earlier unlock countdown so only one coroutine writes leftUnLockTime.
			StopCoroutine("countDownTime");

			string beginCosts = infoDic["cost_string"].ToString();
			List<AwardData> costs = AwardSystem.PreviewAwardsByNetString(beginCosts);
			if (costs == null || costs.Count == 0) {
				beginCostAnchor.SetActive(false);
			}
			else {
				// Only the first cost entry is shown; its item is built once under beginCostAnchor
				// and afterwards only refreshed.
				if (_costItem != null) {
					_costItem.RefreshAwardItemByData(costs[0]);
				}
				else {
					GameObject itemGo = AwardItemUICtrl.ShowCost(costs[0], beginCostAnchor, Vector3.zero, addDepth);
					_costItem = itemGo.GetComponent<AwardItemUICtrl>();
				}
				beginCostAnchor.SetActive(true);
			}
			// These fields go through Int32.Parse, so a missing key or non-numeric value throws
			// here.
			int vipNeed = System.Int32.Parse(infoDic["vip_open"].ToString());
			int nowVip = RoleData.Own().vip;
			if (nowVip < vipNeed) {
				int unlockTime = System.Int32.Parse(infoDic["unlock_time"].ToString()); 								//解锁所需的时间
				int openDay = System.Int32.Parse(infoDic["open_day"].ToString());	                                    //开服天数
				int leftTime = System.Int32.Parse(infoDic["unlock_remain_time"].ToString());									//解锁剩余时间
				StartCoroutine("countDownTime", leftTime);
			}
			else {
				leftUnLockTime.text = string.Empty;
			}
		}
		else {
			gameObject.SetActive(false);
		}
	}

	System.Collections.IEnumerator countDownTime(int leftTime) {
		// The template's # is replaced each second by a line break and the formatted time; after
		// the loop the label holds the zero time.
		string temp = Strings._(Strings.LeftTime, true);
		while (leftTime >= 0) {
			leftUnLockTime.text = temp.Replace("#", "\n" + TimeSystem.ConvertToTime(leftTime));
			leftTime--;
			yield return new WaitForSeconds(1);
		}

		leftUnLockTime.text = temp.Replace("#", "\n" + TimeSystem.ConvertToTime(0));
	}
	/// <summary>
	/// 开始任务
	/// </summary>
	/// <param name='taskId'>
	/// 任务Id
	/// </param>
	/// <param name='equipType'>
	/// 0品质1强化
	/// </param>
	/// <param name='campAddType'>
	/// 阵营加成类型
	/// </param>
	/// <param name='campAddValue'>
	/// 阵营加成数值
	/// </param>
	/// <param name='fightAddValue'>
	/// 战力加成
	/// </param>
	/// <param name='pcids'>
	/// 上阵武将数组，使用西文逗号（，）隔开
	/// </param>
	/// <param name='isEquipType'>
	/// 是否是装备类型
	/// </param>
	public void OnClickBeginTask(int taskId, int equipType, int campAddType, int campAddValue, int fightAddValue, string pcids, bool isEquipType) {
		// While Common.IfEquipsUpperLimit() is true, equipment tasks only log and send nothing.
		if (isEquipType && Common.IfEquipsUpperLimit()) {
			Debug.Log("装备超上限");
			return;
		}

		// Fields are comma-joined with pcids last, so its ids become trailing fields: 3, 0, 1, 10,
		// 5 and "11,12" give "3,0,1,10,5,11,12".
		string postData = taskId + "," + equipType + "," + campAddType + "," + campAddValue + "," + fightAddValue + "," + pcids;
		DataHelper.GetInstance().RequestCommon(CommonReqType.RequestEquipHangUpBeginTask, false, postData, delegate(ushort arg1, ushort arg2, Dictionary<string, object> rst) {
			int code = System.Int32.Parse(rst["result_code"].ToString());
			if (code == 0) {
				AlertManager.ShowMini(Strings._(Strings.BeginTaskSuccess, true));
			} else if (code == 1) {
				AlertManager.ShowMini(Strings._(Strings.BeginTaskErr_1, true));
			} else if (code == 2) {
				AlertManager.ShowMini(Strings._(Strings.BeginTaskErr_2, true));
			} else if (code == 4) {
				AlertManager.ShowMini(Strings._(Strings.MoreResourceRequired, true));
			}
			// Uses _taskId from the last RefreshUIByRst, not the taskId argument.
			if (rst.ContainsKey(_taskId.ToString())) {
				parentCtrl.RefreshUIByNst(rst, _taskId);
			}
		}, null);
	}
}
