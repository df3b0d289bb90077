/*
 * Displays the gain dialog's contents. Awake attaches it under the MapChapters(Clone) object at a
 * fixed position, with a depth taken from dicConfigZStart. SetContent copies the card name and the
 * current level's LiangcaoBattle value into labels, then turns the model's nonzero rewards into
 * AwardData entries laid out by AwardItemUICtrl.ShowGrid.
 */
using UnityEngine;
using System.Collections.Generic;
using DataResource;

/// <summary>
/// GainInfoDialogView值发生变化
/// </summary>
public class GainInfoDialogView : BaseUIView {

	//liangcaoValue
	public GameObject liangcaoValue;

	//战斗胜利，给玩家带来的奖励
	public GameObject Awards;
	//卡片姓名
	public GameObject CardNameValue;
	#region 公共方法

	private GainInfoDialogModel Model{
		get{
			// The model is looked up on this same GameObject at every access.
			return gameObject.GetComponent<GainInfoDialogModel>();
		}
	}
	private void Awake(){
		base.Awake();
		transform.parent = ObjectManage.GetMarkObject("MapChapters(Clone)").transform;
		transform.localPosition = new Vector3(50,-284,-1*dicConfigZStart[configViewType]);
		transform.localScale = Vector3.one;
	}
	private void Start () {

	}
	private void Update () {

	}
	

	
	public void SetDemoLabel(string s){
		Debug.Log(s);
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
	}

	

	/// <summary>
	/// 绑定数据（修改label等）
	/// </summary>
	public void SetContent()
	{
		string CardName =Model.CardName;
		SetText(CardNameValue,CardName);
		
		string liangcao=LevelModel.CurrentLevel.LiangcaoBattle.ToString();
		SetText(liangcaoValue,liangcao);
		
		List<AwardData> awardDatas = new List<AwardData>();
		int gain_coin  = Model.GainTongqian;
		int gain_diamond = Model.GainYuanbao;
		int gain_soul = Model.GainSoul;
		int gain_exp = Model.GainExp;
		int gain_baoshi = Model.GainBaoShi;
		int debrisId = Model.GainDebRisid;
		int debrisNum = Model.GainDebrisNum;
		int jinnangId = Model.GainJinnangId;
		int jingnangNum = Model.GainJingnangNum;
		
		// Zero amounts are left out, so only rewards actually gained appear; these plain amounts
		// pass 0 as the third argument.
		if(gain_coin!=0)
		{
			awardDatas.Add(new AwardData(AwardType.Tongqian,gain_coin,0));
		}
		
		if(gain_soul!=0)
		{
			awardDatas.Add(new AwardData(AwardType.Soul,gain_soul,0));
		}
		if(gain_diamond!=0)
		{
			awardDatas.Add(new AwardData(AwardType.Yuanbao,gain_diamond,0));
		}
		
		if(gain_exp!=0)
		{
			awardDatas.Add(new AwardData(AwardType.Exp,gain_exp,0));
		}
		
		if(gain_baoshi!=0)
		{
			awardDatas.Add(new AwardData(AwardType.Baoshi,gain_baoshi,0));
		}
		
		// Debris and jinnang rewards need both a nonzero count and a nonzero id, and pass the id
		// as the third argument.
		if( debrisNum!=0 && debrisId!=0){
			awardDatas.Add(new AwardData(AwardType.Debris,debrisNum,Model.GainDebRisid));
		}

		if(jingnangNum!=0 && jinnangId!=0)
		{
			awardDatas.Add(new AwardData(AwardType.Jinnang,jingnangNum,Model.GainJinnangId));
		}
		
		AwardItemUICtrl.ShowGrid(awardDatas,Awards,4,100,70,
		                         Common.GetMaxDepthOfChilds(Awards.transform.parent.gameObject),0.8f,false,"Default",AwardItemType.TypeDefault,false);
	}

	private void SetText(GameObject go,string value)
	{
		// An empty value hides the label's parent, removing the whole row instead of showing a
		// blank label; the label text is then left unchanged.
		if(value==string.Empty)
		{
			go.transform.parent.gameObject.SetActive(false);
			return;
		}
		
		UILabel label = go.GetComponent<UILabel>();
		label.text = value;
	}
	#endregion

}
