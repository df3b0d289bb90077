/*
 * Hosts a tabbed panel. Each KuaFuOptionBtnItemCtrl tab reports its check to RefreshUIWhenChecked.
 * That method restyles every tab, clears contentAnchor and opens the matching sub-panel under the
 * same anchor through that sub-controller's static Show. Awake loads the background and fills the
 * tab titles from a comma-separated localized string. SetMainBtnStatus later decides which
 * optional tab buttons are visible from the current stage and a config flag, then re-lays the
 * grid. The static isFromHomeToShouYe flag lets one ShouYe opening skip the entry request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KuaFuMainCtrl : UnityEngine.MonoBehaviour {
  private void Awake()
  {
    TextureLoader.BeginLoad(this.bg, "KuaFu/kg_bg.jpg", null, false, false);
    // Titles are matched to labels by position, so the localized list needs at least as many
    // comma-separated entries as optionBtnTitles has labels.
    String[] titles = Strings._(Strings.KuaFuBtnTitles, true).Split(',');
    for (int i = 0; i < this.optionBtnTitles.Length; i++)
    {
        this.optionBtnTitles[i].text = titles[i];
    }
    // Both optional tabs start hidden; only SetMainBtnStatus turns them back on.
    this.btnTelvarelCaiShouYi.SetActive(false);
    this.btnBattleRecord.SetActive(false);
  }
  public List<KuaFuOptionBtnItemCtrl> optionItemCtrls;
  /// <summary>
  /// Static, so it is shared across instances; OnClickShouYe consumes it by resetting it to false
  /// after one direct open.
  /// </summary>
  public static bool isFromHomeToShouYe = false;
  public UILabel[] optionBtnTitles;
  public GameObject bg;
  public Transform contentAnchor;
  public GameObject btnCanSaiXiangQing;
  public GameObject btnTelvarelCaiShouYi;
  public GameObject btnBattleRecord;
  public UIGrid btnsGrid;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

  /// <summary>
  /// The record button shows once the stage reaches StageFirst. The TelvarelCaiShouYi button needs
  /// both the config key IsShowCaiPiaoReleated to equal "1" and the stage to have reached JueSai;
  /// failing either hides it.
  /// </summary>
  public void SetMainBtnStatus()
  {
    var progress = KuaFu_ShouYeCtrl.KuaFuCurrStage;
    if (progress < KFProGress.StageFirst)
    {
        btnBattleRecord.SetActive(false);
    }
    else
    {
        btnBattleRecord.SetActive(true);
    }

    var caipiaoOpenOrClose = ConfigSystem.GetInstance().GetParamByKey("IsShowCaiPiaoReleated").ToString() == "1";
    bool isStateShow = true;
    if (!caipiaoOpenOrClose)
    {
        isStateShow = false;
    }

    if (progress < KFProGress.JueSai)
    {
        isStateShow = false;
    }

    if (!isStateShow)
    {
        btnTelvarelCaiShouYi.SetActive(false);
    }
    else
    {
        btnTelvarelCaiShouYi.SetActive(true);
    }

    // Toggling buttons changes which grid children are active, so the grid must be laid out again.
    btnsGrid.Reposition();
  }

  void OnClickGuize()
  {
    KuaFu_GuiZeCtrl.Show(this, this.contentAnchor);
  }

  void OnClickShouYe()
  {
    // The normal path goes through Common.RequestAndJudgeEnterKuaFu and shows ShouYe only in its
    // callback. The flagged path shows it at once and clears the flag, so the next click is
    // checked again.
    if (!isFromHomeToShouYe)
    {
        Common.RequestAndJudgeEnterKuaFu(
        new CallBackVoid(() =>
        {
            KuaFu_ShouYeCtrl.Show(this, this.contentAnchor);

        })
        , null);
    }
    else
    {
        KuaFu_ShouYeCtrl.Show(this, this.contentAnchor);
        isFromHomeToShouYe = false;
    }
  }

  /// <summary>
  /// Clears the content first so the re-shown ShouYe panel does not stack on the old one.
  /// </summary>
  public void RefreshShouYe()
  {
      Common.ClearAllOldContents(this.contentAnchor, false);
      OnClickShouYe();
  }

  void OnClickXiangQing()
  {
    KF_CanSaiXiangQingCtrl.Show(this, this.contentAnchor);
  }

  void OnClickTelvarelCaiShouyi()
  {
    KuaFu_TelvarelCaiShouYi.Show(this, this.contentAnchor);
  }
  void OnClickJiangPing()
  {
    DataHelper.Rpc("cross.logic_bonus_preview.on_info"
                          , null
                          ,
                          delegate(ushort m, ushort s, Dictionary<string, object> rst)
                          {
                              // The panel opens only when the reply's "rst" entry is a dictionary;
                              // otherwise the click shows nothing.
                              Dictionary<string, object> rstDic = rst["rst"] as Dictionary<string, object>;
                              if (rstDic != null)
                              {
                                  KuaFu_AwardPreviewCtrl.Show(this, this.contentAnchor, rstDic);
                              }
                          }

                         );
  }
  void OnClickBattleRecord()
  {
    Kuafu_BattleRecordCtrl.Show(this, this.contentAnchor);
  }

  /// <summary>
  /// Called by a tab when it becomes checked.
  /// </summary>
  public void RefreshUIWhenChecked(KuaFuOptionBtnItemCtrl checkedOne)
  {
    if (this.optionItemCtrls == null)
    {
        Debug.LogError("optionItemCtrls == null");
        return;
    }

    for (int i = 0; i < this.optionItemCtrls.Count; i++)
    {
        // Each tab gets true only if it is the checked one, so only that tab is styled as
        // selected.
        this.optionItemCtrls[i].RefreshUI(checkedOne == this.optionItemCtrls[i]);
    }
    // Clearing before the switch leaves at most one sub-panel under contentAnchor; a type with no
    // case leaves the area empty.
    Common.ClearAllOldContents(this.contentAnchor,false);


    switch (checkedOne.type)
    {
        case KFCurrCheckType.GuiZe:
            {
                OnClickGuize();
            }
            break;
        case KFCurrCheckType.ShouYe:
            {
                OnClickShouYe();
            }
            break;
        case KFCurrCheckType.XiangQing:
            {
                OnClickXiangQing();
            }
            break;
        case KFCurrCheckType.TelvarelCaiShouYi:
            {
                OnClickTelvarelCaiShouyi();
            }
            break;
        case KFCurrCheckType.JiangPing:
            {
                OnClickJiangPing();
            }
            break;
        case KFCurrCheckType.BattleRecord:
            {
                OnClickBattleRecord();
            }
            break;
    }
  }
}
