/*
 * Shows the unlock panel of a locked hang-up task: the unlock cost with its open day, a VIP title
 * when VIP content is shown, and a button that sends the unlock request. Replies carrying the task
 * go back through parentCtrl.RefreshUIByNst.
 */
using System.Collections.Generic;
using UnityEngine;
using Data;

public class EquipHangUpUnLockCtrl : MonoBehaviour {
	public EquipHangUpDescCtrl parentCtrl;
	public UILabel title;
	public UILabel unLockLabel;
	public GameObject titleCommonGo;
	public GameObject titleUnLockGo;
	public GameObject unLockCostAnchor;
	public UILabel btnUnLockLabel;
	private int _taskId;
	private int _needVip;
	private AwardItemUICtrl _costItem;
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}

	public void RefreshUIByRst(Dictionary<string, object> infoDic, int taskId, int needVip, bool isShow, int addDepth) {
		_taskId = taskId;
		_needVip = needVip;
		if (isShow) {
			gameObject.SetActive(true);
			btnUnLockLabel.text = Strings._(Strings.UnLockTask, true);
			string unlockCost = infoDic["task_open_need"].ToString();
			List<AwardData> costs = AwardSystem.PreviewAwardsByNetString(unlockCost);
			string day = infoDic["open_day"].ToString();
			if (costs == null || costs.Count == 0) {
				unLockCostAnchor.SetActive(false);
			}
			else {
				if (_costItem != null) {
					_costItem.RefreshAwardItemByData(costs[0]);
				}
				else {
					GameObject itemGo = AwardItemUICtrl.ShowCost(costs[0], unLockCostAnchor, Vector3.zero, addDepth);
					_costItem = itemGo.GetComponent<AwardItemUICtrl>();
				}
				unLockCostAnchor.SetActive(true);
				// After the cost is shown, the open-day text is appended to its number label, with
				// # replaced by a slash and the open_day value.
				_costItem.labelNum.text += Strings._(Strings.OpenDay, true).Replace("#", "/" + day);
			}

			// When VIP content is hidden, the title objects keep their previous state.
			if (Common.IsShowVipRelated()) {
				string name = infoDic["name"].ToString();
				titleUnLockGo.SetActive(true);
				titleCommonGo.SetActive(false);
				title.text = name;
				unLockLabel.text = Strings._(Strings.UnLockVipTitle, true).Replace("#", needVip.ToString());
			}
		}
		else {
			// Restores the common title before deactivating, so the next hidden-state view starts
			// from it.
			titleUnLockGo.SetActive(false);
			titleCommonGo.SetActive(true);
			gameObject.SetActive(false);
		}
	}


	void OnClickUnLock() {
		string postData = _taskId.ToString() + string.Empty;
		DataHelper.GetInstance().RequestCommon(CommonReqType.RequestEquipHangUpUnLock, false, postData, delegate(ushort arg1, ushort arg2, Dictionary<string, object> rst) {
			// Codes 1 and 2 show the two already-unlocked messages and 3 the resources message;
			// the parent refresh depends only on the reply holding the task id key.
			int code = System.Int32.Parse(rst["result_code"].ToString());
			if (code == 0) {
				
			}
			else if (code == 1) {
				AlertManager.ShowMini(Strings._(Strings.TaskHasUnLock_2, true));
			}
			else if (code == 2) {
				AlertManager.ShowMini(Strings._(Strings.TaskHasUnLock_1, true));
			}
			else if (code == 3) {
				AlertManager.ShowMini(Strings._(Strings.MoreResourceRequired, true));
			}
			if (rst.ContainsKey(_taskId.ToString())) {
				parentCtrl.RefreshUIByNst(rst, _taskId);
			}
		}, null);
	}
}
