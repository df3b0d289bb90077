/*
 * Drives the collect-or-speed-up panel of one hang-up task. RefreshUIByRst picks between a running
 * state and a collect state. The running state has a quick-finish button, a per-second countdown
 * and a speed-up cost priced by the hour. When the countdown reaches zero it switches to the
 * collect state and notifies parentCtrl. Clicks send a quick-finish or collect request for
 * _taskId, and replies that carry the task go back through parentCtrl.RefreshUIByNst.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Data;
using System;

public class EquipHangUpGetAwardCtrl : MonoBehaviour {
	public EquipHangUpDescCtrl parentCtrl;
	public UILabel time;
	public UILabel btnLabel;
	public GameObject costAnchor;
	private bool _isIntask;
	private int _taskId;
	private int _endTime;
	private AwardItemUICtrl _costItem;
	/// <summary>
	/// Speed-up cost for one hour, from the first s_speed_need entry; the shown cost is this times
	/// the hours left.
	/// </summary>
	private int _costPer;
	private AwardData _costAward;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void RefreshUIByRst(Dictionary<string, object> infoDic, int taskId, bool isShow, bool inInTask, int endTime, int addDepth) {
		_isIntask = inInTask;
		_taskId = taskId;
		if (isShow) {
			gameObject.SetActive(true);
			// Stops a countdown from an earlier refresh so only one coroutine writes the labels;
			// the string overload matches the string-started coroutine.
			StopCoroutine("countDownTime");
			if (_isIntask) {
				btnLabel.text = Strings._(Strings.QuicklyFinish, true);
				StartCoroutine("countDownTime", endTime);
				string str = infoDic["s_speed_need"].ToString();
				List<AwardData> speedupNeed = AwardSystem.PreviewAwardsByNetString(str);
				int leftSec = endTime - TimeSystem.GetInstance().ServerTime;
				// Partial hours round up: 5400 seconds left gives 1.5, so 2 hours and a cost of 2
				// × _costPer.
				int leftHour = Mathf.CeilToInt(leftSec / 3600f);
				if (speedupNeed == null || speedupNeed.Count == 0) {
					costAnchor.SetActive(false);
				}
				else {
					_costPer = speedupNeed[0].num;
					if (_costItem != null) {
						_costAward = speedupNeed[0];
						_costAward.num = _costPer * leftHour;
						_costItem.RefreshAwardItemByData(_costAward);
					}
					else {
						_costAward = speedupNeed[0];
						_costAward.num = _costPer * leftHour;
						GameObject itemGo = AwardItemUICtrl.ShowCost(_costAward, costAnchor, Vector3.zero, addDepth);
						_costItem = itemGo.GetComponent<AwardItemUICtrl>();
					}
					costAnchor.SetActive(true);
				}
			}
			else {
				costAnchor.SetActive(false);
				btnLabel.text = Strings._(Strings.GetAwardTitle, true);
			}
		}
		else {
			gameObject.SetActive(false);
		}
	}

	IEnumerator countDownTime(int endtime) {
		int leftTime = endtime - TimeSystem.GetInstance().ServerTime;
		while (leftTime >= 0) {
			// The cost is recomputed only on whole-hour boundaries: at 7200 seconds it becomes 2 ×
			// _costPer, matching the rounding in RefreshUIByRst.
			if (leftTime % 3600 == 0 && _costItem != null && _costAward != null && _costItem != null) {
				int leftHour = Mathf.CeilToInt(leftTime / 3600f);
				_costAward.num = _costPer * leftHour;
				_costItem.RefreshAwardItemByData(_costAward);
			}
			time.text = TimeSystem.ConvertToTime(leftTime);
			// Zero is shown once, then the panel drops to the collect state; a negative start
			// skips the loop and goes there directly.
			if (leftTime <= 0) {
				changeStatusToDown();
				yield break;
			}

			leftTime--;
			yield return new WaitForSeconds(1);
		}

		changeStatusToDown();
	}

	void changeStatusToDown() {
		btnLabel.text = Strings._(Strings.GetAwardTitle, true);
		time.text = string.Empty;
		_isIntask = false;
		costAnchor.SetActive(false);
		parentCtrl.RefreshCountDown(0);
	}

	void  OnClickBtn() {
		if (_isIntask) {
			OnQuicklyFinish();
		}
		else {
			OnGetAwards();
		}
	}

	void  OnQuicklyFinish() {
		string postData = _taskId.ToString() + string.Empty;
		// On success the panel switches to collect and OnClickBtn runs again, which now sends the
		// collect request, so a quick finish flows straight into collecting; code 1 means too few
		// resources.
		DataHelper.GetInstance().RequestCommon(CommonReqType.RequestEquipHangUpQuicklyFinish, false, postData, delegate(ushort arg1, ushort arg2, Dictionary<string, object> rst) {
			int code = System.Int32.Parse(rst["result_code"].ToString());
			if (code == 0) {
				changeStatusToDown();
				OnClickBtn();
			} else if (code == 1) {
				AlertManager.ShowMini(Strings._(Strings.MoreResourceRequired, true));
			}
		}, null);
	}

	void  OnGetAwards() {
		string postData = _taskId.ToString() + string.Empty;
		// The awards-dialog flag stays raised while the request is out and is lowered first in the
		// reply handler.
		NetLoading.needShowAwardsDialog = true;
		DataHelper.GetInstance().RequestCommon(CommonReqType.RequestEquipHangUpGetAward, false, postData, delegate(ushort arg1, ushort arg2, Dictionary<string, object> rst) {
			NetLoading.needShowAwardsDialog = false;
			int code = System.Int32.Parse(rst["result_code"].ToString());
			if (code == 0) {
				
			} else if (code == 1) {
				AlertManager.ShowMini(Strings._(Strings.TaskNotEnd, true));
			}
			// The parent refresh runs whenever the reply has an entry keyed by the task id string,
			// whatever the result code.
			if (rst.ContainsKey(_taskId.ToString())) {
				parentCtrl.RefreshUIByNst(rst, _taskId);
			}
		}, null);
	}
}
