/*
 * Builds and runs one entry in the hang-up task list. EquipHangUpTitleData holds the entry's state
 * as server flags. Show instantiates the entry under a shared anchor, and Init joins its checkbox
 * to a radio group on that anchor. RefreshUI turns the flags into a status text or countdown.
 * Selecting the entry clears its red point and reports its id through the callback.
 */
using Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipHangUpTitleData {
	public int id;
	public string name;
	/// <summary>
	/// isLock, canBegin and canGetAwards act as flags where 1 means set; leftTime is in seconds.
	/// </summary>
	public int isLock;
	public int canBegin;
	public int canGetAwards;
	public int leftTime;
	public bool isShowRedPoint; //是否显示红点
	public EquipHangUpTitleData(int id, string name, bool isShowRedpoint, int isLock, int canBegin, int canGetAwards, int leftTime) {
		this.id = id;
		this.name = name;
		this.isShowRedPoint = isShowRedpoint;
		this.isLock = isLock;
		this.canBegin = canBegin;
		this.canGetAwards = canGetAwards;
		this.leftTime = leftTime;
	}
}

public class EquipHangUpTitleItemCtrl : MonoBehaviour {
	private EquipHangUpTitleData _currData;
	public UICheckbox checkBox;
	public GameObject rpAnchor;
	private RedPointDialogCtrl _redPoint;
	public UILabel taskName;
	public UILabel typeName;
	private int _addDepth;
	private OnClickHangUpTitleItem _onClickThis;
	public EquipHangUpTitleData GetCurrData { get { return _currData; } }
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static EquipHangUpTitleItemCtrl Show(EquipHangUpTitleData data, Transform anchor, int addDepth, OnClickHangUpTitleItem onClickThis) {
		GameObject obj = Instantiate(Resources.Load("ScenePrefabs/Fengdi/EquipHangUpTitleItem")) as GameObject;
		Transform tran = obj.transform;
		// The id is zero-padded to four digits, so id 7 gives "title0007".
		obj.name = "title" + data.id.ToString("#0000");
		tran.parent = anchor;
		tran.localPosition = Vector3.zero;
		tran.localScale = Vector3.one;
		Common.AddDepthOfChilds(obj, addDepth);
		EquipHangUpTitleItemCtrl ctrl = obj.GetComponent<EquipHangUpTitleItemCtrl>();
		// Must be set before Init, which may create the red point at _addDepth + 10.
		ctrl._addDepth = addDepth;
		ctrl.Init(data, anchor, onClickThis);
		return ctrl;
	}

	void Init(EquipHangUpTitleData data, Transform anchor, OnClickHangUpTitleItem onClickThis) {
		_currData = data;
		_onClickThis = onClickThis;
		// Entries under one anchor form a radio group, and each state change arrives here as
		// OnClickItem(bool).
		checkBox.radioButtonRoot = anchor;
		checkBox.eventReceiver = gameObject;
		checkBox.functionName = "OnClickItem";
		SetAndRefreshRedpoint(data.isShowRedPoint);
		RefreshUI();
	}

	public EquipHangUpTitleData GetCurData {
		get {
			return _currData;
		}
	}
	/// <summary>
	/// 刷新数据
	/// </summary>
	public void RefreshUI() {
		taskName.text = _currData.name;
		typeName.text = string.Empty;
		StopCoroutine("countDownTime");
		// Order matters: lock first, then start, then countdown; a finished task whose awards
		// can be collected shows the collect text instead of its countdown.
		if (_currData.isLock == 1) {
			typeName.text = Strings._(Strings.IsLock, true);
		} else if (_currData.canBegin == 1) {
			typeName.text = Strings._(Strings.CanStart, true);
		} else if (_currData.canBegin == 0 && _currData.canGetAwards != 1) {
			// A negative leftTime starts no countdown and leaves the type label empty.
			if (_currData.leftTime >= 0) {
				StartCoroutine("countDownTime", _currData.leftTime);
			}
		} else if (_currData.canGetAwards == 1) {
			typeName.text = Strings._(Strings.CanGetAwards, true);
		}
	}

	/// <summary>
	/// Counts down once a second, then holds zero; it never changes the entry's state, which waits
	/// for the next RefreshUI.
	/// </summary>
	IEnumerator countDownTime(int leftTime) {
		while (leftTime >= 0) {
			typeName.text = TimeSystem.ConvertToTime(leftTime);
			leftTime --;
			yield return new WaitForSeconds(1);
		}

		typeName.text = TimeSystem.ConvertToTime(0);
	}

	/// <summary>
	/// Selecting sets one name colour, clears the red point and fires the callback with the task
	/// id; deselecting only sets the other colour.
	/// </summary>
	void OnClickItem(bool isChecked) {
		if (isChecked) {
			taskName.color = new Color(247 / 255f, 239 / 255f, 157 / 255f, 1);
			SetAndRefreshRedpoint(false);
			if (_onClickThis != null) {
				_onClickThis(this, _currData.id);
			}
		}
		else {
			taskName.color = new Color(194 / 255f, 156 / 255f, 98 / 255f, 1);
		}
	}
	/// <summary>
	/// 设置和刷新红点
	/// </summary>
	/// <param name='isShow'>
	/// 是否显示
	/// </param>
	public void SetAndRefreshRedpoint(bool isShow) {
		// Repeated shows keep a single red point; hiding destroys it and clears the reference so
		// the next show creates a new one.
		if (isShow) {
			if (_redPoint == null) {
				_redPoint = RedPointDialogCtrl.Show(rpAnchor, 0, _addDepth + 10, false);
			}
		}
		else {
			if (_redPoint != null) {
				_redPoint.DestoryGo();
				_redPoint = null;
			}
		}
	}
}
