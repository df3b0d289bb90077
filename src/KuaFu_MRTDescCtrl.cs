/*
 * Shows the winner details for one cross id and lets the player page through a list of ids. Start
 * loads the background and requests data for the static CrossId. The RPC callback parses the
 * winner's face data, cards, equipment and groups, then hands either a current-champion model or
 * an other-champion model to kf_MRTDescItemCtrl. The previous/next handlers move _currentIndex
 * through the static CrossIds list, update the arrow buttons and request the new id. The opener
 * must fill CrossId and CrossIds before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class kuaFu_MRTDescCtrl : MonoBehaviour {

	public GameObject btnNext;
	public GameObject btnPrev;

	public GameObject bgTexture;
	public KuaFu_MRTDescItemCtrl kf_MRTDescItemCtrl;

	public static string RequsetGpId;
	public static int CrossId;
	/// <summary>
	/// Ordered cross ids the view can page through; it must be non-null before Start because init
	/// calls IndexOf on it.
	/// </summary>
	public static List<int> CrossIds;
	/// <summary>
	/// Position of the shown id in CrossIds, or -1 when CrossId is not in the list; from -1 the
	/// first Next moves to index 0.
	/// </summary>
	private int _currentIndex;

	/// <summary>
	/// Winner's groups keyed by group num, rebuilt on every response and passed to the
	/// other-champion view.
	/// </summary>
	private Dictionary<int,CardGroupModel> _dicGroups = new Dictionary<int, CardGroupModel> ();
	/// <summary>
	/// Winner's cards keyed by pcId; CardGroupModel.CreateOtherGroup resolves group members from
	/// this pool, so it is filled before the groups are built.
	/// </summary>
	private Dictionary<int,CardModel> _dicChoosedCardsPool = new Dictionary<int, CardModel> ();
	// Use this for initialization
	void Start () {
		init ();
	}

	// Update is called once per frame
	void Update () {
		
	}

	void init(){
		TextureLoader.BeginLoad (bgTexture, "KuaFu/kg_bg2.jpg", null);
		requestForData (CrossId);
		_currentIndex = CrossIds.IndexOf(CrossId);
	}

	void requestForData(int crossId){
		// Stored first so the static CrossId always names the id last requested, including ids
		// reached by paging.
		CrossId = crossId;
		Dictionary<string,object> param = new Dictionary<string, object>();
		param["cross_id"] = crossId;
		DataHelper.Rpc("cross.logic_winner_his.on_get_info_mrt",param,delegate(ushort methodId, ushort sequenceId, Dictionary<string,object> result) {
			Dictionary<string , object> rst = result["rst"] as Dictionary<string , object>;
			Dictionary<string , object> ftGroups = new Dictionary<string , object> ();
			Dictionary<string , object> data = new Dictionary<string , object> ();
			if(rst != null){
				// A non-empty err string is shown as a mini alert and the screen is left
				// unchanged.
				if(!string.IsNullOrEmpty(rst["err"].ToString())){
					AlertManager.ShowMini(rst["err"].ToString());
					return;
				}
				data = (Dictionary<string , object>)rst["data"];
				Dictionary<string , object> player = (Dictionary<string , object>)data["player"];
				string noticeStr = player["notice"].ToString();
				KuaFuFaceData faceData = new KuaFuFaceData();
				faceData.gpId = player["gpid"].ToString();
				faceData.severName = player["serverName"].ToString();
				faceData.name = player["nickName"].ToString();
				faceData.faceId = int.Parse(player["faceId"].ToString());
				// The '#' placeholder in the title is replaced by the id, so cross id 7 puts 7
				// where the '#' stood.
				string title = Strings._(Strings.MRTTitle).Replace("#",crossId.ToString());
				int stageNum = int.Parse(data["chestnum"].ToString());
				int xianbao = int.Parse(player["xianbao"].ToString());
				int tz = int.Parse(player["tz"].ToString());
				int rankPrice = 0;
				string priceName = string.Empty;
				if(data.ContainsKey("gjchest_desc")){
					priceName = data["gjchest_desc"].ToString();
				}
				if(data.ContainsKey("gjchest")){
					rankPrice = int.Parse(data["gjchest"].ToString());
				}
				bool hasGroup = data["hasgroup"].ToString() == "1";//_获取小队
				bool isOver = data["over"].ToString() == "1";
				ftGroups = (Dictionary<string , object>)data["mobai"];
				//服务端传送的参赛卡牌信息
				_dicChoosedCardsPool.Clear();
				List<CardModel> _netCardsData = new List<CardModel>();
				Dictionary<string , object> netCardsInfo = (Dictionary<string , object>)player["cards"];
				if(rst != null){
					Dictionary<string, List<CardModel>> cardsPool = OtherPlayerHelper.GetOtherPlayerCrossCardsPool(netCardsInfo);
					// Each pass overwrites _netCardsData, so only the last list in the pool is
					// kept; with a single-player pool that list is the winner's cards.
					foreach(KeyValuePair<string , List<CardModel>> temp in cardsPool){
						_netCardsData = temp.Value;
					}
					for(int i = 0; i < _netCardsData.Count; i ++){
						// Add throws on a repeated pcId, which stops the rest of the callback.
						_dicChoosedCardsPool.Add(_netCardsData[i].pcId, _netCardsData[i]);
					}
				}
				Dictionary<int, EquipModel> otherPlayerEquipPool = new  Dictionary<int, EquipModel>();
				if(player.ContainsKey("other_equip")){
					Dictionary<string, object>otherEquip = (Dictionary<string, object>)player["other_equip"];
					otherPlayerEquipPool = OtherPlayerHelper.GetOtherPlayerEquipsPool(otherEquip,false);
				}

				//南华杯小队数据初始化
				_dicGroups.Clear();
				if(player.ContainsKey("groups")){
					Dictionary<string, object>dicGroup = (Dictionary<string, object>)player["groups"];
					foreach(KeyValuePair<string, object>t in dicGroup){
						if(string.IsNullOrEmpty(t.Key)){
							continue;
						}
						int groupId = int.Parse(t.Key);
						Dictionary<string, object> kuaFuMrtGroup = (Dictionary<string, object>)t.Value;
						string s_params = kuaFuMrtGroup["s_params"].ToString();
						string groupFight = kuaFuMrtGroup["group_fight"].ToString();
						if(!string.IsNullOrEmpty(s_params)){
							// gpid is split on '-' into a server id and a player id, so "5-123"
							// gives gsid 5 and PlayerID 123; a gpid without '-' throws here.
							string[] strs = player["gpid"].ToString().Split(new char[]{'-'});
							int gsid = int.Parse(strs[0]);
							int playerId = int.Parse(strs[1]);
							RoleData kf_playerData = new RoleData();
							kf_playerData.PlayerID =playerId;
							CardGroupModel kf_unftGroup = CardGroupModel.CreateOtherGroup(GroupModelType.KuaFu, s_params, false, _dicChoosedCardsPool, kf_playerData, otherPlayerEquipPool,string.Empty, gsid);
							// Names are indexed from zero, so group num 1 takes
							// KuaFuGroupNames[0]; groups that share a num overwrite each other in
							// _dicGroups.
							kf_unftGroup.name = Strings._(Strings.KuaFuGroupNames[kf_unftGroup.num - 1]);
							_dicGroups[kf_unftGroup.num] = kf_unftGroup;
						}
					}
				}

				// crossnow "1" selects the current-champion layout. That layout uses the first
				// award parsed from mobai's res string, so the list must not be empty. Any other
				// value shows the layout that includes the groups.
				if(data["crossnow"].ToString() == "1"){
					
					List<AwardData> datas = AwardSystem.GetAwardListByTypeIdAndNum(ftGroups["res"].ToString());
					
					KFMRTChampionCurrent currentChampion = new KFMRTChampionCurrent(
						crossId,//crossid
						faceData,//玩家头像数据
						title,//标题名字
						datas[0],//当前的奖励图片，名子
						stageNum,
						0,
						hasGroup,//是否有队伍
						isOver,
						noticeStr,
						xianbao,
						tz,
						rankPrice,
						priceName
						
						);
					kf_MRTDescItemCtrl.ShowContentForCurrChampion(currentChampion);
				}else{
					KFMRTChampionOhter otherChampion = new KFMRTChampionOhter(
						crossId,
						faceData,
						title,
						_dicGroups,
						noticeStr,
						xianbao,
						tz
						);
					kf_MRTDescItemCtrl.showContentForOtherChampion(otherChampion);
				}
				// This only hides the arrows at the two ends; setBtnNextAndPreActiveStatus shows
				// them again during paging.
				if(_currentIndex == 0){
					btnPrev.SetActive(false);
				}
				if(_currentIndex == CrossIds.Count -1){
					btnNext.SetActive(false);
				}
			}
		} ,null );
	}

	void OnClicPrevious(){
		requestForData (getPrevCrossId ());
	}

	void OnClickNext(){
		requestForData(getNextCrossId());
	}

	int getNextCrossId(){
		// The index is clamped at the last entry: with CrossIds [3,4,5] and index 2, Next stays on
		// 2 and requests 5 again.
		if(_currentIndex >= CrossIds.Count - 1){
			_currentIndex = CrossIds.Count - 1;
		}else{
			_currentIndex ++;
		}
		setBtnNextAndPreActiveStatus ();
		return CrossIds [_currentIndex];
	}

	void setBtnNextAndPreActiveStatus(){
		if(_currentIndex >= CrossIds.Count -1){
			btnNext.SetActive(false);
		}else{
			btnNext.SetActive(true);
		}
		if(_currentIndex <= 0){
			btnPrev.SetActive(false);
		}else{
			btnPrev.SetActive(true);
		}
	}

	int getPrevCrossId(){
		// The index is clamped at zero, mirroring getNextCrossId, and the arrows are updated
		// before the request goes out.
		if(_currentIndex <= 0){
			_currentIndex = 0;
		}else{
			_currentIndex --;
		}
		setBtnNextAndPreActiveStatus ();
		return CrossIds [_currentIndex];
	}
}
