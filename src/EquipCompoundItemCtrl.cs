/*
 * Shows one equipment-debris row and runs its compound request. Setting Compound redraws the name,
 * the owned/needed count, the icon and which of the two buttons is active. A successful compound
 * subtracts the needed count locally and redraws, so the row updates without refetching the list.
 * A result code of 1 shows the same shortage alert as the disabled button.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipCompoundItemCtrl : MonoBehaviour {
	private CompoundData _compound;

	public GameObject DebrisNum;
	public GameObject DebrisName;
	public GameObject btnCompound;
	public GameObject btnCannotCompound;
	public GameObject awardAnchor;
	public UILabel btnCompoundLabel;
	public UILabel btnNotFullLabel;
	
	void Awake()
	{
	}

	// Use this for initialization
	void Start () 
	{
		btnCompoundLabel.text = Strings._(Strings.Synthetic, true);
		btnNotFullLabel.text = Strings._(Strings.WeiJiQi, true);
		UIEventListener.Get(btnCompound).onClick = new UIEventListener.VoidDelegate(OnClickBtnCompound);
		UIEventListener.Get(btnCannotCompound).onClick = new UIEventListener.VoidDelegate(OnClickBtnCannotCompound);
	}

	public CompoundData Compound
	{
		get { return _compound; } 
		set
		{
			_compound = value;
			RefreshData();
		}
	}

	private void RefreshData()
	{
		string name = string.Empty;
		name = _compound.award.name;
		SetValue(DebrisName, name);
		
		int maxNum = _compound.maxNum;
		int nowNum = _compound.award.num;
		name = nowNum + "/" + maxNum;
		
		// Uses NGUI color tags: 4 of 10 shows "[FF0000]4[-]/10" in red, 12 of 10 shows green, and
		// 0 of 10 stays plain "0/10".
		if(nowNum != 0 && nowNum < maxNum)
		{
			name = "[FF0000]" + nowNum + "[-]/" + maxNum;
		}else if(nowNum >= maxNum){
			name = "[00ff00]" + nowNum + "[-]/" + maxNum;
		}
		SetValue(DebrisNum, name);
		
		// The compound button is active only when owned >= needed; a need of 0 with none owned
		// counts as enough.
		setBtn(nowNum >= maxNum);
		
		AwardData awardData = new AwardData(_compound.award.type, -1, _compound.award.id);
		AwardItemUICtrl.Show(awardData, awardAnchor, Vector3.zero, 34, 1f, false, "3DUI", AwardItemType.TypeDefault, false);
	}

	private void SetValue(GameObject go, string value)
	{
		go.GetComponent<UILabel>().text = value;
	}
	
	private void SetColor(GameObject go, Color color)
	{
		go.GetComponent<UILabel>().color = color;
	}

	private void setBtn(bool isShow)
	{
		btnCompound.SetActive(isShow);
		btnCannotCompound.SetActive(!isShow);
	}
	
	private void OnClickBtnCompound(GameObject goEvent)
	{
		// When equipment is already at its upper limit, the click only logs and sends no request.
		if(Common.IfEquipsUpperLimit()){
			Debug.Log("装备超上限");
			return;
		}
		
		StartCompound();
	}
	
	private void OnClickBtnCannotCompound(GameObject goEvent)
	{
		AlertManager.ShowMini(Strings._(Strings.EquipDebrisLess, true));
	}
	
	private void StartCompound()
	{
		NetLoading.needShowAwardsDialog = true;//再次请求数据由界面关闭触发
		string req = _compound.award.id + string.Empty;
		DataHelper.GetInstance().RequestCommon(CommonReqType.RequestCompoundEquip, false
		                                       , req, CompoundCardSuccess);
	}
	
	private void CompoundCardSuccess(ushort m, ushort n, Dictionary<string, object> rst)
	{
		Debug.LogError (EDJson.Json.Serialize (rst));
		NetLoading.needShowAwardsDialog = false;
		int result = int.Parse(rst["result_code"].ToString());	
		if(result == 0)
		{
			// Owned 25 with need 10 drops to 15 and stays green, so the row can compound again.
			_compound.award.num -= _compound.maxNum;
			if(_compound.award.num < _compound.maxNum)
			{
			}
			RefreshData();
		}else if(result == 1)
		{
			AlertManager.ShowMini(Strings._(Strings.EquipDebrisLess, true));
		}
	}
}
