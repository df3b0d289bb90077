/*
 * Holds one parsed rank entry and draws it as a row: ShowRankItem instantiates the ArenaRankItem
 * prefab under a grid, names it by rank and passes the data through initData to reFreshUI. The row
 * highlights the local player and shows an up or down arrow with points, or, in a promotion
 * series, replaces them with one flag per game drawn through ArenaVictoryFlagCtrl.
 */
using UnityEngine;



/// <summary>
/// 竞技排行榜的数据项
/// 参数先行定义
/// </summary>
public class ArenaRankData
{
	public int rankNum;
	public int victoryPoints;
	public bool rise_or_fall;
	public bool is_promotion;
	public int playerId;
	public string nickName;
	public string hasBattle;
	public int allBattleTimes;

	public ArenaRankData(int _rankNum,int _victorypoints,bool _rise_or_fall,bool _is_promotion,int _playerId,string _nickName,string _hasBattle,int _allBattleTimes)
	{
		rankNum = _rankNum;
		victoryPoints = _victorypoints;
		rise_or_fall = _rise_or_fall;
		is_promotion = _is_promotion;
		playerId = _playerId;
		nickName = _nickName;
		hasBattle = _hasBattle;
		allBattleTimes = _allBattleTimes;
	}
}

/// <summary>
/// 竞技排行榜的项
/// </summary>
public class ArenaRankItemCtrl : MonoBehaviour
{

	public UILabel rankNum;
	//排名

	public UILabel roleName;//角色名

	public UILabel victoryPoints;
	//段位积分

	public GameObject faceAnchor;
	public UISprite upOrDownImg; 		//排名升高/降低图片
	public GameObject bg_isSelf;  //是否是我自己
	
	public GameObject resAnchor;  
	public GameObject vp;   //升段积分
	private ArenaRankInfoCtrl _rankInfoCtrl;
	private ArenaRankData _rankData;


	private void Start ()
	{

	}

	private void Update ()
	{

	}
	
	public static ArenaRankItemCtrl ShowRankItem(ArenaRankInfoCtrl  arenaRankInfoCtrl,Transform parent,ArenaRankData arenaRankData,int depth)  
	{
		GameObject go = GameObject.Instantiate(Resources.Load("ScenePrefabs/Arena/ArenaRankItem")) as GameObject;
		
		Transform transform = go.transform; 
		transform.parent = parent;
		// Placed at y 1000 and z -depth; the parent UIGrid's Reposition sets the final layout.
		transform.localPosition = new Vector3(0,1000,-depth);
		transform.localScale = Vector3.one;
		// Rank is zero-padded, e.g. 42 gives rankItem0000042, so alphabetical name order follows
		// rank order.
		go.name = "rankItem" +arenaRankData.rankNum.ToString ("#0000000");
		Common.AddDepthOfChilds(go,depth);
		
		ArenaRankItemCtrl ctrl =go.GetComponent<ArenaRankItemCtrl>();
		
		
		ctrl.initData (arenaRankInfoCtrl, arenaRankData);
		return ctrl;

	}

	private void initData (ArenaRankInfoCtrl rankInfoCtrl, ArenaRankData rankData)
	{
		_rankInfoCtrl = rankInfoCtrl;
		_rankData = rankData;

		reFreshUI();
	}
	
	private void reFreshUI ()
	{

		// Only the local player's row gets the highlight and colours; other rows keep the prefab's
		// defaults.
		if(_rankData.playerId == RoleData.Own().PlayerID)
		{
			bg_isSelf.SetActive(true);
			roleName.color = new Color(197/255f, 108/255f, 41/255f);
			victoryPoints.color = new Color(1f, 145/255f, 73/255f);
		}
		rankNum.text = _rankData.rankNum.ToString ();
		if(_rankData.is_promotion)
		{
		}
		else
		{
           	// Outside a promotion series the name is moved to x -210.
           	roleName.transform.localPosition = new Vector3(-210,0,0);
		}
		roleName.text = _rankData.nickName;
		victoryPoints.text = Strings._ (Strings.ArenaVictoryPoints, true) + _rankData.victoryPoints;

		if (_rankData.rise_or_fall) {
			upOrDownImg.GetComponent<UISprite>().spriteName =  "ranking_up";
		}
		else
		{
			upOrDownImg.GetComponent<UISprite>().spriteName =  "ranking_decline";
		}

		if (_rankData.is_promotion) {

			vp.SetActive(false);
			upOrDownImg.gameObject.SetActive(false);	
			resAnchor.SetActive(true);
			
			// Same flag layout as the self panel: 1 win, 0 loss, other values skipped, then grey
			// placeholders up to allBattleTimes, e.g. 3 with [1] gives one flag and two greys.
			var id = Common.ParsingString(_rankData.hasBattle);
			var count = 0;
			for(int i = 0; i < id.Count; i++)
			{
				if(id[i] == 1)
				{
					ArenaVictoryFlagCtrl.ShowItem(resAnchor.transform, 1, 20);
					count++;
				}
				else if(id[i] == 0)
				{
					ArenaVictoryFlagCtrl.ShowItem(resAnchor.transform, 0, 20);
					count++;
				}
				else
				{
					//unknown
				}
				
			}
			count = _rankData.allBattleTimes - id.Count;
			for(int i = 0; i < count; i++)
			{
				ArenaVictoryFlagCtrl.ShowItem(resAnchor.transform, 3, 20);
			}	
			
			resAnchor.GetComponent<UIGrid>().Reposition();
		}
		else
		{
			vp.SetActive(true);

			upOrDownImg.gameObject.SetActive(true);	
			resAnchor.SetActive(false);
		}
	}
}
