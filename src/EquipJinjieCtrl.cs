/*
 * Builds the advance panel for one chosen target. InitOrRefresh looks up the cost for the target's
 * rarity and grade, shows the resource cost plus any same-name material equipment with the owned
 * count, and shows the target's summary. The advance click picks owned same-name equipment as
 * materials, sends the equipment peid, target id and material peids, and on success hands the
 * parsed equipment and used materials to the owning dialog's ReLoad, plays the effect and reopens
 * the develop tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipJinjieCtrl : MonoBehaviour 
{
	public GameObject topAnchor;
	public UILabel desc;
	public GameObject cost;
	public UILabel btnLabel;
	public UILabel costLabel;
	public GameObject btnJinjie;
	public UILabel equipTexiao;
	public UILabel orangeOpen;

	private EquipSimpleInfoCtrl _simpleInfoCtrl;
	private EquipDevelopCostCtrl _costCtrl;
	private EquipModel _equip;
	private EquipModel _chooseEquip;
	private EquipInfoCtrl _infoCtrl;
	private int _addDepth;
	/// <summary>
	/// Read by OnClickJinjie, so InitOrRefresh must have reached the branch with rebirth data
	/// first.
	/// </summary>
	private EquipRebirthCostInfoByGrade _equipRebirth;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public static EquipJinjieCtrl Show(Transform parent, EquipModel equip, EquipModel chooseEquip, EquipInfoCtrl infoCtrl, int addDepth)
	{
		GameObject obj_test = Instantiate(Resources.Load("ScenePrefabs/Equipment/EquipJinjie")) as GameObject;
		Transform transform_test = obj_test.transform;
		transform_test.parent = parent;
		transform_test.localPosition = Vector3.zero;	
		transform_test.localScale = Vector3.one;
		
		Common.AddDepthOfChilds(obj_test, addDepth);
		
		EquipJinjieCtrl ctrl = obj_test.GetComponent<EquipJinjieCtrl>();
		ctrl.InitOrRefresh(equip, chooseEquip, infoCtrl, addDepth);
		return ctrl;
	}

	public void InitOrRefresh(EquipModel equip, EquipModel chooseEquip, EquipInfoCtrl infoCtrl, int addDepth)
	{
		if (equip == null)
		{
			Debug.LogError("equip == null !");
			return;
		}
		
		_equip = equip;

		_chooseEquip = chooseEquip;

		_infoCtrl = infoCtrl;
		
		_addDepth = addDepth;

        btnLabel.text = Strings._(Strings.CardInfolabel[2], true);
		
		costLabel.text = Strings._(Strings.CostLabel, true);
		
		equipTexiao.text = Strings._(Strings.EquipEffect, true);

		orangeOpen.text = Strings._(Strings.OrangeOpen, true);

		desc.text = chooseEquip.describe;

		EquipRebirthInfo rebirthInfo = equip.rebirthInfo;
		// Without rebirth data the dialog's right panel is hidden and no cost or summary is built.
		if (rebirthInfo == null)
		{
			infoCtrl.right.SetActive(false);
		}
		else
		{
			CostEquipInfo costEquip = null;
			// Looked up by rarity, then grade; a missing key throws KeyNotFoundException.
			Dictionary<int,EquipRebirthCostInfoByGrade> subDict = rebirthInfo.costInfoByrarityAndGrade[chooseEquip.rarity];
			_equipRebirth = subDict[chooseEquip.grade];
			if (_equipRebirth.isNeedSameNameEquip)
			{
				int level =_equipRebirth.sameNameEquipLevel;
				int count = _equipRebirth.sameNameEquipCount;
				// Built at the required material level from this equipment's id, awakening count
				// and melt values, only to show the material in the cost row.
				EquipModel costTemp = new EquipModel().InitPlayerEquipWithInfo(0, 
				                                                                          equip.equipId, level, 
				                                                                          equip.jueXingTime, 
				                                                                          equip.melt_violeSoul, 
				                                                                          equip.melt_tongqian, 
				                                                                          equip.melt_soul);
				List<EquipModel> list = EquipSystem.GetInstance().GetOwnListEquips();
				// The number found here is shown as the owned count next to the needed count.
				List<EquipModel> sameNames = EquipSystem.getSameNameEquips(list, _equip.equipId, level, _equip.peid);
				costEquip = new CostEquipInfo(costTemp, count, sameNames.Count);
			}
			// The cost view and summary are created once and refreshed when another target is
			// chosen.
			if (_costCtrl == null)
			{
				_costCtrl = EquipDevelopCostCtrl.Show(cost.transform, _equipRebirth.costAward, costEquip, _addDepth);
			}
			else
			{
				_costCtrl.refreshUI(_equipRebirth.costAward, costEquip);
			}
		
			
			if (_simpleInfoCtrl == null)
			{
				_simpleInfoCtrl = EquipSimpleInfoCtrl.Show(topAnchor.transform, chooseEquip, _addDepth + 5, false);
			}
			else
			{
				_simpleInfoCtrl.initAndRefresh(chooseEquip, _addDepth, false);
			}
		}
	}

	/// <summary>
	/// 点击进阶按钮
	/// </summary>
	private void OnClickJinjie()
	{

		List<int> cardIds = new List<int>();


		// Peid 501 with target 2003 and materials 601 and 602 gives 501,2003,601,602.
		string holyPower = _equip.peid + "," + _chooseEquip.equipId;
		List<EquipModel> sameEquipUsed = null;

		List<EquipModel> willUseEquips = new List<EquipModel>();

		//添加需要的消耗材料物品peid并检查是否合法
		if (_equipRebirth.isNeedSameNameEquip)
		{
			int level =_equipRebirth.sameNameEquipLevel;
			int count = _equipRebirth.sameNameEquipCount;
			List<EquipModel> list = EquipSystem.GetInstance().GetOwnListEquips();
			sameEquipUsed = EquipSystem.getSameNameEquips(list, _equip.equipId, level, _equip.peid);
			// Too few materials stops before any request; otherwise the first count entries are
			// used in list order.
			if (sameEquipUsed.Count < count)
			{
				AlertManager.ShowMini(Strings._(Strings.SameEquipIsNotEnough, true));
				return;
			}
			else
			{
				for (int i = 0; i < count; i++)
				{
					holyPower = holyPower + "," + sameEquipUsed[i].peid;
					cardIds.Add(sameEquipUsed[i].peid);
					willUseEquips.Add(sameEquipUsed[i]);
				}
			}
		}


		DataHelper.GetInstance().RequestCommon(CommonReqType.RequestEquipJinJie, false,
		                                       holyPower,
		                                       delegate(ushort op, ushort er, Dictionary<string, object> ret)
		{
			// 0 is success; codes 1 to 5 show their messages and any other code shows nothing.
			int result = int.Parse(ret["result_code"].ToString());
			if (result == 0)
			{
				string infoStr = ret["equipment_info"].ToString();
				infoStr = splitNetStr(infoStr);
				_equip = _equip.InitPlayerEquipWithNetString(infoStr);
					
				// ReLoad must run first so the new equipment is in place before
				// AlfterRebirthSucceed rebuilds the tab from it.
				_infoCtrl.ReLoad(_equip, willUseEquips, true);
				_infoCtrl.playRebirthEffect();
				_infoCtrl.AlfterRebirthSucceed();

				AlertManager.ShowMini(Strings._(Strings.EquipRebirthSuccess, true));
			}
			else
			{
				if (result == 1)
				{
					AlertManager.ShowMini("error code : 1");
				}
				else if (result == 2)
				{
					AlertManager.ShowMini(Strings._(Strings.CantRebirthChooseEquip, true));
				}
				else if (result == 3)
				{
					AlertManager.ShowMini(Strings._(Strings.LvIsTooLowToRebirth, true));
				}
				else if (result == 4)
				{
					AlertManager.ShowMini(Strings._(Strings.MaterialEquipNotEnough, true));
				}
				else if (result == 5)
				{
					AlertManager.ShowMini(Strings._(Strings.resourceNotEnough, true));
				}
			}
		}
				 
		                            );

	
	}


	/// <summary>
	/// Returns the text after the first '#' up to the next double quote: a#xyz"rest gives xyz; a
	/// reply without '#' throws.
	/// </summary>
	string splitNetStr(string netStr)
	{
		string[] str = netStr.Split ('#');
		
		str = str [1].Split ('"');	
		return str[0];
	}
	
}
