/*
 * Builds the equipment filter bar and applies its filters to a list of equipment. Show
 * instantiates the anchor prefab, and init creates type, rarity and property filters, appends any
 * extra filter data and spawns one button per filter. Any button change reruns FilterResult.
 * FilterResult fetches the source list from the static onBeforFilterResult, then runs the named
 * method of each filter that has one over the shared orignalEquips field. It optionally reverses
 * the list and hands the result to the static onFilterResult. Both callbacks are static, so every
 * instance shares them.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipFilterCtrl : MonoBehaviour {
	public delegate void OnFilterResult(List<EquipModel> resultList);
	public delegate List<EquipModel> OnBeforFilterResult();
	/// <summary>
	/// Receives the filtered list; it is called with an empty list when the source callback returns
	/// null.
	/// </summary>
	public static OnFilterResult onFilterResult;
	/// <summary>
	/// Supplies the unfiltered source list at the start of each FilterResult run.
	/// </summary>
	public static OnBeforFilterResult onBeforFilterResult;
	public CardGroupModel group;
	public UIGrid btnAnchor;
	private List<EquipFilterData> _currFilterDatas;
	/// <summary>
	/// Working list that each filter method reads and replaces in turn during FilterResult.
	/// </summary>
	private List<EquipModel> orignalEquips = new List<EquipModel>();
	/// <summary>
	/// When false, the finished list is reversed, turning the descending stat and rarity orders
	/// into ascending ones.
	/// </summary>
	private bool _isSortByPropertyDesc = true;
	/// <summary>
	/// Single choose frame shared by all buttons of this bar; it is created lazily by the first
	/// button click.
	/// </summary>
	public EquipFilterChooseFrameCtrl FrameCtrl;

	private void Start() 
	{
	}
	
	private void Update() 
	{
	}

	public static EquipFilterCtrl Show(Transform parent,List<EquipFilterData> addData,int addDepth,string layer = Common.LAYER_DEFAULT_NAME,bool isSortByPropertyDesc = true,float btnGridCellWidth = 120){
		GameObject go = Object.Instantiate(Resources.Load("ScenePrefabs/Equipment/EquipFilterAnchor")) as GameObject;
		Transform goTrans = go.transform;
		Common.ChangeLayerTo(goTrans,layer);
		goTrans.parent = parent;
		goTrans.localPosition = Vector3.zero;
		goTrans.localScale = Vector3.one;
		Common.AddDepthOfChilds(go, addDepth);
		EquipFilterCtrl filterCtrl = go.GetComponent<EquipFilterCtrl>();
		filterCtrl.init(addData,addDepth,layer,isSortByPropertyDesc,btnGridCellWidth);
		return filterCtrl;
	}
	private void init(List<EquipFilterData> addData,int addDepth,string layer,bool isSortByPropertyDesc = true,float btnGridCellWidth = 120){
		this._currFilterDatas = new List<EquipFilterData>();
		this._isSortByPropertyDesc = isSortByPropertyDesc;
		Dictionary<int,string> defaultTypeDic = new Dictionary<int, string>();
		EquipHelper helper = EquipHelper.GetInstance();
		defaultTypeDic = new Dictionary<int, string>();
		foreach(KeyValuePair<int,string> dic in helper.DicAllType){
			defaultTypeDic[dic.Key] = dic.Value;
		}
		// Key 0 is set after copying the helper's types, so the "all" entry wins over any type key
		// 0.
		defaultTypeDic[0] = Strings._(Strings.EquipALl,true);
		EquipFilterData typeFilterData = new EquipFilterData(2,0,Strings._(Strings.EquipTypeTitle,true),
		                                                     defaultTypeDic,"FilterByType");
		
		
		Dictionary<int,string> defaultRarityDic = new Dictionary<int, string>();
		// Here key 0 is set before the copy, so a rarity key 0 from the helper would replace the
		// "all" entry.
		defaultRarityDic[0] = Strings._(Strings.EquipALl,true);
		foreach(KeyValuePair<int,string> dic in helper.DicAllRarity){
			defaultRarityDic[dic.Key] = dic.Value;
		}
		EquipFilterData rarityFilterData = new EquipFilterData(3,0,Strings._(Strings.EquipRarity,true),
		                                                       defaultRarityDic,"FilterByRarity");
		
		Dictionary<int,string> defaultPropertyDic = new Dictionary<int, string>();
		foreach(KeyValuePair<int,string> dic in helper.DicAllPropertys){
			defaultPropertyDic[dic.Key] = dic.Value;
		}
		defaultPropertyDic[0] = Strings._(Strings.EquipALl,true);
		// The first argument is the filter id, used to name its button; the last is the method
		// that FilterResult starts by name.
		EquipFilterData propertyFilterData = new EquipFilterData(1,0,Strings._(Strings.EquipProperty,true),
		                                                         defaultPropertyDic,"FilterByProperty");
		this._currFilterDatas.Add(typeFilterData);
		this._currFilterDatas.Add(rarityFilterData);
		this._currFilterDatas.Add(propertyFilterData);
		
		if(addData != null){
			this._currFilterDatas.AddRange(addData);
		}

		this.btnAnchor.cellWidth = btnGridCellWidth;
		Transform btnAnchorTrans = this.btnAnchor.transform;
		for(int i = 0;i < this._currFilterDatas.Count;i++){
			// The chosen value is ignored here: the button has already stored it in the shared
			// data, and FilterResult rereads every filter's value.
			EquipFilterBtnCtrl.Show(btnAnchorTrans,this,this._currFilterDatas[i],addDepth,layer,new CallBackInt(
				(int filterValue)=>{
				this.FilterResult();
			}));
		}
		this.btnAnchor.Reposition();
	}
	public void FilterResult(){
		// With no source callback, the cleared list is what gets filtered, so the result is empty.
		orignalEquips.Clear();
		if(onBeforFilterResult != null){
			// When earlier filters leave it unreplaced, sorting, reordering and Reverse act
			// directly on the list this callback returned.
			orignalEquips = onBeforFilterResult();
		}
		if(orignalEquips == null){
			orignalEquips = new List<EquipModel>();
			if(onFilterResult != null){
				onFilterResult(orignalEquips);
			}
		}else{
			for(int i = 0;i < this._currFilterDatas.Count;i++){
				EquipFilterData data = this._currFilterDatas[i];
				string methodName = data.filterMethodName;
				if(!string.IsNullOrEmpty(methodName)){
					// Runs each filter by its method name with its current value. Every method
					// narrows or reorders orignalEquips, so the order of _currFilterDatas (type,
					// rarity, property, then added entries) decides which list each one sees.
					StartCoroutine(data.filterMethodName,data.currfilterValue);
				}
			}
			if(!this._isSortByPropertyDesc){
				orignalEquips.Reverse();
			}
			if(onFilterResult != null){
				onFilterResult(orignalEquips);
			}
		}
	}
	/// <summary>
	/// Value 0 means "all" and leaves the list untouched. Otherwise the filter keeps only equips
	/// whose typeInfo.type equals the value, dropping null equips and those without type info.
	/// </summary>
	private void FilterByType(int filterValue){
		if(filterValue == 0){
			return;
		}
		List<EquipModel> afterFilterResult = new List<EquipModel>();
		for(int i = 0 ;i < orignalEquips.Count;i++){
			EquipModel equip = orignalEquips[i];
			if(equip != null){
				EquipTypeInfo typeInfo = equip.typeInfo;
				if(typeInfo != null){
					if(typeInfo.type == filterValue){
						afterFilterResult.Add(equip);
					}
				}
			}
		}
		orignalEquips = afterFilterResult;
	}
	/// <summary>
	/// Same rule as FilterByType, matched against rarityInfo.rarity.
	/// </summary>
	private void FilterByRarity(int filterValue){
		if(filterValue == 0){
			return;
		}
		List<EquipModel> afterFilterResult = new List<EquipModel>();
		for(int i = 0 ;i < orignalEquips.Count;i++){
			EquipModel equip = orignalEquips[i];
			if(equip != null){
				EquipRarityInfo rarityInfo = equip.rarityInfo;
				if(rarityInfo != null){
					if(rarityInfo.rarity == filterValue){
						afterFilterResult.Add(equip);
					}
				}
			}
		}
		orignalEquips = afterFilterResult;
	}
	private void FilterByProperty(int filterValue){
		// The rarity, type and id order is applied even for value 0, so "all" still returns a
		// sorted list.
		orignalEquips.Sort(sortByRarityAndName);
		if(filterValue == 0){
			return;
		}
		List<EquipModel> afterFilterResult = new List<EquipModel>();
		for(int i = 0 ;i < orignalEquips.Count;i++){
			EquipModel equip = orignalEquips[i];
			if(equip != null){
				Dictionary<int,float> propertys = equip.GetPropertyInfoDic;
				// Keeps only equips with a positive value for the chosen property key; for
				// example, key 3 keeps equips whose entry 3 is above 0.
				if(propertys.ContainsKey(filterValue) && propertys[filterValue] > 0){
					afterFilterResult.Add(equip);
				}
			}
		}

		// Keys 1 to 15 each pick a descending comparator on the matching stat, and any other key
		// keeps the rarity order. List.Sort is not stable, so equips with equal stats need not
		// stay in rarity order.
		switch(filterValue){
		case 1:
			afterFilterResult.Sort(this.sortByForce);
			break;
		case 2:
			afterFilterResult.Sort(this.sortByIntel);
			break;
		case 3:
			afterFilterResult.Sort(this.sortByHp);
			break;
		case 4:
			afterFilterResult.Sort(this.sortByAtkSpeed);
			break;
		case 5:
			afterFilterResult.Sort(this.sortByArmor);
			break;
		case 6:
			afterFilterResult.Sort(this.sortByArmorChuanTou);
			break;
		case 7:
			afterFilterResult.Sort(this.sortBySkillArmor);
			break;
		case 8:
			afterFilterResult.Sort(this.sortBySkillChuanTou);
			break;
		case 9:
			afterFilterResult.Sort(this.sortCriticalRate);
			break;
		case 10:
			afterFilterResult.Sort(this.sortByCriticalPer);
			break;
		case 11:
			afterFilterResult.Sort(this.sortByTenacity);
			break;
		case 12:
			afterFilterResult.Sort(this.sortByHiteRate);
			break;
		case 13:
			afterFilterResult.Sort(this.sortByHideRate);
			break;
		case 14:
			afterFilterResult.Sort(this.sortByMoveSpeed);
			break;
		case 15:
			afterFilterResult.Sort(this.sortByAtkDistence);
			break;
		}
		orignalEquips = afterFilterResult;
	}
	/// <summary>
	/// Every comparator below returns -1 when a is larger, so sorting puts the highest value first.
	/// </summary>
	private int sortByForce(EquipModel a,EquipModel b){
		return a.force > b.force ? -1 : a.force < b.force ? 1 : 0;
	}
	private int sortByIntel(EquipModel a,EquipModel b){
		return a.intel > b.intel ? -1 : a.intel < b.intel ? 1 : 0;
	}
	private int sortByHp(EquipModel a,EquipModel b){
		return a.hp > b.hp ? -1 : a.hp < b.hp ? 1 : 0;
	}
	private int sortByArmor(EquipModel a,EquipModel b){
		return a.armor > b.armor ? -1 : a.armor < b.armor ? 1 : 0;
	}
	private int sortBySkillArmor(EquipModel a,EquipModel b){
		return a.skillArmor > b.skillArmor ? -1 : a.skillArmor < b.skillArmor ? 1 : 0;
	}
	private int sortByArmorChuanTou(EquipModel a,EquipModel b){
		return a.armor_chuantou > b.armor_chuantou ? -1 : a.armor_chuantou < b.armor_chuantou ? 1 : 0;
	}
	private int sortBySkillChuanTou(EquipModel a,EquipModel b){
		return a.skill_chuantou > b.skill_chuantou ? -1 : a.skill_chuantou < b.skill_chuantou ? 1 : 0;
	}
	private int sortByAtkSpeed(EquipModel a,EquipModel b){
		return a.atkSpeed > b.atkSpeed ? -1 : a.atkSpeed < b.atkSpeed ? 1 : 0;
	}
	private int sortCriticalRate(EquipModel a,EquipModel b){
		return a.criticalRate > b.criticalRate ? -1 : a.criticalRate < b.criticalRate ? 1 : 0;
	}
	private int sortByCriticalPer(EquipModel a,EquipModel b){
		return a.criticalPer > b.criticalPer ? -1 : a.criticalPer < b.criticalPer ? 1 : 0;
	}
	private int sortByTenacity(EquipModel a,EquipModel b){
		return a.tenacity > b.tenacity ? -1 : a.tenacity < b.tenacity ? 1 : 0;
	}
	private int sortByHiteRate(EquipModel a,EquipModel b){
		return a.hiteRate > b.hiteRate ? -1 : a.hiteRate < b.hiteRate ? 1 : 0;
	}
	private int sortByHideRate(EquipModel a,EquipModel b){
		return a.hideRate > b.hideRate ? -1 : a.hideRate < b.hideRate ? 1 : 0;
	}
	private int sortByMoveSpeed(EquipModel a,EquipModel b){
		return a.moveSpeed > b.moveSpeed ? -1 : a.moveSpeed < b.moveSpeed ? 1 : 0;
	}
	private int sortByAtkDistence(EquipModel a,EquipModel b){
		return a.atkDistance > b.atkDistance ? -1 : a.atkDistance < b.atkDistance ? 1 : 0;
	}
	/// <summary>
	/// Orders by rarity, then equipType, then equipId, each descending; for equal rarity, type 2
	/// comes before type 1.
	/// </summary>
	public static int sortByRarityAndName(EquipModel a,EquipModel b){
		return a.rarity > b.rarity ? -1 : a.rarity < b.rarity ? 1 : a.equipType > b.equipType ? -1 : a.equipType < b.equipType ? 1 : a.equipId > b.equipId ? -1 : a.equipId < b.equipId ? 1 : 0;
	}
	private void FilterByUseStatus(int filterValue){
		// Copy of the group's equipped map from equip to card; it stays empty when group is null.
		Dictionary<EquipModel, CardModel> dic = new Dictionary<EquipModel, CardModel>();
		if(group != null){
			Dictionary<EquipModel, CardModel>.Enumerator enumerator = group.dicEquips.GetEnumerator();
			while(enumerator.MoveNext()){
				dic[enumerator.Current.Key] = enumerator.Current.Value;
			}
		}
		List<EquipModel> usedList = new List<EquipModel>();
		for(int i = 0;i < orignalEquips.Count;i++){
			EquipModel equip = orignalEquips[i];
			if(equip != null && dic.ContainsKey(equip)){
				usedList.Add(equip);
			}
		}
		// Moves equipped items to the end while keeping their relative order, so even value 0
		// lists unequipped items first.
		for(int i = 0;i < usedList.Count;i++){
			orignalEquips.Remove(usedList[i]);
			orignalEquips.Add(usedList[i]);
		}
		if(filterValue == 0){
			return;
		}
		if(group == null){
			return;
		}
		List<EquipModel> afterFilterResult = new List<EquipModel>();
		for(int i = 0;i < orignalEquips.Count;i++){
			EquipModel equip = orignalEquips[i];
			if(equip != null){
				// Value 1 keeps equipped items, value 2 keeps unequipped ones, and any other value
				// yields an empty list. Removing the key on a match means an equip listed twice is
				// kept only once.
				if(filterValue == 1){
					if(dic.ContainsKey(equip)){
						dic.Remove(equip);
						afterFilterResult.Add(equip);
					}
				}else if(filterValue == 2){
					if(!dic.ContainsKey(equip)){
						afterFilterResult.Add(equip);
					}
				}
			}
		}
		orignalEquips = afterFilterResult;
	}
}
