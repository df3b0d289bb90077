/*
 * Shows the activity progress bar and its chest buttons. setData takes the chest list from
 * TaskCtrl, feeds the animated labels and slider through their LableValueCtrl targets, promotes
 * reached chests to claimable, and styles and positions each button. A click either claims a chest
 * on the server or previews its awards.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds one chest's server state plus the activity totals that TaskCtrl copies in; chests_state is
/// compared with BoxStatus values.
/// </summary>
public class Chestdata
{
	public int chests_state;
	public int dynamic_count;
	public int dynamic_player;
	public int allTaskGetActive;
	public int allTaskGetActive_cur;
	public List<AwardData> previewAwardData;
}

public class TreasureBoxCtr : MonoBehaviour
{
	//活跃度转圈
	public UILabel activeValueLable;
	//显示百分比
	public UILabel active_curPercent;
	//当前百分比
	public UILabel active_total;
	//活跃度进度条
	public UISlider activeProcess;

	public GameObject boxs;
	public int addSpeed;

	private UIButton[] _boxList;

	[HideInInspector]
	public List<Chestdata> _dataList;
	private Dictionary<UIButton,Chestdata> _boxDic;

	void Start ()
	{
		// Start must run before setData, which needs the button array and the map built here.
		_boxList = boxs.GetComponentsInChildren<UIButton> ();
		_boxDic = new Dictionary<UIButton,Chestdata>();
		_dataList = new List<Chestdata> ();
		
		registeBoxClk ();
	}
	

	//按下按钮
	private void registeBoxClk ()
	{
		for (int i=0; i<_boxList.Length; i++) {
			UIEventListener.Get (_boxList[i].gameObject).onClick = BoxClk;
		}
	}
	//按键事件
	private void BoxClk (GameObject go)
	{
		for (int i=0; i<_boxList.Length; i++) {
			if (go == _boxList [i].gameObject) {
				// Copied so the reply callback uses this chest's index; the loop variable i is
				// shared across iterations and would have moved on.
				int index = i;
				//状态2表示可领取，领取成功后改状态为1
				if(_dataList[i].chests_state == (int)BoxStatus.has_recieved){
					//领取箱子请求
					Dictionary<string, object> sendMessage = new Dictionary<string, object>();
					//箱子领取类型是4
					sendMessage.Add ("task_cate", 4);
					// Chest ids sent to the server are one-based button indices.
					sendMessage.Add ("task_id", i+1);
					NetLoading.needShowAwardsDialog = true;
					DataHelper.GetInstance().SendDataAsync(ModuleID.Irregular, Command.RewardIrregularTask, sendMessage, true, delegate(ushort module, ushort cmd, Dictionary<string,object> dicRst)
					                                       {
						NetLoading.needShowAwardsDialog = false;
						//领取成功，改变数据状态
						_dataList[index].chests_state = (int)BoxStatus.has_done;
						this.setData(_dataList);
					}, null);
				}

				//如果是0表示不可以领箱子，给玩家显示箱子内容
				if(_dataList[i].chests_state == (int)BoxStatus.no_recieve){
					AwardDialogCtrl.ShowPreview(_dataList [i].previewAwardData, false);
				}
			}
		}
	}

	void Update ()
	{
	}

	/// <summary>
	/// 设置数据
	/// </summary>
	/// <param name="data">Data.</param>
	public void setData(List<Chestdata> data)
	{
		_dataList = data;
		int curBox = 1;
		int boxNum = 0;
		// Player activity and both totals are read from the first entry only; the slider target
		// becomes, for example, 45/90 = 0.5.
		int curValue = data [0].dynamic_player;
		int allActive = data [0].allTaskGetActive;
		int getActice = data [0].allTaskGetActive_cur;

		//跟进参数进度控制器
		activeProcess.GetComponent<LableValueCtrl>().newTextProcess = (float)curValue/(float)allActive;
		//百分比--圈圈中间数字
		active_curPercent.GetComponent<LableValueCtrl>().newTextLable = curValue;
		//显示可获得最大值
		active_total.GetComponent<LableValueCtrl>().newTextLable = getActice;
		

		// The button-to-chest map is rebuilt only when the counts match; otherwise the previous
		// mapping is reused.
		if (data.Count == _boxList.Length) {
			if(_boxDic.Count!=0){
				_boxDic.Clear();
			}
			for (int i=0; i<data.Count; i++) {
				_boxDic.Add (_boxList[i],data[i]);
			}
		}

		foreach (UIButton btn in _boxDic.Keys) {
			BoxsCtrl boxScripts = btn.GetComponent<BoxsCtrl>();

			if(_boxDic[btn].chests_state == (int)BoxStatus.no_recieve){
				//提前判断是否已经达到第一个满足条件的宝箱值，如果是那么改变状态，让用户可以点击
				boxScripts.setBtnStatue(true, true);
				// curBox stays 1 until a chest remains locked, so chests are promoted in order up
				// to the first one not reached. For example, thresholds of 20, 40 and 60 with 45
				// activity make the first two claimable and leave the third locked.
				if(curBox == 1 && curValue >= _boxDic[btn].dynamic_count){
					_boxDic[btn].chests_state = (int)BoxStatus.has_recieved;
					boxScripts.setBoxJumpAnim(true);
					boxScripts.setBtnStatue(false, true);
				}
				boxScripts.changeSpriteName(Strings._(Strings.TaskBoxClose, true)+"_"+boxNum);
			}

			//箱子还未领取时执行，从上到下
			if(_boxDic[btn].chests_state == (int)BoxStatus.no_recieve)
			{
		
				// Only the first still-locked chest sets the remaining-activity label, which is 60
				// - 45 = 15 in that example.
				if(curBox == 1){
					//当前箱子距离--没有达到哪个箱子显示几
					activeValueLable.GetComponent<LableValueCtrl>().newTextLable = _boxDic[btn].dynamic_count-curValue;
				}

				boxScripts.changeSpriteName(Strings._(Strings.TaskBoxClose, true)+"_"+boxNum);
				boxScripts.setBtnStatue(true, true);
				boxScripts.setBoxJumpAnim(false);
				curBox++;
			}

			//箱子已经领取执行的操作
			if(_boxDic[btn].chests_state == (int)BoxStatus.has_done){
				//改变箱子显示状态--灰色
				boxScripts.changeSpriteName(Strings._(Strings.TaskBoxOpen, true)+"_"+boxNum);
				boxScripts.setBoxJumpAnim(false);
				boxScripts.setBtnStatue(false, false);
			}

			//箱子可以领取但未领取时执行的操作
			if(_boxDic[btn].chests_state == (int)BoxStatus.has_recieved){
				boxScripts.changeSpriteName(Strings._(Strings.TaskBoxClose, true)+"_"+boxNum);
				boxScripts.setBtnStatue(false, true);
				boxScripts.setBoxJumpAnim(true);
			}
			//写入箱子显示数据
			boxScripts.changeActiveValue(_boxDic[btn].dynamic_count);
			//更改位置
			boxScripts.setBoxLocalPos(_boxDic[btn].dynamic_count, allActive);
			// boxNum counts buttons in map order and picks the numbered sprite variant.
			boxNum++;
		}
	}
}
