/*
 * Renders one daily task row and acts on it. setData fills the labels, spawns the preview awards
 * and picks the button look from the task status. The click handler either forwards to another
 * scene, claims the reward on the server, or reports that it was already claimed. A claim updates
 * the shared TaskItemData, rebuilds the whole list through TaskCtrl, and raises the first chest's
 * player activity before redrawing the chests.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskItemCtrl : MonoBehaviour {
	private int _taskId;

	public UILabel TaskActive;
	public UILabel TaskName;
	public UILabel TaskTarget;
	public UILabel TaskSchedule;
	public UIButton TaskButton;

	//可放置奖励的图示
	public Transform anchorPreviewAwards;

	private TreasureBoxCtr treasuerBox;
	private TaskCtrl _taskCtrl;
	private TaskItemData _data;

	//按键状态
	public UILabel btnLabel;
	public GameObject btnBgGet;
	public GameObject btnBgGoTo;
	public GameObject btnBgGray;

	public UILabel awards;
	void Start(){
		awards.text = Strings._(Strings.award, true);
	}
	/// <summary>
	/// Dispatches on the current status; any other value does nothing.
	/// </summary>
	private void taskBtnClk(GameObject go)
	{
		switch (_data.has_recieved) {
		case (int)TaskStatus.goto_do:
			taskGotoTask(_data.forward);
			break;
		case (int)TaskStatus.has_recieved:
			taskGetBounds();
			break;
		case (int)TaskStatus.has_done:
			taskHasGet();
			break;
		}
	}


	public void setData(TreasureBoxCtr boxCtrl, TaskItemData data, TaskCtrl taskctrl){
		treasuerBox = boxCtrl;
		_taskCtrl = taskctrl;
		_data = data;
		// Kept separately for the claim request.
		_taskId = data.taskId;

		TaskActive.text = data.taskActive.ToString();
		TaskName.text = data.taskName;
		TaskTarget.text = Strings._(Strings.taskGoal, true)+data.taskTarget;
		TaskSchedule.text = Strings._(Strings.taskProcess, true)+data.process_cur+"/"+data.process_max;

		//显示预览奖励
		UIGrid girdPreview = anchorPreviewAwards.GetComponent<UIGrid>();
		for(int i=0; i<data.awardsList.Count; i++)
		{
			//显示奖励
			AwardItemUICtrl.ShowCost(data.awardsList[i], anchorPreviewAwards.gameObject, Vector3.zero, 1, 1f, true, "3DUI");
			girdPreview.repositionNow = true;
		}

		switch(data.has_recieved)
		{
		case (int)TaskStatus.goto_do:
			//需要跳转到其他地方的按键
			if(string.IsNullOrEmpty(data.forward) || data.forward.Equals("0")){
				setBtnStatus(false, false, true, Strings._(Strings.TaskListBtnGet, true));
			}else{
				setBtnStatus(true, false, false, Strings._(Strings.TaskListBtnGo, true));
			}
			break;
		case (int)TaskStatus.has_done:
			//领取状态：灰色
			setBtnStatus(false, false, true, Strings._(Strings.HasReceive, true));
			break;
		case (int)TaskStatus.has_recieved:
			//领取状态：彩色
			setBtnStatus(false, true, false, Strings._(Strings.TaskListBtnGet, true));
			break;
		}
	}

	private void setBtnStatus(bool isBgGotoActive, bool isBgGetActive, bool isBgGrayActive, string btnLabeltext){
		btnBgGray.SetActive (isBgGrayActive);
		btnBgGet.SetActive (isBgGetActive);
		btnBgGoTo.SetActive (isBgGotoActive);
		btnLabel.text = btnLabeltext;
	}


	private void taskGetBounds(){
		Dictionary<string, object> sendMessage = new Dictionary<string, object>();
		sendMessage.Add ("task_cate", (int)TaskType.Daily);
		sendMessage.Add ("task_id", _taskId);
		// The flag is raised before sending and cleared in the reply callback.
		NetLoading.needShowAwardsDialog = true;

		DataHelper.GetInstance().SendDataAsync(ModuleID.Irregular, Command.RewardIrregularTask, sendMessage, true, delegate(ushort module, ushort cmd, Dictionary<string,object> dicRst)
		                                       {
			NetLoading.needShowAwardsDialog = false;
			


			//已在服务器领取
			_data.has_recieved = (int)TaskStatus.has_done;
			// _data is the same object held in TaskCtrl's list. refreshTaskList with this id then
			// sets its status to 1 and respawns every row.
			this.setData(this.treasuerBox, this._data, this._taskCtrl);
			_taskCtrl.refreshTaskList(_data.taskId);
			//改变进度条
			treasuerBox._dataList[0].dynamic_player+=_data.taskActive;
			treasuerBox.setData(treasuerBox._dataList);

		    }, null);
	
	}

	private void taskGotoTask(string forward){
		if(string.IsNullOrEmpty(forward) || forward.Equals("0")){
			AlertManager.ShowMini(Strings._(Strings.MayError, true));
			return;
		}else{
			SceneManager.GetInstance().ForwardWithCmd (forward, delegate(bool succuss) {
				// After a successful shortcut_buy forward, the task scene is reopened.
				if(succuss && forward.Contains("shortcut_buy")){
					App.Forward(Scenes.TipTask);
				}
			});
		}
	}

	private void taskHasGet(){
		AlertManager.ShowMini(Strings._(Strings.HasReceive, true));
	}
}
