/*
 * Builds the daily task list. On start it requests task and chest data from the server, parses
 * each task into a TaskItemData and each chest into a Chestdata, then spawns one item per task
 * under taskItemParent and hands the chests to boxCtrl. The server callback relies on Awake having
 * loaded the item prefab and created both lists. The items also call refreshTaskList after a
 * reward is claimed.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskCtrl : MonoBehaviour
{
	private GameObject _item;
	private List<TaskItemData> _dailyTaskList;
	private List<Chestdata> _chestdataList;

	public TreasureBoxCtr boxCtrl;
	public GameObject taskItemParent;
	public UIDraggablePanel dragCtrl;
	public UIGrid grid;
	public UILabel kaiQiBaoXiang;

	private void Awake()
	{
		kaiQiBaoXiang.text = Strings._(Strings.KaiQiBaoXiang, true);
		_item = Resources.Load("ScenePrefabs/TipTask/TaskItem") as GameObject;
		_dailyTaskList = new List<TaskItemData>();
		_chestdataList = new List<Chestdata>();
	}

	void Start () {
		GetDailyTaskData();
	}

	//按任务ID排序
	private static int SortByTaskId(TaskItemData a,TaskItemData b)
	{
		//如果ID大的话，交换位置。
		if(a.taskId > b.taskId)
			return 1;
		else if(a.taskId < b.taskId)
			return -1;
		else
			return 0;
	}
	//按返回的has_recieved排序
	private int SortByHasReceived(int hasReceived){
		// Maps the server status to a rank used in the item name: 2 gives 0, 0 gives 1, 1 gives 2,
		// and anything else gives -1.
		int newHasRevceived = 0;
		switch (hasReceived) {
		case 0:
			newHasRevceived = 1;
			break;
		case 1:
			newHasRevceived = 2;
			break;
		case 2:
			newHasRevceived = 0;
			break;
		default:
			newHasRevceived = -1;
			break;
		}
		return newHasRevceived;
	}

	private GameObject InstantiateItemNew(GameObject item)
	{      
		GameObject go = Object.Instantiate(item) as GameObject;
		Transform objTransform = go.transform;
		objTransform.parent = taskItemParent.transform;
		objTransform.localPosition = Vector3.zero;
		objTransform.localScale = Vector3.one;
		go.gameObject.SetActive(true);
		return go;
	}

	public void refreshTaskList(int taskID = -1){
		Common.ClearAllOldContents(taskItemParent.transform);


		// Sorting ascending by taskId means items are spawned in id order.
		_dailyTaskList.Sort(SortByTaskId);
		
		for(int i=0; i<_dailyTaskList.Count;i++){
			// When a taskID is given, that task's status is set to 1 before its item is rebuilt.
			if(taskID!= -1 && _dailyTaskList[i].taskId==taskID){
				_dailyTaskList[i].has_recieved = 1;
			}
			// An unknown status, ranked -1, falls back to rank 0; for example, task 7 with status
			// 1 is named item_2_0007.
			int sortHasRevecied = SortByHasReceived(_dailyTaskList[i].has_recieved)==-1?0:SortByHasReceived(_dailyTaskList[i].has_recieved);
			GameObject go =	InstantiateItemNew(_item);
			//按状态排序
			go.transform.name = "item_"+sortHasRevecied+"_"+_dailyTaskList[i].taskId.ToString ("#0000");

			go.gameObject.GetComponent<TaskItemCtrl>().setData (boxCtrl, _dailyTaskList[i], this);	
		}
		// Asks the grid to reposition the new rows once all of them are spawned.
		grid.repositionNow = true;
		//刷新日活宝箱
		boxCtrl.setData (_chestdataList);
	}


	//从服务器获取日常任务数据
	private void GetDailyTaskData()
	{
		Dictionary<string, object> sendMessage = new Dictionary<string, object>();
		// Sends an empty request; the callback below does all of the parsing and then the refresh.
		DataHelper.GetInstance().SendDataAsync(ModuleID.Irregular, Command.DialyActIrregularTask, sendMessage, true, delegate(ushort module, ushort cmd, Dictionary<string,object> dicRst)
		                                       {
			//日活任务数量
			int dynamicActiveCount = 0;
			int getActiveCount = 0;
			
			if(dicRst.ContainsKey("daily")){
				//日常任务数据
				Dictionary<string,object> dailyData = new Dictionary<string, object>();
				dailyData = dicRst["daily"] as Dictionary<string,object>;

				// Each key of daily is a task id. Values are parsed with int.Parse, so a missing
				// field or non-numeric text throws.
				foreach(var key in dailyData.Keys)
				{
					string awardKey = key.ToString ();
					Dictionary<string,object> dailyContent = new Dictionary<string, object>();
					dailyContent = dailyData [key] as Dictionary<string, object>;

					TaskItemData itemDate = new TaskItemData();
					//预览奖励
					List<AwardData> previewAwardList =	AwardSystem.PreviewAwardsByNetRst(dailyContent, false, "s_awards_yl");
					itemDate.taskId = int.Parse(awardKey);
					itemDate.has_recieved = int.Parse (dailyContent ["has_received"].ToString ());
					itemDate.process_cur = int.Parse(dailyContent ["process_cur"].ToString ());//当前数量
					itemDate.process_max = int.Parse(dailyContent ["process_max"].ToString ());//最大数量
					itemDate.taskActive = int.Parse(dailyContent ["dynamic_count"].ToString ());//每项日常加活跃
					// dynamicActiveCount sums the activity of every task, locked ones included.
					dynamicActiveCount += itemDate.taskActive;
					itemDate.taskName = dailyContent ["name"].ToString ();
					itemDate.taskTarget = dailyContent ["goal"].ToString ();
					itemDate.awardsList = previewAwardList;
					itemDate.forward = dailyContent ["forward"].ToString();
					itemDate.forward_param = int.Parse (dailyContent ["forward_param"].ToString ());

					// Only tasks unlocked at the player's level are listed and counted into
					// getActiveCount.
					if(RoleData.Own().Lv >= int.Parse(dailyContent ["unlock_lv"].ToString ())){
						getActiveCount+=itemDate.taskActive;
						_dailyTaskList.Add (itemDate);
					}
				}
			}

			// Chests are parsed after daily, so both activity sums are complete here. Every chest
			// receives the same two totals, and the list refresh at the end runs only once both
			// parts are in.
			if(dicRst.ContainsKey ("chests")){
				Dictionary<string,object> chestsData = new Dictionary<string, object>();
				chestsData = dicRst["chests"] as Dictionary<string,object>;
				foreach(var key in chestsData.Keys)
				{
					Dictionary<string,object> boxdData = new Dictionary<string, object>();
					boxdData = chestsData[key] as Dictionary<string,object>;

					Chestdata boxdata = new Chestdata();
					boxdata.chests_state = int.Parse(boxdData["chests_state"].ToString());
					boxdata.dynamic_count = int.Parse(boxdData["dynamic_count"].ToString());
					boxdata.dynamic_player = int.Parse(boxdData["dynamic_player"].ToString());

					//宝箱所有人能获得的最大活跃值为所有日常已激活活跃和
					boxdata.allTaskGetActive = dynamicActiveCount;
					boxdata.allTaskGetActive_cur = getActiveCount;

					boxdata.previewAwardData = AwardSystem.PreviewAwardsByNetRst(boxdData, false, "s_awards_yl");

					_chestdataList.Add(boxdata);
				}
			}

			//从服务器获取数据成功数据刷新
			refreshTaskList ();

		}, null);
	}
}
/// <summary>
/// Row data for one daily task; has_recieved holds the status code that is compared with TaskStatus
/// values.
/// </summary>
public class TaskItemData
{
	public int taskId;
	public int taskActive;
	public string taskName;
	public string taskTarget;
	public int process_cur;
	public int process_max;
	public int taskBounds;
	public List<AwardData> awardsList;
	public string forward;
	public int forward_param;
	public int has_recieved;
}
