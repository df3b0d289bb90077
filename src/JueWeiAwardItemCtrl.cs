/*
 * Displays one rank-reward row and lets the player claim it. Show instantiates the row prefab
 * under the grid, raises its depths and hands over the data, and refreshUI then fills the sprite,
 * name, reward icons and button state. OnClickReceive checks the reached and claimed state locally
 * before sending the claim request with the entry id. On success it marks both the button and the
 * shared data as claimed.
 */
using UnityEngine;
using System.Collections.Generic;

public class JueWeiAwardItemCtrl : MonoBehaviour {

    public UILabel JueWeiName;
    public GameObject btnBg;
    public GameObject btnBgGray;
    public UILabel btnLabel;
    public GameObject btnReceive;
    public GameObject awardAnchor;
    public UISprite chop;

    private JueWeiAwardItemData _data;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public static void Show(Transform parent, JueWeiAwardItemData data, int addDepth) {
        GameObject obj = Instantiate(Resources.Load("ScenePrefabs/ShiLi/JueWeiAwardItem")) as GameObject;
        // "#00000000" pads to 8 digits, e.g. 1500 gives "awardItem00001500", so alphabetical name
        // order matches numeric order.
        obj.name = "awardItem" + data.GongXian.ToString("#00000000");
        Transform t = obj.transform;
        t.parent = parent;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        // Raises every child's depth by addDepth so the row draws above the dialog.
        Common.AddDepthOfChilds(obj, addDepth);
        JueWeiAwardItemCtrl jueWeiAwardItemCtrl = obj.GetComponent<JueWeiAwardItemCtrl>();
        jueWeiAwardItemCtrl.InitData(data);
    }

    void InitData(JueWeiAwardItemData data) {
        _data = data;
        refreshUI();
    }

    void refreshUI() {
        //资源
        chop.spriteName = _data.chop;
        //爵位名
        JueWeiName.text = _data.JueWeiLevel;
        //奖励
        int maxDepth = Common.GetMaxDepthOfChilds(this.gameObject);
        AwardItemUICtrl.ShowGrid(_data.awards, awardAnchor, 6, 105, 70, maxDepth, 0.8f, false, "Default", AwardItemType.TypeDefault, false);
        SetBtnReceiveColor(_data.hasReceiveAwards);
    }


    void SetBtnReceiveColor(bool isGray) {
        if (isGray) {
            btnBgGray.SetActive(true);
            btnBg.SetActive(false);
            btnLabel.text = Strings._(Strings.HasReceive);
        }
        else {
            btnBgGray.SetActive(false);
            btnBg.SetActive(true);
            btnLabel.text = Strings._(Strings.Receive);
        }
        
        // Checked last so it overrides: a row whose level is not reached shows the gray "not
        // reached" state even if its received flag is set.
        if(!_data.isLevelReached)
        {
            btnBgGray.SetActive(true);
            btnBg.SetActive(false);
            btnLabel.text = Strings._(Strings.JueWeiNotReached);
        }
    }

    void OnClickReceive()
    {
        
        if (!_data.isLevelReached) {
            AlertManager.ShowMini(Strings._(Strings.JueWeiNotReached));
            return;
        }
        if (_data.hasReceiveAwards) {
            AlertManager.ShowMini(Strings._(Strings.HasReceive));
            return;
        }
        //领取
        NetLoading.needShowAwardsDialog = true;
        string param = _data.id.ToString();
        DataHelper.GetInstance().RequestCommon(CommonReqType.JueWeiAwardGet, false, param, delegate(ushort o, ushort n, Dictionary<string, object> rst)
        {
            NetLoading.needShowAwardsDialog = false;
            int result = int.Parse(rst["result_out"].ToString());
            if (result == 0)
            {
                // The guard has passed, so isLevelReached is true here and the button shows
                // "received". Updating _data, the same object the list holds, makes later clicks
                // stop at the local guard without a request.
                SetBtnReceiveColor(true);
                _data.hasReceiveAwards = true;
            }
            else if (result == 1001)
            {
                AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailed8));
            }
            else if (result == 1002)
            {
                // The local flag is left unchanged here, so a later click sends the request again.
                AlertManager.ShowMini(Strings._(Strings.HasReceive));
            }
            else if (result == 1003)
            {
                AlertManager.ShowMini(Strings._(Strings.GongXianNotEnough));
            }
            else
            {
                AlertManager.ShowMini(Strings._(Strings.UnknowReturnCode) + result);
            }
            
            return;
        }, null, true);
    }

}
