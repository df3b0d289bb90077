/*
 * Holds the rewards of one result for the gain dialog. SetContent parses the counts and ids from a
 * dictionary and resolves the card name from local card data, then calls View.SetContent, which
 * reads the values back through the read-only properties.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  GainInfoDialogModel类实现
/// </summary>
public class GainInfoDialogModel : BaseUIModel {

	//GainInfo Model中的Textinfo
	private string _cardName;

	//增加的铜钱
	private int _gain_tongqian;

	//增加的魂魄
	private int _gain_soul;

	//增加的钻石
	private int _gain_yuanbao;

	//增加的战阵经验
	private int _gain_exp;

	//增加的宝石
	private int _gain_baoshi;

	private int _gain_debris;

	private int _gain_debris_num;

	private int _gain_jinnang_id;

	private int _gain_jinnang_num;

	//定义数据
	private string _demoStr;
    #region 公共属性与字段
	private GainInfoDialogView View{
		get{
			return (GainInfoDialogView)GetView();
		}
	}
	public string DemoStr
	{
		get {return _demoStr;}
		// Setting the text also passes it to the view, which only logs it.
		set {_demoStr = value;View.SetDemoLabel(_demoStr);}
	}

	public int GainJinnangId{
		get{return _gain_jinnang_id;}
	}

	public int GainJingnangNum{
		get{return _gain_jinnang_num;}
	}

	public int GainDebrisNum{
		get{return _gain_debris_num;}
	}

	public int GainDebRisid{
		get{return _gain_debris;}
	}

	public string CardName{
		get{return _cardName;}
		set{_cardName=value;}
	}

	public void Show(){
		View.Show();
	}
	#endregion

	//宝石数量
	public int GainBaoShi{
		get{return _gain_baoshi;}

	}
	//增加的铜钱数量
	public int GainTongqian{
		get{return _gain_tongqian;}
	}
	//增加的魂魄
	public int GainSoul{
		get{return _gain_soul;}
	}
	//增加的战阵经验
	public int GainExp{
		get{return _gain_exp;}
	}
	//增加的钻石
	public int GainYuanbao{
		get{
			return _gain_yuanbao;
				}
	}

		/// <summary>
		/// 当点击数据时卡片信息初始化（读取本地卡片信息）
		/// </summary>
	public void SetContent(Dictionary<string,object> dic)
	{
		// An empty or zero card_id means no card, so the name is cleared and the view hides that
		// row.
		if(dic["card_id"].ToString()==string.Empty||int.Parse(dic["card_id"].ToString())==0){
			_cardName = string.Empty;
		}
		else if(ChapterController.typeOfModel==ReelChapterModel.ModelType.chapter){
			int id=int.Parse(dic["card_id"].ToString());
			CardModel model =  CardSystem.GetInstance().GetLocalCardByID(id);
			if(model!=null){
				_cardName = model.name;
			}
				
		}
			else
				_cardName = string.Empty;
		
		// Every key below must be present and hold an integer text, otherwise the parse throws
		// before the view is updated.
		_gain_tongqian = int.Parse(dic["tongqian"].ToString());
		_gain_exp = int.Parse(dic["exp"].ToString());
		_gain_yuanbao = int.Parse(dic["yuanbao"].ToString());
		_gain_soul = int.Parse(dic["soul"].ToString());
		_gain_baoshi = int.Parse(dic["baoshi"].ToString());
		_gain_debris = int.Parse(dic["debris_id"].ToString());
		_gain_debris_num = int.Parse(dic["debris_num"].ToString());
		_gain_jinnang_id = int.Parse(dic["jinnang_id"].ToString());
		_gain_jinnang_num = int.Parse(dic["jinnang_num"].ToString());
		//给View赋值
		View.SetContent ();
	}
}
