/*
 * Runs a rename dialog. Show opens the frame prefab and hands the old name and callback to initUI.
 * initUI sends request type 1 with an empty name to learn the free-change count and cost.
 * Confirming cleans and checks the name locally, then sends type 2. A successful reply refreshes
 * the count and cost, stores the returned name and passes it to the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModifyNickNameCtrl : MonoBehaviour
{
    private string _lengthTip = "";
    /// <summary>
    /// The limit is counted in Chinese characters. GetLengthDistinguishEnglish is compared against
    /// twice this value, so 6 allows up to 12.
    /// </summary>
    private int _maxChineseLength = 6;

	public UIInput nameInput;
	public UILabel tipLabel;
	public UILabel titleLabel;
	public UILabel btnLabel;
    public UILabel tip2Label;
    public UILabel leftFreeTime;
    private CommonDialogFrameCtrl _frameCtrl;
    public GameObject costAnchor;
    private CallBackString _OnConfirmCallBack;
    private string _oldName;
    private AwardItemUICtrl _costItem;
	private AwardData _cost;

	void Awake(){
		titleLabel.text = Strings._(Strings.ModifyNickName,true);
		btnLabel.text = Strings._(Strings.ConfirmChange,true);

		// In the tip template @ gets the doubled limit and $ the plain one, 12 and 6 here. # is
		// filled with the nickname title for the alert and blanked for the inline tip.
		string tempText = Strings._(Strings.InputStringIsTooLongTip,true).Replace("@",(_maxChineseLength*2).ToString()).Replace("$",_maxChineseLength.ToString());
		
		_lengthTip = tempText.Replace("#",Strings._(Strings.NicNameTitle,true));

		tipLabel.text = "("+tempText.Replace("#",""	)+")";
        tip2Label.text = "(" + Strings._(Strings.TipModifyName) + ")";
        leftFreeTime.text = "";
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public static void Show(string oldName, CallBackString callBack)
	{
        CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/playerInfo/ModiFyNickName", 0.5f, 500, true);
        frameCtrl.closeWhenClickFrame = true;
		ModifyNickNameCtrl ctrl  =  frameCtrl.GetComponentInChildren<ModifyNickNameCtrl>();
        ctrl._frameCtrl = frameCtrl;
        ctrl.initUI(oldName, callBack);
	}

    private void initUI(string oldName, CallBackString callBack)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["nick_name"] = "";
        data["type"] = 1;
        nameInput.text = oldName;
        _oldName = oldName;

        // The callback is stored only when this query succeeds. After an error, a later rename
        // still goes through but the caller is never told.
        DataHelper.GetInstance().SendDataAsync(2, 230, data, true, delegate(ushort m, ushort n, Dictionary<string, object> rst)
        {
            string error = rst.ContainsKey("errmsg") ? rst["errmsg"].ToString() : "";
            if (!string.IsNullOrEmpty(error))
            {
                AlertManager.ShowMini(error);
            }
            else
            {
                string cost = rst["countFree"].ToString();
                leftFreeTime.text = Strings._(Strings.ModifyFreeTime,true).Replace("#", cost);

                var ar= AwardSystem.GetAwardListByTypeIdAndNum(rst["expendResource"].ToString());
                // If expendResource gives no items, _cost keeps its earlier value, which is null
                // on first load.
                if (ar.Count > 0)
                {
                    _cost = ar[0];
                }
                setCost(int.Parse(cost));


                _OnConfirmCallBack = callBack;
            }
        }, null);
    }

	void OnClickCofirmModify(){
        // The cleaned name is written back before the checks, so the user sees it even when it is
        // rejected.
        string newName = Common.ReplaceSpecialChars(nameInput.text);
        newName = Common.ChangeOffString(newName);
        newName = newName.Trim();
        nameInput.text = newName;
		if(newName.Length == 0){
			AlertManager.ShowMini(Strings._(Strings.InputRoleName,true));
			return;
		}
		// The filter runs once more on the already filtered name. The name is rejected if this
		// second pass changes it.
		string word = Common.ChangeOffString(newName);
		if(string.Compare(word,newName) != 0){
			AlertManager.ShowMini(Strings._(Strings.OffString,true));
			return;
		}
		if(Common.GetLengthDistinguishEnglish(newName) > _maxChineseLength*2){
			AlertManager.ShowMini(_lengthTip);
			return;
		}

        // Compared after cleaning, so a name that differs only by surrounding spaces counts as
        // unchanged.
        if (newName == _oldName)
        {
            AlertManager.ShowMini(Strings._(Strings.NoMidify));
            return;
        }
		Dictionary<string ,object>  data = new Dictionary<string, object>();
		data["nick_name"] = newName;
		data["type"] = 2;
		DataHelper.GetInstance().SendDataAsync(2,230,data,true,delegate(ushort m,ushort n,Dictionary<string ,object> rst){
            // Only a non-empty errmsg stops here; an empty one falls through to the success path.
            if(rst.ContainsKey("errmsg"))
            {
                string error = rst["errmsg"].ToString();
                if (!string.IsNullOrEmpty(error))
                {
                    AlertManager.ShowMini(error);
                    return;
                }
            }


			string cost = rst["countFree"].ToString();
            leftFreeTime.text =  Strings._(Strings.ModifyFreeTime,true).Replace("#", cost);

            var ar = AwardSystem.GetAwardListByTypeIdAndNum(rst["expendResource"].ToString());
            if (ar.Count > 0)
            {
                _cost = ar[0];
            }
            setCost(int.Parse(cost));
            



			AlertManager.ShowMini(Strings._(Strings.ModifySuccess,true));
            string nickName = rst["nickname"].ToString();
            // The server's nickname replaces the typed one, so later unchanged checks and the
            // callback use the stored form.
            _oldName = nickName;
            if (_OnConfirmCallBack != null)
            {
                _OnConfirmCallBack(nickName);
            }
		}, null);
	}


    /// <summary>
    /// While free changes remain, the cost row is hidden. At zero it is shown; the cost item is
    /// created once and refreshed in place after that. A null or zero-amount cost leaves the row
    /// visible with any earlier item unchanged.
    /// </summary>
    private void setCost(int leftFreeTime)
    {
        if (leftFreeTime > 0)
        {
            costAnchor.SetActive(false); 
        }
        else
        {
            costAnchor.SetActive(true);
          
            if (_cost != null && _cost.num != 0)
            {
                if (_costItem == null)
                {
                    GameObject obj = AwardItemUICtrl.ShowCost(_cost, this.costAnchor, autoEffect: true);
                    _costItem = obj.GetComponent<AwardItemUICtrl>();
                }
                else
                {
                    _costItem.RefreshAwardItemByData(_cost);
                }
            }
        }
    }

}
