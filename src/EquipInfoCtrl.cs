/*
 * Runs the equipment detail dialog. The static show opens a framed prefab, finds this component in
 * it and hands init the equipment, the clicked item and a depth offset that every child panel
 * reuses plus a small step. Tab handlers switch the center and right panels and rebuild the
 * content under contentAnchor with a strengthening, advance or awakening panel. Those panels call
 * back into ReLoad, the effect players and AlfterRebirthSucceed after a server success. ReLoad
 * drops consumed materials from the owned list, refreshes the summary, the originating item and
 * the skill texts, then raises onNeedReload.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipInfoCtrl : MonoBehaviour 
{
	public GameObject btnDetail;
	public GameObject btnQiangHua;
	public GameObject btnJueXing;

	public GameObject right;
	public GameObject centerNotJinjie;
	public GameObject centerJinjie;

	public GameObject topAnchor;
	public GameObject contentAnchor;
	public GameObject JinJieGrid;
	public GameObject btnGotoSmithy;
	public GameObject effectQianghua;
	public GameObject effectRebirth;

	public UISprite qianghuaBG;
	public UISprite qianghuaCheckedBG;

	public UILabel xiangqing;
	public UILabel qianghua;
	public UILabel jinjie;
	public UILabel juexing;
	public UILabel btnGoToTiejiang;
	
	public UILabel equipTexiao;
	public UILabel zhuanshuTexiao;
	
	public UILabel equipContent;
	public UILabel zhuanshuContent;
	public UILabel equipMiaoshu;
	public UILabel chooseFangXiang;
	public UILabel atMaxTip;
	public UILabel chengseKaiqi;
	public UILabel equipDesc;

	private CommonDialogFrameCtrl _frame;
	private int _addDepth;
	private EquipModel _equip;
	
	private bool _isShowDevelopBtns;

	private EquipSimpleInfoCtrl _infoCtrl;
	private EquipItemCtrl _clickedItemCtrl;

	public delegate void OnNeedReload(EquipModel equipold, List<EquipModel> usedMaterialEquip);

	/// <summary>
	/// Static, so it is shared by every open dialog and stays set after this one closes.
	/// </summary>
	public static OnNeedReload onNeedReload;

	/// <summary>
	/// Created on the first advance view and reused afterwards; surplus items are hidden rather
	/// than removed, so its count can exceed the current target list.
	/// </summary>
	private List<EquipRebirthChooseItemCtrl> _rebirthItemCtrls;

	public EquipJinjieCtrl JinjieCtrl;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public static EquipInfoCtrl show(EquipModel equip, EquipItemCtrl itemCtrl, bool isShowDevelopBtns, int addDepth = 600)
	{
		// The offset never goes below 200: a caller passing 150 gets 200, and the default stays
		// 600.
		addDepth = addDepth >= 200 ? addDepth : 200;
		CommonDialogFrameCtrl frame = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/Equipment/EquipInfo",1f, addDepth);
		EquipInfoCtrl infoCtrl = frame.GetComponentInChildren<EquipInfoCtrl>();
		if (isShowDevelopBtns == false)
		{
			infoCtrl.gameObject.transform.localPosition = new Vector3(170f, 0, 0);
		}
		infoCtrl.init(frame, equip, itemCtrl, isShowDevelopBtns, addDepth);
		return infoCtrl;
	}

	private void init(CommonDialogFrameCtrl frame, EquipModel equip, EquipItemCtrl itemCtrl, bool isShowDevelopBtns, int addDepth)
	{
		frame.onClose = OnFrameClose;
		_frame = frame;
		_equip = equip;
		_clickedItemCtrl = itemCtrl;
		_addDepth = addDepth;
		_isShowDevelopBtns = isShowDevelopBtns;

		btnQiangHua.SetActive(isShowDevelopBtns);

		// The smithy shortcut is hidden when the smithy is already the top scene.
		btnGotoSmithy.SetActive(!isInSmithy());

		_infoCtrl = EquipSimpleInfoCtrl.Show(topAnchor.transform, _equip, _addDepth + 5, false);


		// Despite its name, hideDevelopBtns hides the develop button only when there is neither
		// developInfo nor an advance target; otherwise it hides the detail button, makes the
		// develop tab start checked and moves it up 88.5 units.
		if (_isShowDevelopBtns)
		{
			hideDevelopBtns();
		}
		initLabel();

	}

	private void initLabel()
	{
		xiangqing.text = Strings._(Strings.CardInfolabel[0], true);
		
		// The develop tab reads as strengthening while developInfo exists and as advancement
		// otherwise; OnClickDevelop uses the same test to pick its panel.
		if (_equip.developInfo != null)
		{
			qianghua.text = Strings._(Strings.CardInfolabel[1], true);
		}
		else
		{
			qianghua.text = Strings._(Strings.CardInfolabel[2], true);
		}

		juexing.text = Strings._(Strings.JueXing, true);
		equipTexiao.text = Strings._(Strings.EquipEffect, true);
		zhuanshuTexiao.text = Strings._(Strings.ZhuanshuEffect, true);
		btnGoToTiejiang.text = Strings._(Strings.GoTOSmithy, true);
		chooseFangXiang.text = Strings._(Strings.ChooseJinjieFX, true);
		chengseKaiqi.text = Strings._(Strings.OrangeOpen, true);
		equipDesc.text = _equip.describe;
		equipMiaoshu.text = _equip.describe;
		setSkillDesc();
	}

	public void ReLoad(EquipModel equip, List<EquipModel> usedMaterialEquip, bool requestSaveFight = true)
	{
		_equip = equip;
		equipDesc.text = _equip.describe;
		equipMiaoshu.text = _equip.describe;

		// A null list or null entries are skipped; the awakening panel passes null because it
		// consumes no equipment.
		if (usedMaterialEquip != null)
		{
			for (int i = 0; i < usedMaterialEquip.Count; i++)
			{
				EquipModel model = usedMaterialEquip[i];
				if (model != null)
				{
					EquipSystem.GetInstance().RemoveOwnEquipByPCId(model.peid);
				}
			}
		}
		
		_infoCtrl.initAndRefresh(equip, _addDepth + 20, false);
		
		setSkillDesc();
				
		// The grid item that opened the dialog is refreshed with the new equipment as well.
		if (_clickedItemCtrl != null)
		{
			_clickedItemCtrl.RefreshDataAndUI(_equip);
		}

		if (requestSaveFight)
		{
			CardHelper.RequestSaveGroupFightByChangedEquipPeid(_equip.peid);
		}
		if (onNeedReload != null)
		{
			onNeedReload(_equip, usedMaterialEquip);
		}
	}

	private void OnCheckDetail(bool isChecked)
	{
		if (isChecked)
		{
			ClearOldDynamicContent();
			centerJinjie.SetActive(false);
			centerNotJinjie.SetActive(true);
			right.SetActive(false);
			atMaxTip.gameObject.SetActive(false);
		}
	}

	private void OnCheckQiangHua(bool isChecked)
	{
		if (isChecked)
		{
			right.SetActive(true);
			ClearOldDynamicContent();
			centerJinjie.SetActive(false);
			centerNotJinjie.SetActive(true);
			atMaxTip.gameObject.SetActive(false);
			// Built only after ClearOldDynamicContent has emptied contentAnchor.
			EquipQianghuaCtrl.Show(contentAnchor.transform, _equip, this, _addDepth + 5);
		}
	}

	/// <summary>
	/// Strengthening while developInfo exists, otherwise advancement if there are targets; with
	/// neither, the develop button is hidden and the awakening button is shifted up 88.5 units from
	/// where it stands.
	/// </summary>
	public void OnClickDevelop(bool isChecked)
	{
		if (isChecked)
		{
			if (_equip.developInfo != null)
			{
				qianghua.text = Strings._(Strings.CardInfolabel[1], true);
				OnCheckQiangHua(isChecked);
			}
			else if (_equip.rebirthToModels.Count != 0)
			{
				qianghua.text = Strings._(Strings.CardInfolabel[2], true);
				OnCheckJinJie(isChecked);
			}
			else
			{
				right.SetActive(false);
				Transform achor = btnJueXing.transform;
				Vector3 pos = achor.localPosition;
				float bletX = 88.5f;
				achor.localPosition = new Vector3(pos.x, pos.y + bletX, pos.z);
				btnQiangHua.SetActive(false);
			}
		}
	}

	private void hideDevelopBtns()
	{
		if (_equip.developInfo == null && _equip.rebirthToModels.Count == 0)
		{
			btnQiangHua.SetActive(false);
		}
		else
		{
			btnDetail.SetActive(false);
			btnQiangHua.GetComponent<UICheckbox>().startsChecked = true;
			Transform achor = btnQiangHua.transform;
			Vector3 pos = achor.localPosition;
			float bletX = 88.5f;
			achor.localPosition = new Vector3(pos.x, pos.y + bletX, pos.z);
			
			
			qianghuaBG.spriteName = "equipment_frame_button1_u";
			
			qianghuaCheckedBG.spriteName = "equipment_frame_button1_d";
		}
	}

	private void OnCheckJinJie(bool isChecked)
	{
		if (isChecked)
		{
			right.SetActive(true);
			ClearOldDynamicContent();
			centerJinjie.SetActive(true);
			centerNotJinjie.SetActive(false);
			
			Transform grid = JinJieGrid.transform;
			List<EquipModel> rebirthEquips = _equip.rebirthToModels;
			// With no targets both side panels are hidden and nothing is built, which also keeps
			// rebirthEquips[0] below from being read on an empty list.
			if (rebirthEquips.Count == 0)
			{
				right.SetActive(false);
				centerJinjie.SetActive(false);
				return;
			}
			if (_rebirthItemCtrls == null)
			{
				_rebirthItemCtrls = new List<EquipRebirthChooseItemCtrl>();
				for (int i = 0; i < rebirthEquips.Count; i++)
				{
					EquipRebirthChooseItemCtrl ctrl = EquipRebirthChooseItemCtrl.Show(grid, this, _equip, rebirthEquips[i],  i, _addDepth + 50);
					_rebirthItemCtrls.Add(ctrl);
				}
			}
			else
			{
				// Items are reused by index: 3 cached and 2 targets refreshes items 0 and 1 and
				// hides item 2; 2 cached and 3 targets refreshes items 0 and 1 and creates item 2.
				if (_rebirthItemCtrls.Count >= rebirthEquips.Count)
				{
					for (int i = 0; i < rebirthEquips.Count; i++)
					{
						_rebirthItemCtrls[i].initOrRefresh(this, _equip, rebirthEquips[i], i, _addDepth + 50);
					}
					for (int i = rebirthEquips.Count; i < _rebirthItemCtrls.Count; i++)
					{
						_rebirthItemCtrls[i].gameObject.SetActive(false);
					}
				}
				else
				{
					for (int i = 0; i < _rebirthItemCtrls.Count; i++)
					{
						_rebirthItemCtrls[i].initOrRefresh(this, _equip, rebirthEquips[i], i, _addDepth + 50);
					}

					for (int i = _rebirthItemCtrls.Count; i < rebirthEquips.Count; i++)
					{
						EquipRebirthChooseItemCtrl ctrl = EquipRebirthChooseItemCtrl.Show(grid, this, _equip, rebirthEquips[i],  i, _addDepth + 50);
						_rebirthItemCtrls.Add(ctrl);
					}
				}
			}
			
			JinJieGrid.GetComponent<UIGrid>().repositionNow = true;

			
			// The first target starts highlighted, matching the advance panel that is built next
			// for rebirthEquips[0].
			ChangeFocusSprit(0);

			//add content item
			JinjieCtrl = EquipJinjieCtrl.Show(contentAnchor.transform, _equip, rebirthEquips[0], this, _addDepth + 5);
		}
	}

	/// <summary>
	/// Re-runs OnClickDevelop so the tab follows the equipment's new state: strengthening, the next
	/// advance targets, or neither.
	/// </summary>
	public void AlfterRebirthSucceed()
	{
		OnClickDevelop(true);
	}

	/// <summary>
	/// An index outside the list hides every focus sprite; expects _rebirthItemCtrls to exist,
	/// which holds once OnCheckJinJie has got past its empty check.
	/// </summary>
	public void ChangeFocusSprit(int index)
	{
		for (int i = 0; i < _rebirthItemCtrls.Count; i++)
		{
			if (i == index)
			{
				_rebirthItemCtrls[i].focusSprit.SetActive(true);
			}
			else
			{
				_rebirthItemCtrls[i].focusSprit.SetActive(false);
			}
		}
	}

	private void OnCheckJueXing(bool isChecked)
	{
		if (isChecked)
		{
			Debug.LogError("OnCheckJueXing");
			ClearOldDynamicContent();
			centerJinjie.SetActive(false);
			centerNotJinjie.SetActive(true);
			atMaxTip.gameObject.SetActive(false);
			
			// The tip puts the awakening tab's own label text into the '#' placeholder; the right
			// panel keeps its previous state in this branch.
			if (_equip.jueXingInfo == null)
			{
				Debug.LogError("juexing Info = null");
				atMaxTip.text = Strings._(Strings.AtMaxCantDevelop, true).Replace("#", juexing.text);
				atMaxTip.gameObject.SetActive(true);
			}
			else
			{
				right.SetActive(true);
				EquipJuexingCtrl.Show(contentAnchor.transform, _equip, this, _addDepth + 5);
			}
		}
	}

	private void OnClickGoToTieJiang()
	{
		if (!LevelOpenSystem.needOpenByLv(42))
		{
			return;
		}
		App.Forward(Scenes.EquipmentSmithy);
	}

	private void ClearOldDynamicContent()
	{
		Common.ClearAllOldContents(contentAnchor.transform);
	}

	/// <summary>
	/// Only the first normal and first special skill are shown; null or empty lists, or a special
	/// entry without a skill model, fall back to one placeholder string.
	/// </summary>
	private void setSkillDesc()
	{
		
		if (_equip.nomalSkills != null && _equip.nomalSkills.Count > 0)
		{
			equipContent.text = _equip.nomalSkills[0].Describe;
		}
		else
		{
			equipContent.text = Strings._(Strings.ZanWu, true);
		}
		
		if (_equip.specialSKills != null && _equip.specialSKills.Count > 0 && _equip.specialSKills[0].skillModel != null)
		{
			zhuanshuContent.text = _equip.specialSKills[0].skillModel.Describe;
		}
		else
		{
			zhuanshuContent.text = Strings._(Strings.ZanWu, true);
		}
	}

	/// <summary>
	/// Looks only at the last entry of the scene list, so it expects at least one scene there.
	/// </summary>
	private bool isInSmithy()
	{
		List<string> sceneList = SceneManager.GetInstance().scenes;
		if (sceneList[sceneList.Count - 1] == Scenes.EquipmentSmithy)
		{
			return true;
		}
		return false;
	}

	public bool OnFrameClose()
	{
		return true;
	}

	private void OnClickReturn()
	{
		_frame.OnClickClose();
	}

	private void OnClickHelp()
	{
		HelpCtrl.GetInstance(false, string.Empty, 36);
	}

	/// <summary>
	/// 播放强化特效
	/// </summary>	
	public void playQianghuaEffect()
	{
		effectQianghua.GetComponent<EffectController>().Play(false);
	}
	
	/// <summary>
	/// 播放进阶效果
	/// </summary>	
	public void playRebirthEffect()
	{
		effectRebirth.GetComponent<EffectController>().Play(false);
	}
}
