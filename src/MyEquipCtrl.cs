/*
 * Shows a paged list of equipment: either the player's own items, or every equipment as a
 * five-star copy. Pages change through buttons or swipes. Show instantiates the prefab and calls
 * init, which creates an EquipFilterCtrl and asks it for a result. Static events deliver the
 * source request to BeforeEquipFilter and the filtered list to OnFilterResult, which splits the
 * list into pages of 12 and shows the current page. Item controls are pooled in _existItems and
 * reused across pages, and _existItmDic maps peid to the visible item so
 * RefreshUIAfterDevelopEquip can update rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

///装备展示参考CardCtrl
public class MyEquipCtrl : MonoBehaviour {
	public UILabel equipmentNum;
	public UILabel page;
	public UIGrid grid;
	public GameObject prev;
	public GameObject next;
	public GameObject pageCtrlGO;
	public UILabel noEquipTip;
	public Transform btnsAnchor;
	private bool _isMyEquip;
	private int _equipPageCount;//装备总页数
	int pageItemCount = 12;//每页装备个数
	int currentPageIndex;//当前第几页

	/// <summary>
	/// _oldPosition and _newPosition track the grid during a drag. _moveDistance sums the
	/// horizontal drag since the last release, and _originalPosition is where every tween returns.
	/// </summary>
	Vector3 _originalPosition;
	Vector3 _oldPosition;	
	Vector3 _newPosition;
	float _moveDistance;
	public float duration = 0.15f;//动画时间
	float distance = 120f;//切换页面移动滑动距离
	Vector3 RightV3;//右移到该点
	Vector3 LeftV3;//左移切换该点

	List<EquipModel> _equipModels;
	List<List<EquipModel>> _allEquipBeenPaged;//每页装备
	/// <summary>
	/// Filled only when showing the player's own equipment. Its keys are the peid values of items
	/// on the current page.
	/// </summary>
	Dictionary<int, MyEquipItemCtrl> _existItmDic;
	int _maxNum;
	EquipFilterCtrl _filterCtrl;
	List<MyEquipItemCtrl> _existItems;
	/// <summary>
	/// Handlers are attached only while enabled. Removing a new delegate in OnDisable works because
	/// delegates to the same method on the same instance compare equal.
	/// </summary>
	void OnEnable(){
		EquipFilterCtrl.onFilterResult+= new EquipFilterCtrl.OnFilterResult(OnFilterResult);
		EquipFilterCtrl.onBeforFilterResult+= new EquipFilterCtrl.OnBeforFilterResult(BeforeEquipFilter);
		EquipInfoCtrl.onNeedReload+= new EquipInfoCtrl.OnNeedReload(RefreshUIAfterDevelopEquip);
	}
	void OnDisable(){
		EquipFilterCtrl.onFilterResult-=new EquipFilterCtrl.OnFilterResult(OnFilterResult);
		EquipFilterCtrl.onBeforFilterResult-=new EquipFilterCtrl.OnBeforFilterResult(BeforeEquipFilter);
		EquipInfoCtrl.onNeedReload-= new EquipInfoCtrl.OnNeedReload(RefreshUIAfterDevelopEquip);
	}
	// Use this for initialization
	void Start () {
		GameObject gridGO = grid.gameObject;
		_originalPosition = gridGO.transform.localPosition;
		_oldPosition=_originalPosition;
		_newPosition=_originalPosition;
		// Pages slide 800 units to either side of the original grid position during a page change.
		RightV3 = new Vector3(_originalPosition.x+800f,_originalPosition.y,_originalPosition.z);
		LeftV3=new Vector3(_originalPosition.x-800f,_originalPosition.y,_originalPosition.z);
		// Drags and presses on the grid background feed the swipe logic. YieldChange wires each
		// new item the same way, so a swipe that starts over an item also moves the page.
		UIEventListener.Get(gridGO).onDrag = onDrag;
		UIEventListener.Get(gridGO).onPress = onPress;
	}
	// Update is called once per frame
	void Update () {
	
	}
	/// 显示
	public static MyEquipCtrl Show(Transform parent,bool isMyEquip,int addDepth=0)
	{
		GameObject equipCtrlGO=GameObject.Instantiate(Resources.Load("ScenePrefabs/Equipment/MyEquipment"))as GameObject;
		Transform t=equipCtrlGO.transform;
		t.parent=parent;
		t.localPosition=Vector3.zero;
		t.localScale=Vector3.one;
		Common.AddDepthOfChilds(equipCtrlGO,addDepth);
		MyEquipCtrl ctrl=equipCtrlGO.GetComponent<MyEquipCtrl>();
		ctrl.init(isMyEquip);
		return ctrl;
	}
	void init(bool isMyEquip)
	{
		_isMyEquip=isMyEquip;
		if(_existItmDic!=null)
		{
			_existItmDic.Clear();//字典
		}
		if(_allEquipBeenPaged==null)
		{
			_allEquipBeenPaged=new List<List<EquipModel>>();
		}else{
			_allEquipBeenPaged.Clear();
		}
		_filterCtrl=EquipFilterCtrl.Show(btnsAnchor,null,20,"Default",_isMyEquip,120f);//只有自己装备时才有筛选按钮和排序按钮
		if(_filterCtrl!=null){
			_filterCtrl.FilterResult();//显示默认的排序结果和筛选结果；
		}
		if(_isMyEquip)
		{
			// Capacity comes from the role's growth attributes for its level. A count over
			// capacity is wrapped in the NGUI color tags [ff0000] and [-] so it shows in red. This
			// reads _equipModels, which is only assigned in BeforeEquipFilter.
			_maxNum=(int)RoleData.GetGrowAttri(RoleData.Own().Lv,"equip_num");
			if(_equipModels.Count>_maxNum)
			{
				equipmentNum.text=Strings._(Strings.EquipNum)+":[ff0000]"+_equipModels.Count+"[-]"+"/"+ _maxNum;
			}else{
				equipmentNum.text=Strings._(Strings.EquipNum)+":"+_equipModels.Count+"/"+ _maxNum;
			}
		}else{
			equipmentNum.text=string.Empty;
		}
		ChangeOwnCardsContent(currentPageIndex);
	}
	void OnFilterResult(List<EquipModel> resultList)
	{
		Reload (resultList);
	}
	List<EquipModel> BeforeEquipFilter()
	{
		List<EquipModel> resultList=new List<EquipModel>();
		if(_isMyEquip)
		{
			resultList = EquipSystem.GetInstance().GetOwnListEquips();
			if(resultList.Count>_maxNum)
			{
				equipmentNum.text=Strings._(Strings.EquipNum)+":[ff0000]"+resultList.Count+"[-]"+"/"+ _maxNum;
			}else{
				equipmentNum.text=Strings._(Strings.EquipNum)+":"+resultList.Count+"/"+ _maxNum;
			}
		}else{
			List<EquipModel> list = EquipSystem.GetInstance().GetAllEquipsList;
			resultList.AddRange(list);
			// When not showing the player's own equipment, every entry is rebuilt as a five-star
			// model before display.
			resultList=changeToFiveStar(resultList);
			equipmentNum.text=string.Empty;
		}
		// The unfiltered source list is kept in _equipModels for the capacity count in init.
		_equipModels=resultList;
		return resultList;
	}
	public void Reload(List<EquipModel> allMyEquips)
	{
		// An empty or null list shows the tip. InitAllEquipInList still runs on it, so it must not
		// be null.
		if(allMyEquips==null||allMyEquips.Count==0)
		{
			noEquipTip.gameObject.SetActive(true);
			noEquipTip.text=Strings._(Strings.NoEquipTip);
		}else{
			noEquipTip.gameObject.SetActive(false);
		}
		InitAllEquipInList(allMyEquips);
		// Every reload returns to the first page.
		currentPageIndex=0;
		ChangeOwnCardsContent(currentPageIndex);
	}
	/// <summary>
	///把当前所有装备分成几页展示。
	/// </summary>
	void InitAllEquipInList(List<EquipModel> allEquipList)
	{
		int totalCardsCount = allEquipList.Count;//总数
		if(_allEquipBeenPaged==null)
		{
			_allEquipBeenPaged=new List<List<EquipModel>>();
		}else{
			_allEquipBeenPaged.Clear();
		}
		// For example, 25 items at 12 per page give ceil(2.08) = 3 pages, and 0 items give 0
		// pages.
		int cardPageCount=Mathf.CeilToInt(totalCardsCount/(float)pageItemCount);//总页数
		_equipPageCount=cardPageCount;
		for (int pageIndex=0; pageIndex<cardPageCount; pageIndex++) {
			
			List<EquipModel> pageCardList = new List<EquipModel>();
			for (int itemIndex = 0; itemIndex  < pageItemCount; itemIndex ++) {
				// i is one-based. pageIndex 1 covers i from 13 to 24, read from indexes 12 to 23,
				// and the last page stops early once i passes the total.
				int i=pageIndex*pageItemCount+itemIndex+1;
				if(i<=totalCardsCount)
				{
					pageCardList.Add(allEquipList[i-1]);
				}else{
					break;
				}
			}
			_allEquipBeenPaged.Add(pageCardList);
		}
	}
	void OnClickPrev()
	{
		if(currentPageIndex<=0)
		{
			return;
		}
		currentPageIndex--;
		ChangeOwnCardsContent(currentPageIndex);
	}
	void OnClickNext()
	{
		if(currentPageIndex>=_equipPageCount-1)
		{
			return;
		}
		currentPageIndex++;
		ChangeOwnCardsContent(currentPageIndex);
	}
	/// <summary>
	/// 换页
	/// </summary>
	void ChangeOwnCardsContent(int index) {
		
		// With no pages the pager is hidden, and pooled items are deactivated rather than
		// destroyed.
		if (_allEquipBeenPaged == null ||_equipPageCount ==0) {
			pageCtrlGO.SetActive(false); 
			if(_existItems!=null)
			{
				for (int i=0;i<_existItems.Count;i++) 
				{
					MyEquipItemCtrl itemCtrl=_existItems[i];
					itemCtrl.gameObject.SetActive(false);
				}
			}
			return;
		}
		pageCtrlGO.SetActive(true);
		// Arrows are hidden at the ends. With 3 pages, index 2 hides next and index 0 hides prev.
		if (index >= _equipPageCount - 1) {
			next.SetActive(false);
		} else { 
			next.SetActive(true);
		}
		if (index <= 0) {
			prev.SetActive(false);
		} else {
			prev.SetActive(true);
		}
		// Content changes run in a coroutine so the grid can be repositioned one frame after the
		// items change.
		StartCoroutine(YieldChange (index));
	}
	IEnumerator YieldChange(int index)
	{
		if(_existItmDic==null){
			_existItmDic=new Dictionary<int, MyEquipItemCtrl>();
		}else{
			_existItmDic.Clear();
		}
		List<EquipModel> currentList = _allEquipBeenPaged[index];//当前页的数据；
		Transform gridTrans = grid.transform;

		if(_existItems==null)
		{
			_existItems = new List<MyEquipItemCtrl>();
		}
		int existItemCount = _existItems.Count;
		int needCount = currentList.Count;

		// If the pool is smaller than the page, every pooled item is refreshed and the rest are
		// created and pooled. Otherwise the first needCount items are refreshed and the extras are
		// hidden. For example, with 12 pooled items and a last page of 5, items 0 to 4 show and
		// items 5 to 11 hide.
		if (existItemCount < needCount)
		{
			for (int i = 0; i < existItemCount; i++)
			{
				MyEquipItemCtrl item = _existItems[i];
				item.refresh(currentList[i],true,_isMyEquip);
				item.gameObject.SetActive(true);
				if(_isMyEquip)
				{
					// Dictionary.Add throws on a repeated key, so peids on one page must be
					// distinct.
					_existItmDic.Add(currentList[i].peid,item);
				}
			}
			for (int i = existItemCount; i < needCount; i++)
			{
				MyEquipItemCtrl item = MyEquipItemCtrl.Show(this, gridTrans, currentList[i],_isMyEquip, i);
				UIEventListener.Get(item.equipGO).onDrag = onDrag;
				UIEventListener.Get(item.equipGO).onPress = onPress;
				_existItems.Add(item);//装备ｉｔｅｍ列表
				if(_isMyEquip)
				{
					_existItmDic.Add(currentList[i].peid,item);
				}
			}
		}
		else
		{
			for (int i = 0; i < needCount; i++)
			{
				MyEquipItemCtrl item = _existItems[i];
				item.refresh(currentList[i],true,_isMyEquip);
				item.gameObject.SetActive(true);
				if(_isMyEquip)
				{
					_existItmDic.Add(currentList[i].peid,item);
				}
			}
			for (int i = needCount; i < existItemCount; i++)
			{
				MyEquipItemCtrl item = _existItems[i];
				item.gameObject.SetActive(false);
			}
		}
		// Waits one frame before the grid is repositioned.
		yield return 0;
		grid.repositionNow=true;
		// Clamps the index so the label never shows a page past the last. With 3 pages, an index
		// of 3 becomes 2.
		if(currentPageIndex+1>_equipPageCount)
		{
			currentPageIndex=_equipPageCount-1;
		}
		// The label shows a one-based page number, for example 2/3.
		page.text=(currentPageIndex+1)+"/"+_equipPageCount;
	}
	/// <summary>
	/// 培育后刷新界面
	/// </summary>
	void RefreshUIAfterDevelopEquip(EquipModel beDevelopequip,List<EquipModel> usedMaterialEquips)
	{
		if (_existItmDic == null)
		{
			return;
		}
		if (_existItmDic.ContainsKey(beDevelopequip.peid))
		{
			// Only a developed equipment that is on the current page is redrawn.
			_existItmDic[beDevelopequip.peid].refresh(beDevelopequip,true,true);
		}
		if(usedMaterialEquips==null)
		{
			return;
		}
		List<EquipModel> equips=EquipSystem.GetInstance().GetOwnListEquips();
		for (int i = 0; i < usedMaterialEquips.Count; i++) 
		{
			EquipModel em=usedMaterialEquips[i];
			if(em!=null)
			{
				if (_existItmDic.ContainsKey(em.peid))
				{
					// Consumed material equipment is hidden on the current page but not removed
					// from the paged lists, so it stays there until the next reload.
					_existItmDic[em.peid].gameObject.SetActive(false);
				}
			}
		}
		grid.Reposition();
	}
	List<EquipModel> changeToFiveStar(List<EquipModel> equips)
	{
		List<EquipModel> models=new List<EquipModel>();
		for (int i = 0; i < equips.Count; i++) {
			// The new model keeps equipId, jueXingTime and the three melt fields. The first
			// argument is fixed at 0 and the star count at 5.
			EquipModel model=new EquipModel().InitPlayerEquipWithInfo(0,equips[i].equipId,5,equips[i].jueXingTime,equips[i].melt_violeSoul,equips[i].melt_tongqian,equips[i].melt_soul);
			models.Add(model);
		}
		return models;
	}
	/// <summary>
	/// The grid follows each horizontal drag delta, and the delta is added to the running swipe
	/// distance.
	/// </summary>
	void onDrag(GameObject go,Vector2 delta){
		_moveDistance+=delta.x;
		_newPosition.x=_oldPosition.x+delta.x;
		grid.transform.localPosition=_newPosition;
		_oldPosition=_newPosition;
	}
	Vector3 _press;
	bool _isMoveToleft;
	/// <summary>
	/// On release, a total drag of more than 120 units to the right moves to the previous page.
	/// More than 120 to the left moves to the next page, and anything shorter springs back.
	/// _moveDistance is then cleared for the next gesture.
	/// </summary>
	void onPress(GameObject go,bool isPressed){
		if(isPressed){
			_press=Input.mousePosition;
		}else{
			if(_moveDistance>distance){
				_isMoveToleft=false;
				move();
			}else if(_moveDistance<-distance){
				_isMoveToleft=true;
				move();
			}else {
				moveToBack();
			}
			_moveDistance=0f;
		}
	}
	void onDrop(GameObject go,GameObject draggedObject){
		Debug.LogError("onDrop");
	}
	
	/// <summary>
	/// At the first or last page a swipe only springs back. Otherwise the page index changes first,
	/// and the grid tweens off screen to the side the swipe went.
	/// </summary>
	void move(){
		if(_isMoveToleft){
			if(isAtRight()){
				moveToBack();
			}else{
				// Once the grid reaches LeftV3, OnFinished loads the next page.
				currentPageIndex+=1;
				(TweenPosition.Begin(grid.gameObject,duration,LeftV3)).onFinished=OnFinished;
			}
		}else{
			if(isAtLeft()){
				moveToBack();
			}else{
				// Once the grid reaches RightV3, OnFinished loads the previous page.
				currentPageIndex-=1;
				(TweenPosition.Begin(grid.gameObject,duration,RightV3)).onFinished=OnFinished;
			}
		}
	}
	void moveToBack(){
		TweenPosition.Begin(grid.gameObject,duration,_originalPosition);
		// The position trackers reset immediately, so the next drag starts from the original spot
		// even while the tween runs.
		_newPosition=_originalPosition;
		_oldPosition=_originalPosition;
	}
	/// <summary>
	/// After the slide-out, the new page is loaded, and the grid jumps to the opposite side and
	/// tweens back to the original position. A leftward swipe therefore brings the new page in from
	/// the right.
	/// </summary>
	void OnFinished(UITweener tween){
		ChangeOwnCardsContent(currentPageIndex);
		if(_isMoveToleft){
			grid.transform.localPosition=RightV3;	
		}else{
			grid.transform.localPosition=LeftV3;	
		}
		moveToBack();
	}
	bool isAtLeft(){
		if(currentPageIndex==0){ 
			return true;
		}
		return false;
	}
	bool isAtRight(){
		if(currentPageIndex==_equipPageCount-1){
			return true;
		}
		return false;
	}
}
