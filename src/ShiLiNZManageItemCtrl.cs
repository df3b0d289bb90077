/*
 * Shows one manage-job row and lets its member be set or unset. Show instantiates the row prefab
 * under a parent, and initUI stores the data and the parent controller before drawing the row. A
 * click on a filled row unsets the member through a server request after confirmation. A click on
 * an empty row asks the parent for all members and opens a picker. RefreshCurrData reports each
 * change to the parent before it updates the row.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShiLiNZManageItemCtrl : MonoBehaviour {
  public UILabel manageJobName;
  public UILabel tip;
  public UILabel btnLabel;
  public GameObject symbolImg;
  public Transform memberAnchor;
  ShiliNzManageItemData _currData;
  ShiliNZ_ManageCtrl _parentCtrl;

  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {

  }

  public static void Show(ShiliNZ_ManageCtrl parentCtrl, Transform parent, ShiliNzManageItemData data, int index) {
    GameObject o = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiliNz_manageItem")) as GameObject;
    Transform ot = o.transform;
    o.name = "manageItem" + index;
    ot.parent = parent;
    ot.localScale = Vector3.one;
    ot.localPosition = Vector3.zero;
    ShiLiNZManageItemCtrl ctrl = o.GetComponent<ShiLiNZManageItemCtrl>();
    ctrl.initUI(parentCtrl, data);
  }

  void initUI(ShiliNZ_ManageCtrl parentCtrl, ShiliNzManageItemData data) {
    _currData = data;
    _parentCtrl = parentCtrl;
    refreshUI();
  }

  /// <summary>
  /// A filled row shows the member under memberAnchor, and clicking that member also triggers set
  /// or unset. An empty row shows a tip with # replaced by the job name. The symbol path is
  /// symbolImg plus ".png".
  /// </summary>
  void refreshUI() {
    manageJobName.text = _currData.manageJob;
    Common.ClearAllOldContents(memberAnchor);
    if (_currData.hasBeenSet) {
      btnLabel.text = Strings._(Strings.UnSetShiLiManageJob, true);
      tip.text = string.Empty;
      ShiliNz_manage_memberItemCtrl.Show(memberAnchor, _currData.memberInfo, 10, delegate (ShiLiMemBerInfo member) {
        OnClickSetOrUnSet();
      });
    } else {
      btnLabel.text = Strings._(Strings.SetShiLiManageJob, true);
      tip.text = Strings._(Strings.UnSetShiLiManageJobTip, true).Replace("#", _currData.manageJob);
    }
    TextureLoader.BeginLoad(symbolImg, "NewSysOpen/" + _currData.symbolImg + ".png");
  }

  /// <summary>
  /// The parent gets the old and the new member before _currData changes, so it still sees the
  /// previous one. Passing null empties the row.
  /// </summary>
  public void RefreshCurrData(ShiLiMemBerInfo newMember) {
    _parentCtrl.ChangeCurrManagers(_currData.memberInfo, newMember);
    if (newMember != null) {
      _currData.memberInfo = newMember;
      _currData.hasBeenSet = true;
    } else {
      _currData.memberInfo = null;
      _currData.hasBeenSet = false;
    }
    refreshUI();
  }

  void OnClickSetOrUnSet() {
    if (_currData.hasBeenSet) {
      AlertManager.ShowModal(
        Strings._(Strings.UnSetManageJobTip, true).Replace("#", _currData.memberInfo.nickName).Replace("@", _currData.manageJob),
        delegate {
          requestUnSetManageJob();
        }
      );
    } else {
      // 请求所有成员
      _parentCtrl.RequestAllMembers(delegate (List<ShiLiMemBerInfo> members) {
        showMembers(members);
      });
    }
  }

  void requestUnSetManageJob() {
    // Builds a comma-separated request: 2, the player id and the job type. Example: player 77 with
    // job type 3 gives "2,77,3".
    string reqStr = "2," + _currData.memberInfo.playerId + "," + _currData.manageJobType;
    DataHelper.GetInstance().RequestCommon(CommonReqType.SetOrUnSetManageJob, false, reqStr, delegate (ushort m, ushort s, Dictionary<string, object> rst) {
      // Only result 2 clears the row. 1000 logs an error, 1001 shows a permission message, and any
      // other code does nothing.
      int commd = int.Parse(rst["result_out"].ToString());
      if (commd == 2) { // 管理职位成功
        RefreshCurrData(null);
      } else if (commd == 1000) { // 数据异常
        Debug.LogError("数据异常");
      } else if (commd == 1001) { // 权限不足
        AlertManager.ShowMini(Strings._(Strings.OnlyKingCanSetManageJob, true));
      }
    });
  }

  void showMembers(List<ShiLiMemBerInfo> members) {
    // A null or empty member list only shows a message; the picker is not opened.
    if (members == null || members.Count == 0) {
      AlertManager.ShowMini(Strings._(Strings.NoMemberInShiLi, true));
      return;
    }
    // 转到显示设置成员头像界面
    ShiliNz_manage_memberCtrl.Show(this, members, _currData.manageJobType);
  }
}
