using UnityEngine;
/// <summary>
/// One row in the candidate popup; clicking it passes its member back through the callback.
/// </summary>
public class ShiliNz_manage_memberItemCtrl : MonoBehaviour {
	/// <summary>
	/// 头像
	/// </summary>
	public UISprite face;
	/// <summary>
	/// 昵称
	/// </summary>
	public UILabel nickName;
	/// <summary>
	/// 等级
	/// </summary>
	public UILabel lv;
	/// <summary>
	/// vip显示部分
	/// </summary>
	public Transform vipAnchor;
	/// <summary>
	/// 战功
	/// </summary>
	public UILabel gongxian;
	/// <summary>
	/// 文字
	/// </summary>
	public UILabel job;
	/// <summary>
	/// 回调
	/// </summary>
	private OnChoosedItem _onChoosedItem;
	/// <summary>
	/// 数据
	/// </summary>
	private ShiLiMemBerInfo _currData;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// 创建
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="data">Data.</param>
	/// <param name="addDepth">Add depth.</param>
	public static void Show(Transform parent, ShiLiMemBerInfo data, int addDepth, OnChoosedItem onChoose, string layer = "Default"){
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiliNz_manage_memberItem")) ;
		Transform goTransform = go.transform;
		goTransform.parent = parent;
		goTransform.localScale = Vector3.one;
		goTransform.localPosition = Vector3.zero;
		// Layer and depth are applied before initUI so the VIP widget it creates is placed on top
		// of the row's existing widgets.
		Common.ChangeLayerTo(goTransform,layer);
		Common.AddDepthOfChilds(go,addDepth);
		ShiliNz_manage_memberItemCtrl ctrl = go.GetComponent<ShiliNz_manage_memberItemCtrl>();
		// The VIP widget gets 5 more depth than the row's offset, e.g. 200 becomes 205, so it
		// draws over the row's own sprites.
		ctrl.initUI(data,addDepth+5,onChoose,layer);
	}
	
	/// <summary>
	/// 初始化界面
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="addDepth">Add depth.</param>
	private void initUI(ShiLiMemBerInfo data,int addDepth, OnChoosedItem onChoose,string layer){
		this._currData = data;
		this._onChoosedItem = onChoose;
		// The face sprite name is built from the face id, so the atlas needs a "king_hs_<id>"
		// entry for every id.
		this.face.spriteName = "king_hs_" + data.playerFaceId;
		this.nickName.text = data.nickName;
		this.lv.text = "Lv."+data.playerLv;
		this.gongxian.text = Strings._(Strings.ShiLiAGongXian).Replace("#",data.totalGongXian.ToString());
		this.job.text = data.job;
		VipLvCtrl.ShowVip2(vipAnchor,addDepth,false,data.vip,layer);
	}

	public delegate void OnChoosedItem(ShiLiMemBerInfo member);

	private void OnClickItem(){
		if(_onChoosedItem != null){
			_onChoosedItem(this._currData);
		}
	}
}
