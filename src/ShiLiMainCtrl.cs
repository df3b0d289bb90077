/*
 * Hosts two ShiLi tabs, create and add. When checked, each replaces the content under
 * itemContentAnchor with its own panel. A scene return always goes to Home.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShiLiMainCtrl : MonoBehaviour {

  public Transform itemContentAnchor;
  public UICheckbox createShiLi;
  public UICheckbox addShiLi;
  public UILabel CreateShiliTitle;
  public UILabel AddShiLiTitle;
  Dictionary<string, object> _createShiLiDic;

  void Awake() {
    initAwake();
  }
  void initAwake() {
    CreateShiliTitle.text = Strings._(Strings.CreateShiLi, true);
    AddShiLiTitle.text = Strings._(Strings.AddShiLi, true);
  }

  // Use this for initialization
  void Start() {
    getSessionAndInit();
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

  bool OnWillReturn() {
    App.Forward(Scenes.Home);
    return false;
  }

  /// <summary>
  /// Only when the session holds shili_data does it check the create tab and keep that data's
  /// Create dictionary for CreateShiLiCtrl. Otherwise no tab is checked here and _createShiLiDic
  /// stays null. shili_data must be a dictionary that has a Create entry.
  /// </summary>
  void getSessionAndInit() {
    if (App.Session["shili_data"] != null) {
      Dictionary<string, object> _dic = App.Session["shili_data"] as Dictionary<string, object>;
      Dictionary<string, object> _createShiliDic = _dic["Create"] as Dictionary<string, object>;
      _createShiLiDic = _createShiliDic;
      createShiLi.isChecked = true;
    }
  }

  /// <summary>
  /// Acts only on becoming checked; unchecking leaves the panel in place until the other tab
  /// replaces it.
  /// </summary>
  void OnClickOptionCreateShiLi(bool isChecked) {
    if (isChecked) {
      Common.ClearAllOldContents(itemContentAnchor);
      CreateShiLiCtrl.Show(itemContentAnchor, _createShiLiDic);
    }
  }

  void OnClickOptionAddShiLi(bool isChecked) {
    if (isChecked) {
      Common.ClearAllOldContents(itemContentAnchor);
      AddShiLiCtrl.Show(itemContentAnchor);
    }
  }
}
