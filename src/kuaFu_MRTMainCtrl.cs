/*
 * Shows a carousel of past champions fetched by one RPC, with the centre entry highlighted and its
 * name, description and title shown in a panel. Start sends the request and hooks press and drag
 * on every role object. The reply builds the entries, sorts them by crossId from high to low and
 * places them at slots 1, 2, 3 and onward. Each swipe or side click shifts every entry's slot by
 * one through MoveRole, which tweens the bound objects, recycles objects whose entry leaves the
 * visible slots 0 to 3, and refreshes the panel when the tween ends. Two dictionaries, kept in
 * step, record which object shows which entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class kuaFu_MRTMainCtrl : MonoBehaviour {

	/// <summary>
	/// One entry per key in the reply's winnerInfo; posIndex is its current slot, with 1 as the
	/// centre, and MoveRole rewrites it on every move.
	/// </summary>
	class KuaFuGuanJunData
	{
		public int crossId;
		public string name;
		public string gpId;
		public int faceId;
		public string desc;
		public string title;
		//显示的位置索引。位置为中间的时，posIndex绝对值是1，位置为使用的时候为负1.即 -1 < posIndex <= 3
		public int posIndex;

		public KuaFuGuanJunData(int crossId,string gpId, string name,int faceId, string desc, string title)
		{
			this.crossId = crossId;
			this.faceId = faceId;
			this.gpId = gpId;
			this.name = name;
			this.desc = desc;
			this.title = title;
		}
	}

	public GameObject nameAndDescGo;
	public UILabel name;
	public UILabel desc;
	public UILabel tip;
	public UILabel title;

	//显示人物
	public GameObject[] roles;
	public GameObject[] roleTexture;
	private int _dataCount;
	/// <summary>
	/// Maps an entry to the role object currently showing it; an entry has a key here only while it
	/// is bound to an object.
	/// </summary>
	private Dictionary<KuaFuGuanJunData, GameObject> _roleAndDataDic = new Dictionary<KuaFuGuanJunData, GameObject>();
	/// <summary>
	/// Maps a role object to the entry it shows, or to null when the object is free for MoveRole to
	/// reuse.
	/// </summary>
	private Dictionary<GameObject, KuaFuGuanJunData> _allRoleGoDic = new Dictionary<GameObject, KuaFuGuanJunData>();
	/// <summary>
	/// The entry at slot 1; setNameAndDesc and OnClickRole read it, and it stays null when the
	/// reply has no entries.
	/// </summary>
	private KuaFuGuanJunData _currGuanJunData;
	private List<KuaFuGuanJunData> _allDatas;
	public float waitToShowDescTime = 1f;
	public float aniDuration = 0.5f;

	//背景图
	public GameObject bgTxt;
	//没有选出冠军的提示
	public UILabel noChampineTip;

	//移动区分点击和拖动
	private bool  _dragged;
	private bool  _isPressed;
	/// <summary>
	/// Horizontal distance in screen pixels the pointer must travel from the press point before a
	/// drag counts as one move.
	/// </summary>
	public float dragInterToMove = 30f;
	private Vector3 pressPos;
	void Awake()
	{
		TextureLoader.BeginLoad(bgTxt, "KuaFu/kg_bg2.jpg", null) ;
		noChampineTip.text = string.Empty;
		tip.text = Strings._(Strings.MRTClickTip, true);
		// The panel stays hidden until setNameAndDesc fills it for the first time.
		nameAndDescGo.SetActive(false);
	}

	// Use this for initialization
	void Start ()
	{
		requestAndSetUI();
		for(int i=0;i<roles.Length;i++)
		{
			UIEventListener.Get(roles[i]).onDrag = onDragContents;
			UIEventListener.Get(roles[i]).onPress = onPressContents;
		}
	}

	void Update ()
	{
	}

	private void requestAndSetUI()
	{
		DataHelper.Rpc("cross.logic_winner_his.on_get_winner_his", null, (m,s,rst) =>
		           {
			        Dictionary<string, object> data = rst["rst"] as Dictionary<string, object>;
					Dictionary<string, object> winnerdatas = data["winnerInfo"] as Dictionary<string, object>;
					List<KuaFuGuanJunData> allDatas = new List<KuaFuGuanJunData>();
					foreach(KeyValuePair<string, object> pair in winnerdatas)
			        {
						// Each key of winnerInfo is a crossId in text form; int.Parse throws on a
						// key that is not a number.
						int crossId = int.Parse(pair.Key.ToString());
						Dictionary<string, object> keydata = pair.Value as Dictionary<string, object>;
						// The localized title has every '#' replaced by the crossId.
						string title = Strings._(Strings.MRTTitle,true).Replace("#",crossId.ToString());
						string gpId = keydata["gpid"].ToString();
						string descString = keydata["notice"].ToString();
				        // The shown name is gsName and nickName joined by a colon.
				        string nameString = keydata["gsName"].ToString()+":"+keydata["nickName"].ToString();
				        int faceId = int.Parse(keydata["faceId"].ToString());
				        KuaFuGuanJunData guanjunData = new KuaFuGuanJunData(crossId,gpId,nameString,faceId,descString,title);
				        allDatas.Add(guanjunData);
			        }
			        _dataCount = allDatas.Count;
					// Sorted highest crossId first, e.g. ids 3, 7, 5 become 7, 5, 3, so the entry
					// with 7 starts in the centre.
					allDatas.Sort(sortByDataIndex);
					_allDatas = allDatas;
					// With no entries, the no-champion tip replaces the title and the click tip,
					// and no role is bound.
					if(_dataCount == 0)
					{
						title.text = string.Empty;
						noChampineTip.text = Strings._(Strings.MRTNoChampineTip,true);
						tip.text = string.Empty;
						return;
					}

				    noChampineTip.text = string.Empty;
					_currGuanJunData = allDatas[0];
					for(int j = 0;j<roles.Length;j++)
					{
						// Every role object starts out free; only those bound below get an entry.
						_allRoleGoDic[roles[j]] = null;
					}
					for(int i=0;i<allDatas.Count;i++)
				    {
						// Entry i starts at slot i+1, so only the first three entries are visible
						// at first.
						allDatas[i].posIndex = i+1;
					}
					//logic    添加显示数据的位置posIndex 起始位置为 1,根据数据的多少正向和反向移动
				    StartCoroutine("setNameAndDesc",0);
					for(int i=0;i<3;i++)
					{
						if(allDatas.Count>i)
						{
						    TextureLoader.BeginLoad(roleTexture[i], "Persons/king_p_"+allDatas[i].faceId+".png", null);
							_roleAndDataDic[allDatas[i]] = roles[i];
							_allRoleGoDic[roles[i]] = allDatas[i];
						    // Only the object at slot 1 has its collider on; MoveRole moves this
						    // flag along with the centre.
						    if(allDatas[i].posIndex == 1)
						    {
						    	roles[i].GetComponent<BoxCollider>().enabled = true;
						    }
						}						
				    }
			}, null);
	}

	/// <summary>
	/// Comparison for List.Sort that orders by crossId from high to low; equal ids compare as 0.
	/// </summary>
	int sortByDataIndex(KuaFuGuanJunData a, KuaFuGuanJunData b)
	{
		if(a.crossId>b.crossId)
			return -1;
		else if (a.crossId<b.crossId)
			return 1;
		else 
			return 0;
	}

	//设置移动

    private void onDragContents(GameObject go, Vector2 delta) {
        OnDrag();
    }

    private void onPressContents(GameObject go, bool state){

        OnPress(state);
    }

	/// <summary>
	/// Gives one move per press: once the pointer passes dragInterToMove from the press point,
	/// _isPressed is cleared so later drag events are ignored until the next press, and _dragged
	/// stops the release from also counting as a click. Dragging right calls OnMoveToRight, which
	/// raises every slot so the entries slide right.
	/// </summary>
	private void OnDrag()
	{	
		if(!_isPressed)
			return;
		Vector3 mousPos = Input.mousePosition;
		if(mousPos.x>pressPos.x+dragInterToMove)
		{
			OnMoveToRight();
			//一下取消状态，为下次移动做准备
			_isPressed = false;
			_dragged = true;
		}
		else if(mousPos.x<pressPos.x-dragInterToMove)
		{
			OnMoveToleft();
			_isPressed = false;
			_dragged = true;
		}
	}
	
	/// <summary>
	/// A press records the start point, and a release without a drag counts as a click. _dragged is
	/// reset on both press and release, after the release has read it.
	/// </summary>
	private void OnPress(bool isPress)
	{
		if(isPress)
		{
			_isPressed = true;
			pressPos = Input.mousePosition;
		}
		else 
		{
			_isPressed = false;
			if(!_dragged)
			{
				OnMouseUped();
			}			
		}
		_dragged = false;
	}
	
	/// <summary>
	/// A click at local x 136 or more moves the entries left, and one at local x -150 or less moves
	/// them right, which brings that side's neighbour toward the centre; clicks in between do
	/// nothing.
	/// </summary>
	private void OnMouseUped()
	{
		Vector3 pos = worldPosToLocalPos(Input.mousePosition);
		if(pos.x >= 100 +36){
			OnMoveToleft();
		}
		else if(pos.x <= 100 - 250)
		{
			OnMoveToRight();
		}
	}
	
	/// <summary>
	/// Converts a screen position into this object's local space through the main camera, so it can
	/// be compared with the slot offsets.
	/// </summary>
	private Vector3  worldPosToLocalPos(Vector3 pos)
	{
		Vector3 win = Camera.main.WorldToScreenPoint(transform.position);
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3 (pos.x,pos.y, pos.z));
		Vector3 localPos = transform.InverseTransformPoint(worldPos);
		return localPos;
	}
	//移动 判断移动方向
	private void OnMoveToleft()
	{
		MoveRole(true);
	}
	
	private void OnMoveToRight()
	{
		MoveRole(false);
	}	
	/// <summary>
	/// Shifts every entry by one slot: a left move lowers each posIndex by 1 and a right move
	/// raises it. Nothing moves, and a tip is shown instead, when the last entry is already at slot
	/// 1 for a left move or the first entry is for a right move.
	/// </summary>
	private void MoveRole(bool isMoveToLeft)
	{
		//移动
		int leftIndex = 0;
		int rightIndex = _allDatas.Count - 1;
		if(isMoveToLeft)
		{
			if(_allDatas[rightIndex].posIndex == 1)
			{
				AlertManager.ShowMini(Strings._(Strings.MRTMoveTip1, true));
				return;
			}
		}
		else
		{
			if(_allDatas[leftIndex].posIndex==1)
			{
				AlertManager.ShowMini(Strings._(Strings.MRTMoveTip2, true));
				return;
			}
		}

		for(int i=0;i<_allDatas.Count;i++)
		{
			int index = _allDatas[i].posIndex;
			if(isMoveToLeft)
			{
				index -=1;
			}
			else 
			{
				index+=1;
			}
			_allDatas[i].posIndex = index;
			// Slot to layout: x = (index-1)*450 and scale = 1 - |index-1|*0.2. For example, slot 1
			// gives x 0 and scale 1, slot 0 gives x -450 and scale 0.8, and slot 3 gives x 900 and
			// scale 0.6.
			Vector3 pos = new Vector3((index-1)*450,0,0);
			Vector3 scale = Vector3.one*(1-Mathf.Abs(index-1)*0.2f);
			GameObject go = null;
			KuaFuGuanJunData dataNeedRemove = null;
			if(_roleAndDataDic.ContainsKey(_allDatas[i]))
			{
				go = _roleAndDataDic[_allDatas[i]];
				// On leaving slots 0 to 3, the object snaps to its new place without a tween, is
				// marked free, and its entry is unbound just below.
				if(index <= -1 || index > 3)
				{
					dataNeedRemove = _allDatas[i];
					_allRoleGoDic[go] = null;
					Transform potr = go.transform;
					potr.localPosition = pos;
					potr.localScale = scale;
				}
				else 
				{
				    TweenPosition.Begin(go, aniDuration, pos);
				    TweenScale.Begin(go, aniDuration,scale);
				}
				//管理数据
			}	
			if(dataNeedRemove!= null)
			   _roleAndDataDic.Remove(dataNeedRemove);
			// An entry that enters slots 0 to 3 without an object takes the first free role
			// object, loads its portrait and is placed without a tween. If no object is free, go
			// stays null and the entry is skipped further down.
			if(go == null&&(index > -1 && index <= 3))
			{
				//logic logic 当前数据已经在左侧不显示，往右移一次需要重新赋值go
				//依次遍历每一个左侧我们知道的数据，将Texture图赋值
				GameObject tempGameObject = null;
				foreach(var data in _allRoleGoDic)
				{
					//如果数据是左侧没有赋值给任何的位置
				                    if(data.Value == null)
				{
					go = data.Key;
					UITexture[] dataTexture = go.GetComponentsInChildren<UITexture>(true);
					TextureLoader.BeginLoad(dataTexture[0].gameObject, "Persons/king_p_"+_allDatas[i].faceId+".png", null);
					Transform potr = go.transform;
					//设置位置
					potr.localPosition = pos;
					potr.localScale = scale;
					_roleAndDataDic[_allDatas[i]] = go;
					tempGameObject = go;
					break;
				}
				                 }
				// The binding is written after the loop so that _allRoleGoDic is not changed while
				// it is being enumerated.
				if(tempGameObject!=null)
				_allRoleGoDic[tempGameObject] = _allDatas[i];
			}
			// The entry at slot 1 becomes current, is tinted opaque white and takes clicks; every
			// other bound object is tinted half transparent and has its collider turned off.
			if(index == 1 && go!=null){
				//将一下UITexture的颜色设置为白
				UITexture[] dataTexture = go.GetComponentsInChildren<UITexture>(true);
				TweenColor.Begin(dataTexture[0].gameObject, aniDuration, Color.white);
				_currGuanJunData = _allDatas[i];
				go.GetComponent<BoxCollider>().enabled = true;
			}
			else 
			{
				if(go == null)
					continue;
				UITexture[] dataTexture = go.GetComponentsInChildren<UITexture>(true);
				TweenColor.Begin(dataTexture[0].gameObject, aniDuration, new Color(1,1,1,0.5019608f));
				//点击效果
				go.GetComponent<BoxCollider>().enabled = false;
			}
		}
		// Stopping first drops a pending panel update from an earlier move, so the text changes
		// once, when this move's tweens end.
		StopCoroutine("setNameAndDesc");
		StartCoroutine("setNameAndDesc",aniDuration);
	}
	
	/// <summary>
	/// Waits, then copies the current centre entry into the labels and shows the panel.
	/// </summary>
	IEnumerator setNameAndDesc(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		name.text = _currGuanJunData.name;
		desc.text = _currGuanJunData.desc;
		title.text = _currGuanJunData.title;
		nameAndDescGo.SetActive(true);
	}
	//人物点击
	void OnClickRole()
	{
		//gotoRole
		kuaFu_MRTDescCtrl.RequsetGpId = _currGuanJunData.gpId;
		// The centre entry's gpId and crossId, and below them the list of all crossIds in sorted
		// order, are handed over as static fields of kuaFu_MRTDescCtrl before the scene change.
		kuaFu_MRTDescCtrl.CrossId = _currGuanJunData.crossId;
		List<int> dataList = new List<int>();
		for(int i=0;i<_allDatas.Count;i++)
		{
			dataList.Add(_allDatas[i].crossId);
		}
		kuaFu_MRTDescCtrl.CrossIds = dataList;
		App.Forward(Scenes.KuaFuMingRenTangDesc);
	}
}
