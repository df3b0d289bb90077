/*
 * Runs the ShiLi management screen with six radio tabs. NeiZheng, XiaDi, Shop and GuoKu clear
 * itemContentAnchor, show their panel and remember the choice in App.Session["ShiliCheckBtn"],
 * which Start uses to reselect a tab. FuBen and ZhengBa only show a not-open message and uncheck
 * themselves. Red point markers are cached per tab and toggled by showRedpoint. When another
 * component has registered onQuitShiliManager, a scene return is handed to it along with a
 * callback that goes to Home.
 */
using UnityEngine;

public class ShiLiManageCtrl : MonoBehaviour {

  public Transform itemContentAnchor;
  public UIGrid btnsGrid;
  public UICheckbox btnCheckNeiZheng = null;
  public UICheckbox btnCheckZhengBa = null;
  public UICheckbox btnCheckXiaDi = null;
  public UICheckbox btnCheckShop = null;
  public UICheckbox btnCheckFuBen = null;
  public UICheckbox btnCheckGuoKu = null;
  public UILabel btnNeiZhengLabel;
  public UILabel btnZhengBaLabel;
  public UILabel btnXiaDiLabel;
  public UILabel btnShopLabel;
  public UILabel btnFuBenLabel;
  public UILabel btnGuoKuLabel;
  /// <summary>
  /// ShiLi level required for the shop. It is read from config in initAwake and set to 0 when
  /// VIP-related content is hidden.
  /// </summary>
  int _shiliLvOpenShop = 0;
  public UISprite btnShopBgSprite;
  public Transform checkBtnsRoot;

  public GameObject rpNeiZheng;
  public GameObject rpXiaDi;
  public GameObject rpGuoku;
  public GameObject rpShop;
  public GameObject rpFuBen;
  public GameObject rpZhengBa;
  RedPointDialogCtrl _rpNeiZheng;
  RedPointDialogCtrl _rpXiaDi;
  RedPointDialogCtrl _rpGuoku;
  RedPointDialogCtrl _rpShop;
  RedPointDialogCtrl _rpFuBen;
  RedPointDialogCtrl _rpZhengBa;

  public delegate void OnHandlerManagerQuit();
  public delegate void OnQuitShiliManager(OnHandlerManagerQuit quit);
  /// <summary>
  /// Static, so the handler assigned last stays in effect across instances. It receives the
  /// callback it must call for the return to Home to happen.
  /// </summary>
  public static OnQuitShiliManager onQuitShiliManager;

  void Awake() {
    initAwake();
  }
  void initAwake() {
    btnNeiZhengLabel.text = Strings._(Strings.ShiLiBtnTitleNeizheng, true);
    btnZhengBaLabel.text = Strings._(Strings.ShiLiBtnTitleZhengBa, true);
    btnXiaDiLabel.text = Strings._(Strings.ShiLiBtnTitleXiaDi, true);
    btnShopLabel.text = Strings._(Strings.ShiLiBtnTitleShop, true);
    btnFuBenLabel.text = Strings._(Strings.ShiLiBtnTitleFuben, true);
    btnGuoKuLabel.text = Strings._(Strings.ShiLiBtnTitleGuoKu, true);
    _shiliLvOpenShop = int.Parse(ConfigSystem.GetInstance().GetParamByKey("ShiliShopOpenShiliLv").ToString());
    SetBtnShopStatus();
  }

  /// <summary>
  /// Below the required level, the shop button is drawn black and detached from the radio group, so
  /// checking it does not uncheck the current tab; OnClickOptionShop then refuses it. sParamShiLiLv
  /// must parse as an integer.
  /// </summary>
  public void SetBtnShopStatus() {
    if (int.Parse(RoleData.Own().sParamShiLiLv) < _shiliLvOpenShop) {
      btnShopBgSprite.color = Color.black;
      btnCheckShop.radioButtonRoot = null;
    } else {
      btnShopBgSprite.color = Color.white;
      btnCheckShop.radioButtonRoot = checkBtnsRoot;
    }
  }

  // Use this for initialization
  void Start() {
    setCheckbtn();
  }

  // Update is called once per frame
  void Update() {

  }

  void OnEnable() {
    SceneManager.onWillReturnScene += OnWillReturn;
  }

  void OnDisable() {
    SceneManager.onWillReturnScene -= OnWillReturn;
  }

  /// <summary>
  /// When a handler is registered, going Home happens only if that handler calls the callback it is
  /// given.
  /// </summary>
  bool OnWillReturn() {
    if (onQuitShiliManager != null) {
      onQuitShiliManager(() => {
        App.Forward(Scenes.Home);
      });
    } else {
      App.Forward(Scenes.Home);
    }
    return false;
  }

  /// <summary>
  /// Drives three markers from state. NeiZheng uses six role flags, XiaDi uses two flags or any
  /// group red point, and GuoKu uses one flag. A flag counts as set only when it equals the string
  /// "1".
  /// </summary>
  public void RefreshRedpoints() {
    RoleData dataOwn = RoleData.Own();
    // 内政
    showRedpoint(
      dataOwn.sParamShiliSign == "1" || dataOwn.sParamShiliSignAwards == "1"
      || dataOwn.sParamShiliXianjin == "1" || dataOwn.sParamShiliMember == "1"
      || dataOwn.sParamShiliMemberCheck == "1" || dataOwn.sParamShiliManage == "1",
      rpNeiZheng, ref _rpNeiZheng
    );
    showRedpoint(
dataOwn.sParamShiliHistory == "1" || dataOwn.sParamShiliBuFang == "1" || ShiLiCardGroupEditCtrl.ShiliGroupHasRedPoint(),
rpXiaDi, ref _rpXiaDi
);
    showRedpoint(dataOwn.sParamShiliGuoKu == "1", rpGuoku, ref _rpGuoku);
  }

  /// <summary>
  /// ref lets one helper update whichever cached field is passed in. A marker is created only when
  /// none is cached, so repeated calls never stack markers.
  /// </summary>
  void showRedpoint(bool isShow, GameObject rpAnchor, ref RedPointDialogCtrl _rp) {
    if (isShow) {
      if (_rp == null) {
        _rp = RedPointDialogCtrl.Show(rpAnchor, 0, RedpointRelatedAssets.ShiliRelate);
      }
    } else if (_rp != null) {
      _rp.DestoryGo();
      _rp = null;
    }
  }

  /// <summary>
  /// A missing or unrecognized session value falls back to the NeiZheng tab.
  /// </summary>
  void setCheckbtn() {
    if (App.Session["ShiliCheckBtn"] != null) {
      string _checkBtn = App.Session["ShiliCheckBtn"].ToString();
      if (_checkBtn == "NeiZheng") {
        btnCheckNeiZheng.isChecked = true;
      } else if (_checkBtn == "ZhengBa") {
        btnCheckZhengBa.isChecked = true;
      } else if (_checkBtn == "XiaDi") {
        btnCheckXiaDi.isChecked = true;
      } else if (_checkBtn == "Shop") {
        btnCheckShop.isChecked = true;
      } else if (_checkBtn == "FuBen") {
        btnCheckFuBen.isChecked = true;
      } else if (_checkBtn == "GuoKu") {
        btnCheckGuoKu.isChecked = true;
      } else {
        btnCheckNeiZheng.isChecked = true;
      }
    } else {
      btnCheckNeiZheng.isChecked = true;
    }

    // With VIP-related content hidden, FuBen and ZhengBa disappear and the remaining four buttons
    // get wider cells. The shop requirement also drops to 0, which unlocks the shop at any level.
    if (!Common.IsShowVipRelated()) {
      btnCheckFuBen.gameObject.SetActive(false);
      btnCheckZhengBa.gameObject.SetActive(false);
      btnsGrid.cellWidth = 150f;
      btnsGrid.Reposition();

      _shiliLvOpenShop = 0;
      SetBtnShopStatus();
    } else {
      btnCheckFuBen.gameObject.SetActive(true);
      btnCheckZhengBa.gameObject.SetActive(true);
      btnsGrid.cellWidth = 105f;
      btnsGrid.Reposition();
    }
  }

  /// <summary>
  /// Each handler acts only on becoming checked. It refreshes all markers and then removes the
  /// marker of the tab being opened.
  /// </summary>
  void OnClickOptionNeiZheng(bool isChecked) {
    if (isChecked) {
      RefreshRedpoints();
      showRedpoint(false, rpNeiZheng, ref _rpNeiZheng);
      Common.ClearAllOldContents(itemContentAnchor);
      ShiLiNeiZhengCtrl.Show(itemContentAnchor, this);
      App.Session["ShiliCheckBtn"] = "NeiZheng";
    }
  }

  void OnClickOptionXiaDi(bool isChecked) {
    if (isChecked) {
      RefreshRedpoints();
      showRedpoint(false, rpXiaDi, ref _rpXiaDi);
      Common.ClearAllOldContents(itemContentAnchor);
      ShiLiXiaDiCtrl.Show(itemContentAnchor);
      App.Session["ShiliCheckBtn"] = "XiaDi";
    }
  }

  void OnClickOptionShop(bool isChecked) {
    if (isChecked) {
      RefreshRedpoints();
      showRedpoint(false, rpShop, ref _rpShop);
      // Refused below the required level: it shows NeedShiLiLv with # replaced by the level and
      // unchecks the button, leaving the content and the session value unchanged. Example: with a
      // requirement of 5, a player at level 3 sees the message with 5.
      if (int.Parse(RoleData.Own().sParamShiLiLv) < _shiliLvOpenShop) {
        AlertManager.ShowMini(Strings._(Strings.NeedShiLiLv, true).Replace("#", _shiliLvOpenShop.ToString()));
        btnCheckShop.isChecked = false;
        return;
      }
      Common.ClearAllOldContents(itemContentAnchor);
      ShiLiShopCtrl.Show(itemContentAnchor);
      App.Session["ShiliCheckBtn"] = "Shop";
    }
  }

  void OnClickOptionGuoKu(bool isChecked) {
    if (isChecked) {
      RefreshRedpoints();
      showRedpoint(false, rpGuoku, ref _rpGuoku);
      Common.ClearAllOldContents(itemContentAnchor);
      ShiLiGuoKuCtrl.Show(itemContentAnchor);
      App.Session["ShiliCheckBtn"] = "GuoKu";
    }
  }

  /// <summary>
  /// Never opens content: it always shows NoOpen and unchecks itself. OnClickOptionZhengBa behaves
  /// the same way.
  /// </summary>
  void OnClickOptionFuBen(bool isChecked) {
    if (isChecked) {
      RefreshRedpoints();
      showRedpoint(false, rpFuBen, ref _rpFuBen);
      AlertManager.ShowMini(Strings._(Strings.NoOpen, true));
      btnCheckFuBen.isChecked = false;
      return;
    }
  }

  void OnClickEmail(bool isChecked) {
    if (isChecked) {
      // Sets EmailTag in the session before leaving for the mailbox scene.
      App.Session["EmailTag"] = "shiliEmail";
      App.Forward(Scenes.MailBox);
    }
  }

  void OnClickOptionZhengBa(bool isChecked) {
    if (isChecked) {
      RefreshRedpoints();
      showRedpoint(false, rpZhengBa, ref _rpZhengBa);
      AlertManager.ShowMini(Strings._(Strings.NoOpen, true));
      btnCheckZhengBa.isChecked = false;
      return;
    }
  }

  /// <summary>
  /// Empties the remembered tab, which setCheckbtn then treats like an unrecognized value, so it
  /// selects NeiZheng.
  /// </summary>
  public static void ResetDataWhenClearClient() {
    App.Session["ShiliCheckBtn"] = string.Empty;
  }

}
