/**
 * 装备系统
 * */
using System.Collections.Generic;

public class EquipSystem {
	
		// 私有化单例引用
		private static EquipSystem _equipSystem;
	
		// 保存装备信息的Dictionary
		private static Dictionary<int, EquipModel> _dicOwnEquips;
		
		//轮回ID对应的装备列表
		private Dictionary<int, List<EquipModel>> _rebirthToEquipsDic;
	
		//所有的装备提示列表
		private Dictionary<int, EquipModel> _dicAllEquips;
	
		/// <summary>
		/// Holds one model for every config row with at least seven columns, including ids above
		/// 10000 that _dicAllEquips leaves out. It is replaced as a whole at the end of
		/// GetAllEquipRebirthToModelsInfo.
		/// </summary>
		private List<EquipModel> _allEquipsList;
	
		//当前拖动的武将ID（没有武将，则为0）
		private static int _currentDragPCID = 0;
	
		//装备表
		private Dictionary<string, object> _dicEquipment;
	
		/// <summary>
		/// The three collections must exist and the equipment table must be loaded before
		/// GetAllEquipRebirthToModelsInfo runs, since that method clears _dicAllEquips and reads
		/// _dicEquipment. Because _dicOwnEquips is static, each new instance replaces the
		/// owned-equipment map shared by all instances.
		/// </summary>
		public EquipSystem() {
		
			_dicOwnEquips = new Dictionary<int, EquipModel>();
			_dicAllEquips = new Dictionary<int, EquipModel>();
			_allEquipsList = new List<EquipModel>();
			
			// If the data is missing or is not a string-keyed dictionary, the cast yields null and
			// the config maps stay empty.
			_dicEquipment = DataService.GetData("equipment.json") as Dictionary<string, object>;	
			
			//初始化所有装备的
			GetAllEquipRebirthToModelsInfo();
		}
		
		public Dictionary<int, EquipModel> DicOwnEquips {
			get {
				return _dicOwnEquips;
			}
		}
	
		public Dictionary<int, List<EquipModel>> RebirthToEquipsDic {
			get {
				return _rebirthToEquipsDic;
			}
		}
	
		public Dictionary<int, EquipModel> DicAllEquips {
			get {
				return _dicAllEquips;
			}
		}
	
		public List<EquipModel> GetAllEquipsList {
			get {
				return _allEquipsList;
			}
		}
	
	
	/**
	 * 服从器人的信息，更新我的装备信息
	 * @param lst 返回来的装备信息
	 * 
	 * */
	public void UpdateDicOwnEquipMents( List<object> lst ){
		// Clearing first makes each server list a full replacement. A null list leaves no owned
		// equipment, and a repeated peid keeps the later entry.
		_dicOwnEquips.Clear();
		
		if (null != lst) {
			for (int i=0; i<lst.Count; ++i) {
				EquipModel ePlayer = new EquipModel().InitPlayerEquipWithNetString(lst[i].ToString());
				_dicOwnEquips[ePlayer.peid] = ePlayer;
			}	
		}
	}

	/**
	 * 初始化所有装备的回收及轮回
	 * 且为服务器的装备模型是否含有轮回至进行赋值操作
	 * 
	 * */
	private void GetAllEquipRebirthToModelsInfo(){
		// _dicAllEquips is cleared and the rebirth map recreated, but _allEquipsList is only
		// swapped at the end. An empty table therefore returns early and leaves the previous list
		// in place.
		_dicAllEquips.Clear();
		_rebirthToEquipsDic = new Dictionary<int, List<EquipModel>>();
		
		if (null == _dicEquipment || _dicEquipment.Count ==0) {
			return;
		}

		List<EquipModel> tempAllEquips = new List<EquipModel>();
		foreach(KeyValuePair<string, object> kvp in _dicEquipment){
			List<object> lstDetailEquipInfo = kvp.Value as List<object>;			
			
			// Each value must be a list. Rows with fewer than seven columns are skipped and appear
			// in none of the collections, because column 6 holds the rebirth target id.
			if (lstDetailEquipInfo.Count < 7) {
				continue;
			}
			
			string toRebirthstr = lstDetailEquipInfo[6].ToString();
			// Keys must be decimal integer strings, or int.Parse throws.
			int eqId = int.Parse(kvp.Key);
			EquipModel eqTemp = new EquipModel().InitEquipByEquipId(eqId,false);
			
			tempAllEquips.Add(eqTemp);

			//取出镇符编号小等于1万的镇符，放入所有装备字典
			if (eqId <= 10000) {
				_dicAllEquips[eqId] = eqTemp;
			}

			// An empty value or "0" means the equipment has no rebirth target.
			if (string.IsNullOrEmpty(toRebirthstr) || "0" == toRebirthstr) {
				continue; //继续字典循环，取出下一条装备信息
			}
			
			// The map groups each equipment under the id in its column 6, so the key is the target
			// and the list holds the sources.
			int rbId = int.Parse(toRebirthstr);
			
			//存在这个轮回至
			if (_rebirthToEquipsDic.ContainsKey(rbId)) {
				_rebirthToEquipsDic[rbId].Add(eqTemp);
			}else{
				List<EquipModel> lstTemp = new List<EquipModel>();
				lstTemp.Add(eqTemp);
				_rebirthToEquipsDic[rbId] = lstTemp;
			}
		}
		
		//赋值rebirthToModels
		for (int i=0; i<tempAllEquips.Count; ++i) {
			// Each model gets the list keyed by its own id, that is, the equipments whose column 6
			// points at it. Example: if row 2001 has "1001" in column 6, the map holds 1001 ->
			// [model 2001], and model 1001's rebirthToModels is that same list. Models that no row
			// points at get null.
			tempAllEquips[i].rebirthToModels = _rebirthToEquipsDic.ContainsKey(tempAllEquips[i].equipId) ? _rebirthToEquipsDic[tempAllEquips[i].equipId] : null;
		}
		
		_allEquipsList = tempAllEquips;
		
	}

	/**
	 * 得到装备回收模型列表
	 * @param equipId 装备ID
	 * 
	 * */
	public List<EquipModel> GetRebirthModelListByEquipId(int equipId){
		List<EquipModel> lstRtn = new List<EquipModel>();
		// A miss returns a new empty list. A hit returns the shared list from the map, which is
		// the same object stored in that model's rebirthToModels, so adding to it changes both.
		if (null == _rebirthToEquipsDic || _rebirthToEquipsDic.Count == 0 || !_rebirthToEquipsDic.ContainsKey(equipId)) {
			return lstRtn;
		}
		return _rebirthToEquipsDic[equipId];
	}

	/**
	 * 单例
	 * */
	public static EquipSystem GetInstance() {
		if (_equipSystem == null) {
			_equipSystem = new EquipSystem();
		}
		
		return _equipSystem;
	}
	
		
	/**
	 * 重置静态数据
	 **/
	public static void Reset(){
		// Only these static values are reset; the cached instance and its dictionaries stay as
		// they are.
		EquipModel.Reset();
		hasInit = false;
	}
		
		
	/**
	 * 添加一个装备到装备库
	 * @param eq 将要添加的装备
	 * **/
	public void AddOwnEquip( EquipModel eq ){
		if (null == eq) {
			UnityEngine.Debug.LogError("err! eq == null");
			return;
		}
		// HasNewEquip and UnNewAllEquip read this flag and the model mark. An existing entry with
		// the same peid is overwritten.
		eq.isNewEquip = true;
		_hasNewEquip = true;
		_dicOwnEquips[eq.peid] = eq;
	}
		
	/**
	 * 从装备库中剔除掉某个装备
	 * @param peid 要剔除掉装备的peid
	 * **/
	public void RemoveOwnEquipByPCId( int peid ){
		// Going through GetOwnEquipByPCId makes peid 0 or an unknown peid a no-op.
		EquipModel med = GetOwnEquipByPCId( peid );
		if(med != null){
			_dicOwnEquips.Remove( med.peid );
		}
	}
		
		
	/**
	 * 得到所有装备
	 * @return List<EquipModel>
	 * **/
	public List<EquipModel> GetOwnListEquips() {

		// Returns a new list in dictionary enumeration order, so callers may change it without
		// touching _dicOwnEquips.
		List<EquipModel> tempList = new List<EquipModel>();
		foreach (KeyValuePair<int,EquipModel> kvp in _dicOwnEquips) {
			tempList.Add( kvp.Value );
		}
		
		return tempList; 
	}

	/**
	 * 从所有装备中根据装备的peid得到装备模型
	 * @param peid 装备的peid
	 * @return 返回装备模型
	 * 
	 * */
	public EquipModel GetOwnEquipByPCId( int peid ){
		if (0 == peid) {
			return null;
		}
		
		if (_dicOwnEquips.ContainsKey(peid)) {
			return _dicOwnEquips[peid];
		}else{
			return null;
		}
	}

	/**
	 * 得到除了在当前卡组中的所有装备
	 * 除了他们已经已经被使用
	 * @param tempGroupCards 临时的卡组，若为null，则为currentGroup
	 * 
	 * */
	public List<EquipModel> GetOwnEquipsExceptCurrentCardListUsed(CardGroupModel tempGroupCards) {
		// If CurrentCardList is also null, isEquipExistInCardList returns false for each item and
		// every owned equipment is returned.
		if (null == tempGroupCards) {
			tempGroupCards = CardSystem.GetInstance().CurrentCardList;
		}

		List<EquipModel> tempList = new List<EquipModel>();
		foreach (KeyValuePair<int,EquipModel> kvp in _dicOwnEquips) {
			EquipModel eq = kvp.Value;
			if (!isEquipExistInCardList(eq,tempGroupCards) ) {
				//不存在使用
				tempList.Add( eq );
			}
		}
		
		return tempList; 
	}

	/**
	 * 得到除了在列表中的所有装备
	 * @param exceptList 要排除掉的装备模型列表
	 * 
	 * */
	public List<EquipModel> GetOwnEquipExceptList(List<EquipModel> exceptList) {
		if (null == exceptList) {
			return GetOwnListEquips();
		}

		List<EquipModel> tempList = new List<EquipModel>();
		foreach (KeyValuePair<int,EquipModel> kvp in _dicOwnEquips) {
			EquipModel eqCurt = kvp.Value;
			bool isExsitInList = false;
			foreach(EquipModel eqTemp in exceptList){
				// Matching is by peid, so only those exact instances are dropped. Null entries in
				// exceptList are ignored, and the cost is the owned count times the list length.
				if (null != eqTemp && eqTemp.peid == eqCurt.peid) {
					isExsitInList = true;
					break;
				}
			}
			
			if (!isExsitInList ) {
				//不存在使用
				tempList.Add( eqCurt );
			}
		}
		
		return tempList; 
	}


	

	/**
	 * 根据装备ID得到当前带了某装备ID列表
	 * @param exceptList 要排除掉的装备列表
	 * */
	public List<EquipModel> GetOwnEquipsExceptListByEquipId(List<EquipModel> exceptList) {
		if (null == exceptList) {
			return GetOwnListEquips();
		}

		List<EquipModel> tempList = new List<EquipModel>();
		foreach (KeyValuePair<int,EquipModel> kvp in _dicOwnEquips) {
			EquipModel eqCurt = kvp.Value;
			bool isExsitInList = false;
			foreach(EquipModel eqTemp in exceptList){
				// Matching is by equipId rather than peid, so one entry removes every owned copy
				// of that kind. Example: an exceptList holding one model with equipId 1001 drops
				// all owned models with equipId 1001.
				if (null != eqTemp && eqTemp.equipId == eqCurt.equipId) {
					isExsitInList = true;
					break;
				}
			}
			
			if (!isExsitInList ) {
				//不存在使用
				tempList.Add( eqCurt );
			}
		}
		
		return tempList; 
	}
	
	
	/**
	 * 得到副将对于主将的属性加成（这个功能似乎现在都弃用了！！！）
	 * @param fujiang 辅
	 * @param fujiangIndex 辅将右方枚举
	 * @return 辅将对主将的属性加成
	 * **/
	public static float GetFujiangAttri(EquipModel fujiang, FujiangCtrlItemEnum fujiangIndex ){

		return 0.5f;
	}
	
	

	/**
	 * 得到副将对于主将的属性加成描述
	 * @param zhujiang 主将
	 * @param fujiang 辅
	 * @param fujiangIndex 辅将右方枚举
	 * @return 辅将对主将的属性描述
	 * **/
	public static string GetFujiangAttriDesc(EquipModel zhujiang, EquipModel fujiang, FujiangCtrlItemEnum fujiangIndex ){

		return "dev";
	}
	

	
	//得到辅将对于主将团队加成
	private static float fj0Atk = 0f;
	private static float fj0Hp = 0f;
	private static float fj1 = 0f;
	private static float fj2 = 0f;
	private static float fj3_1 = 0f;//该服将兄弟个数
	private static float fj3_2 = 0f;//其他兄弟个数
	private static float fj_yuanfen = -1f;
	
	private static bool hasInit = false;

	/// <summary>
	/// Only AddOwnEquip sets this flag; replacing the owned list through UpdateDicOwnEquipMents
	/// does not.
	/// </summary>
	private bool _hasNewEquip;
	public bool HasNewEquip{
		get { return _hasNewEquip; }
	}
	//不使用新装备
	public void UnNewAllEquip(){
		// Because of this early return, isNewEquip marks are cleared only while _hasNewEquip is
		// set, and only AddOwnEquip sets it.
		if(!_hasNewEquip)
			return;
		
		_hasNewEquip = false;
		foreach(KeyValuePair<int,EquipModel> kv in _dicOwnEquips){
			if(kv.Value != null){
				kv.Value.isNewEquip = false;
			}
		}
	}
		
	/**
	 * 得到在阵容中的装备列表
	 * @param group 卡组
	 * @param includeNull 是否在结果中包含空值，默认为false
	 * @return List<EquipModel>装备列表
	 * */
	public List<EquipModel> GetEquipsInGroup(CardGroupModel group, bool includeNull = false) {
		List<EquipModel> equips = new List<EquipModel>();

		if (null == group) {
			UnityEngine.Debug.LogError("group == null");
			return equips;
		}

		Dictionary<CardModel, EquipModel[]> dicGroupEquip = group.dicGroupEquip;

		foreach(KeyValuePair<CardModel, EquipModel[]> kvp in dicGroupEquip){
			// Cards with a null key or a null equipment array are skipped, and null slots inside
			// an array are left out of the result.
			if (null == kvp.Key || null == kvp.Value) {
				continue;
			}
			EquipModel[] tempEquips = kvp.Value;
			for(int i=0; i<tempEquips.Length; ++i){
				//从卡牌中拿出装备来
				if (null != tempEquips[i]) {
					equips.Add(tempEquips[i]);
				}
			}
		}

		return equips;
	}
	
	/**
	 * 得到所有阵容中的装备列表，不包括null
	 * @return List<EquipModel>装备列表
	 * */
	public List<EquipModel> GetEquipsInAllGroup(){
		List<EquipModel> equips = new List<EquipModel>();
		
		List<CardGroupModel> groups = CardSystem.GetInstance().OwnCardLists;
		
		// The lists from each group are concatenated as returned, and nothing is removed across
		// groups.
		for(int i=0;i<groups.Count;i++){
			equips.AddRange(groups[i].GetEquipModelList());
		}
		
		return equips;
	}
	
	
	public List<EquipModel> GetHomonymEquips(EquipModel cm) {
		List<EquipModel> cmList = new List<EquipModel>();
		foreach (KeyValuePair<int,EquipModel> kvp in _dicOwnEquips) {
			EquipModel equipTemp = kvp.Value; 
		}
		
		return cmList;
	}
	
	/**
	 * 判断某装备在某卡组中是否已经存在了
	 * @param cardList 卡组列表
	 * **/
	private bool isEquipExistInCardList( EquipModel equip,CardGroupModel cardList ) {
		
		// A null group counts as holding nothing. The equip argument must be non-null, because its
		// peid is read for each slot.
		if(cardList == null)
			return false;
		
		Dictionary<CardModel, EquipModel[]> dicEquips = cardList.dicGroupEquip;

		foreach( KeyValuePair<CardModel, EquipModel[]> kvp in dicEquips ) {
			
			if (kvp.Key == null) {
				continue;
			}

			EquipModel[] tempEquips = kvp.Value;

			if (null == tempEquips) {
				continue;
			}

			//继续遍历镇符
			for(int i=0; i< tempEquips.Length; ++i){
				if (null == tempEquips[i]) {
					continue;
				}

				if (tempEquips[i].peid == equip.peid) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	
	
	/**
	 * 判断某武将是否母体武将，是否满足了开发条件
	 * @param playerLv 玩家等级
	 * @param developLv 开发等级
	 * @return bool
	 * **/
	public static bool IsCardCanBeDevelop(EquipModel cm,int playerLv, int developLv) {
		return false;
	}
	
	
	/**
	 * 某武将使用了升级技能，判断是否满足继续升级
	 * @param playerLv 玩家等级
	 * @param upSkillLv 升级技能等级
	 * @return bool
	 * **/
	public static bool IsCardCanBeUpSKill(EquipModel cm,int playerLv, int upSkillLv) {
		return false;
	}
	
	/**
	 * 得到可用于熔炼的装备
	 * @return List<EquipModel>
	 * **/
	public List<EquipModel> getCanMeltEquips(){
		
		//得到所有装备列表
		List<EquipModel> allCanUsedEquips = GetInstance().GetOwnListEquips();
		
		// An owned equipment is locked if any of three group sets holds its peid: regular lineups,
		// the normal and yuanjun group of each shili entry, and cross-server lineups. Checking
		// stops at the first set that matches.
		List<EquipModel> lockedEquipsList = new List<EquipModel>();
		//获得当前阵容装备列表
		List<CardGroupModel> groups = CardSystem.GetInstance().OwnCardLists;
		
		/*
		 * 檀君阵数据布阵
		 * **/
		//获得所有檀君阵
		List<CardGroupModel> shiliCardGroupList = new List<CardGroupModel>();

		Dictionary<int,ShiliGroupModel> dic = ShiLiCardSystem.inst.dicShiliGroups;
		foreach(KeyValuePair<int,ShiliGroupModel> kvp in dic){
			ShiliGroupModel val = kvp.Value;
			// Every group added here is later passed to ContainsEquip, so neither group of a
			// ShiliGroupModel may be null.
			shiliCardGroupList.Add(val.groupNormal);
			shiliCardGroupList.Add(val.groupYuanjun);
		}
		
		// Cross-server lineups.
		List<CardGroupModel> coldList = new List<CardGroupModel>();
		foreach(KeyValuePair<int,CardGroupModel> kvp in KuaFuCardSystem.inst.dicKuaFuGroups){
			coldList.Add(kvp.Value);
		}
		
		//检查装备是否在阵容中使用
		for(int i=0;i<allCanUsedEquips.Count;i++){
			if(IsEquipBeUsedByGroups(groups,allCanUsedEquips[i].peid)){
				lockedEquipsList.Add(allCanUsedEquips[i]);
			}else if(IsEquipBeUsedByGroups(shiliCardGroupList,allCanUsedEquips[i].peid)){
				lockedEquipsList.Add(allCanUsedEquips[i]);
			}else if(IsEquipBeUsedByGroups(coldList,allCanUsedEquips[i].peid)){
				lockedEquipsList.Add(allCanUsedEquips[i]);
			}
		}
		
		List<EquipModel> canUsedEquips = new List<EquipModel>();
		// When nothing is locked, the copy from GetOwnListEquips is returned directly. Otherwise a
		// second pass keeps each item whose peid is not in the locked list.
		if(lockedEquipsList.Count == 0){
			return allCanUsedEquips;
		}
		
		for(int i=0;i<allCanUsedEquips.Count;i++){
			bool inList = false;
			for(int j=0;j<lockedEquipsList.Count;j++){
				if(allCanUsedEquips[i].peid == lockedEquipsList[j].peid){
					inList = true;
					break;
				}
			}
			if(!inList){
				canUsedEquips.Add(allCanUsedEquips[i]);
			}
		}
		
		return canUsedEquips;
	}
	
	public static List<EquipModel> getSameNameEquips(List<EquipModel> equips,int equipId,int level,int peId){

		
		//获得当前装备列表
		List<CardGroupModel> groups = CardSystem.GetInstance().OwnCardLists;

		/*
		 * 檀君阵数据布阵
		 * **/
		//获得所有檀君阵
		List<CardGroupModel> shiliCardGroupList = new List<CardGroupModel>();
		
		Dictionary<int,ShiliGroupModel> dic = ShiLiCardSystem.inst.dicShiliGroups;
		foreach(KeyValuePair<int,ShiliGroupModel> kvp in dic){
			ShiliGroupModel val = kvp.Value;
			shiliCardGroupList.Add(val.groupNormal);
			shiliCardGroupList.Add(val.groupYuanjun);
		}
		
		/*
		 * 跨服阵数据布阵
		 * **/
		//获得所有跨服阵数据
		List<CardGroupModel> kuafuCardGroups = new List<CardGroupModel>();

		
		Dictionary<int,CardGroupModel> dic1 = KuaFuCardSystem.inst.dicKuaFuGroups;
		foreach(KeyValuePair<int,CardGroupModel> kvp in dic1){
			kuafuCardGroups.Add(kvp.Value);
		}
		
		List<EquipModel> sameNameEquips = new List<EquipModel>();
		for(int i=0;i<equips.Count;i++){
			int tempPeid = equips[i].peid;
			// An item is a candidate only when its equipId and equipLevel both match and its peid
			// differs from peId, so the equipment passed in never matches itself. Candidates used
			// in any lineup, shili group or cross-server group are then skipped.
			if(equips[i].equipId == equipId && tempPeid != peId && equips[i].equipLevel == level){
				//检查装备是否在阵型中使用
				if (IsEquipBeUsedByGroups(groups,tempPeid))
					continue;
				if (IsEquipBeUsedByGroups(shiliCardGroupList,tempPeid))
					continue;
				if (IsEquipBeUsedByGroups(kuafuCardGroups,tempPeid))
					continue;
				
				sameNameEquips.Add(equips[i]);
			}
		}

		// All kept items share one level, so SortByLevel returns 0 for each pair and the order is
		// whatever List.Sort leaves, which is not guaranteed to keep the input order.
		sameNameEquips.Sort(SortByLevel);
		
		return sameNameEquips;
	}
	
	
	
	/// <summary>
	/// Scans in list order and stops at the first group whose ContainsEquip reports the peid. The
	/// argument must be a non-null list of non-null groups.
	/// </summary>
	private static bool IsEquipBeUsedByGroups(List<CardGroupModel> groups, int peid){
		
		for(int i=0;i<groups.Count;i++){
			if(groups[i].ContainsEquip(peid)){
				return true;
			}
		}
		return false;
	}
	
	private static int SortByLevel(EquipModel a, EquipModel b) {
		if (a.equipLevel < b.equipLevel) {
			return -1;
		} else if (a.equipLevel > b.equipLevel) {
			return 1;
		} else {
			return 0;
		}
	}
	
}
