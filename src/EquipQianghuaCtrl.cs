/*
 * Runs the equipment strengthening panel. Show builds the panel and calls initOrRefresh, which
 * sets the cost display (currency plus any same-name equipment needed) and a preview of the next
 * level. The cost and preview child controllers are created once and refreshed on later calls. On
 * a click, the handler checks JudgeSubmit, collects material peids and sends one request. On
 * result code 0 it rebuilds _equip from the reply, has the owning EquipInfoCtrl play its effect
 * and reload, then reruns initOrRefresh so the panel shows the new level.
 */
using UnityEngine;
using System.Collections.Generic;
using CombatEntity;

public class EquipQianghuaCtrl : MonoBehaviour
{
    public GameObject topAnchor;
    public UILabel desc;
    public GameObject cost;
    // 当前信息
    private int _addDepth = 0;
    private EquipModel _equip;
    private EquipDevelopCostCtrl _costCtrl;
    private EquipInfoCtrl _infoCtrl;
    private EquipSimpleInfoCtrl _simpleInfoCtrl;

    // 下一级信息
    private EquipModel _futureEquip;
    public UILabel btnLabel;
    public UILabel costLabel;
    public GameObject btnDevelop;

    public UILabel equipTexiao;
    public UILabel orangeOpen;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Loads the prefab and parents it with zeroed local position and unit scale, raises child
    /// depth by addDepth, then initializes. The controller is not returned, so later refreshes come
    /// only from this panel's own request callback.
    /// </summary>
    public static void Show(Transform parent, EquipModel equip, EquipInfoCtrl infoCtrl, int addDepth)
    {
        GameObject prefab = Resources.Load("ScenePrefabs/Equipment/EquipQiangHua") as GameObject;
        GameObject panel = Object.Instantiate(prefab) as GameObject;
        Transform panelT = panel.transform;
        panelT.parent = parent;
        panelT.localPosition = Vector3.zero;
        panelT.localScale = Vector3.one;
        Common.AddDepthOfChilds(panel, addDepth);
        EquipQianghuaCtrl ctrl = panel.GetComponent<EquipQianghuaCtrl>();
        ctrl.initOrRefresh(equip, infoCtrl, addDepth);
    }

    private void initOrRefresh(EquipModel equip, EquipInfoCtrl infoCtrl, int addDepth)
    {
        _addDepth = addDepth;
        _infoCtrl = infoCtrl;
		if (equip == null)
		{
			Debug.LogError("equip = null !");
			return;
		}
		
		_equip = equip;
        btnLabel.text = Strings._(Strings.CardInfolabel[1]);
        costLabel.text = Strings._(Strings.CostLabel);
        equipTexiao.text=Strings._(Strings.EquipEffect);
        orangeOpen.text=Strings._(Strings.OrangeOpen);
        EquipDevelopInfo devInfo = equip.developInfo;
        // developInfo is null once the equipment cannot be strengthened further. The cost and
        // preview children are then left unchanged, and only the description below is updated.
        if (devInfo != null)
        {
            CostEquipInfo costEquip = null;
            if (devInfo.isNeedSameNameEquip)
            {
                int sameNameEquipLevel = devInfo.sameNameEquipLevel;
                int sameNameEquipCount = devInfo.sameNameEquipCount;

                // A display-only template of the required material (peid 0, at the required
                // level), paired below with how many are needed and how many the player owns.
                EquipModel sameNameBase = new EquipModel().InitPlayerEquipWithInfo(0, equip.equipId, sameNameEquipLevel,
                                        equip.jueXingTime, equip.melt_violeSoul, equip.melt_tongqian, equip.melt_soul);

                List<EquipModel> ownListEquips = EquipSystem.GetInstance().GetOwnListEquips();
				List<EquipModel> lstCanCostEquips = EquipSystem.getSameNameEquips(ownListEquips, _equip.equipId, sameNameEquipLevel,_equip.peid);

                // 需要的同名装备已经计算
                costEquip = new CostEquipInfo(sameNameBase, sameNameEquipCount, lstCanCostEquips.Count);
            }
            if (_costCtrl == null)
            {
                _costCtrl = EquipDevelopCostCtrl.Show(cost.transform, devInfo.costAward, costEquip, _addDepth);
            }
            else
            {
                _costCtrl.refreshUI(devInfo.costAward, costEquip);
            }

            if (_simpleInfoCtrl == null)
            {
                _simpleInfoCtrl = EquipSimpleInfoCtrl.Show(topAnchor.transform, equip, _addDepth + 5, true);
            }
            else
            {
                _simpleInfoCtrl.initAndRefresh(equip, _addDepth, true);
            }
		}

		// Builds the level+1 model with the same awakening and melt values so desc shows the next
		// level's text; this runs even when developInfo is null.
		_futureEquip = new EquipModel().InitPlayerEquipWithInfo(0, equip.equipId, equip.equipLevel+1,
                                        equip.jueXingTime, equip.melt_violeSoul, equip.melt_tongqian, equip.melt_soul);
        desc.text = _futureEquip.describe;
    }

    /// <summary>
    /// 点击强化
    /// </summary>
    private void OnClickQianghua()
    {
		if (!JudgeSubmit())
		{
			return;
		}

		List<int> usePeids = new List<int>();
		// The request payload starts with the equipment's own peid, and each consumed material is
		// appended after a comma, e.g. peid 5 with materials 8 and 9 gives 5,8,9.
		string usePeidsStr = _equip.peid + string.Empty;
		List<EquipModel> sameEquips = null;
		List<EquipModel> willUseEquips = new List<EquipModel>();
		// 收集升级需要的材料
		EquipDevelopInfo devInfo = _equip.developInfo;
		if (devInfo.isNeedSameNameEquip)
		{
			int sameNameEquipLevel = devInfo.sameNameEquipLevel;
			int sameNameEquipCount = devInfo.sameNameEquipCount;
			List<EquipModel> ownListEquips = EquipSystem.GetInstance().GetOwnListEquips();
			sameEquips = EquipSystem.getSameNameEquips(ownListEquips, _equip.equipId, sameNameEquipLevel,_equip.peid);
			if (sameEquips.Count < sameNameEquipCount) // 同名装备不足
			{
				AlertManager.ShowMini(Strings._(Strings.SameEquipIsNotEnough));
				return;
			}
			// 填充UsePeids
			for (int i=0; i<sameNameEquipCount; ++i)
			{
				// Takes the first sameNameEquipCount entries in list order and also keeps them in
				// willUseEquips, so the info panel can reload knowing which equipment was
				// consumed.
				usePeidsStr += ",";
				usePeidsStr += sameEquips[i].peid;
				usePeids.Add(sameEquips[i].peid);
				willUseEquips.Add(sameEquips[i]);
			}
		}
		// Result code 0 is success, codes 1 to 4 each show a message, and any other code shows
		// nothing.
		DataHelper.GetInstance().RequestCommon(CommonReqType.RequestEquipStrengthen, false, usePeidsStr, (m, s, data) =>
		{
			int resultCode = int.Parse(data["result_code"].ToString());
			if (resultCode == 0)
			{
				// 成功
				string netStr = data["equipment_info"].ToString();
				netStr = splitNetStr(netStr);
				// Replaces _equip with the model parsed from the reply, so the limit check and the
				// refresh below see the new level.
				_equip = _equip.InitPlayerEquipWithNetString(netStr);
				_infoCtrl.playQianghuaEffect();
				_infoCtrl.ReLoad(_equip,willUseEquips, true);
				// 判断极限值
				if (_equip.developInfo == null) // 到达强化上限
				{
					AlertManager.ShowMini(Strings._(Strings.EquipAtMaxDevelopLevel));
					// Runs before initOrRefresh below, which then finds developInfo null and
					// updates only the description.
					_infoCtrl.OnClickDevelop(true);
				}
				initOrRefresh(_equip,_infoCtrl, _addDepth);
			}
			else if (resultCode == 1)
			{
				AlertManager.ShowMini("error code : 1");
			}
			else if (resultCode == 2)
			{
				AlertManager.ShowMini(Strings._(Strings.EquipAtMaxDevelopLevel));
			}
			else if (resultCode == 3)	// 材料装备不足
			{
				AlertManager.ShowMini(Strings._(Strings.MaterialEquipNotEnough));
			}
			else if (resultCode == 4)
			{
				AlertManager.ShowMini(Strings._(Strings.resourceNotEnough));
			}
		}
		);
    }

    /// <summary>
    /// Precondition for the click handler: when developInfo is null it shows the max-level alert
    /// and returns false, so no request is sent.
    /// </summary>
    public bool JudgeSubmit()
    {
		if (_equip.developInfo == null)
		{
			AlertManager.ShowMini(Strings._(Strings.EquipAtMaxDevelopLevel));
			return false;
		}
        return true;
    }

    /// <summary>
    /// Returns the text after the first '#' up to the next double quote, e.g. x#abc"y gives abc;
    /// the input must contain at least one '#'.
    /// </summary>
    private string splitNetStr(string netStr)
    {
        string[] s1 = netStr.Split('#');
        string[] s2 = s1[1].Split('\"');
        return s2[0];
    }

    private void OnClickAdd()
    {
        Debug.LogError("OnClickAdd");
    }
}
