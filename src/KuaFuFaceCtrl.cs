/*
 * Holds a cross-server player's display data and the widget that draws it. KuaFuFaceData is built
 * either from a server dictionary, including a comma-separated faces string of frame thresholds,
 * or from explicit values. KuaFuFaceCtrl.Show instantiates the prefab and calls InitInfo, which
 * stores the data, layer, clickability and check callback so that refresh can redraw later with
 * the same settings. The getGuanJunTime count picks the extra frame, a click on the face requests
 * and previews that player's cards, and the checkbox helpers mark the face for callers.
 */
using UnityEngine;
using System.Collections.Generic;

public class KuaFuFaceData
{
    /// <summary>
    /// Player id; InitInfo compares it with selfGpId to pick the name color, and OnClick uses it to
    /// fetch cards.
    /// </summary>
    public string gpId;
    /// <summary>
    /// 玩家名
    /// </summary>
	public string name;
    /// <summary>
    /// 玩家等级
    /// </summary>
	public int level;
    /// <summary>
    /// 当前军税或经验
    /// </summary>
	public int nowExp;
    /// <summary>
    /// 升级所需军税或经验
    /// </summary>
	public int needExp;
    /// <summary>
    /// 头像ID
    /// </summary>
	public int faceId;
    /// <summary>
    /// Vip等级
    /// </summary>
	public int vipLevel;
    /// <summary>
    /// 服务器名
    /// </summary>
	public string severName;
    /// <summary>
    /// Count compared with the three thresholds below to choose the extra frame sprite.
    /// </summary>
    public int getGuanJunTime;
    public int victoryTime;
    public int starCount;
    public int totalTime;
    public bool isPromoted;
    /// <summary>
    /// Frame thresholds; they default to 0, 1 and 3 unless the faces string overrides them.
    /// </summary>
    public int nomalFrameGJTime;
    public int firstFrameGJTime = 1;
    public int secondFrameGJTime = 3;
    /// <summary>
    /// Id of the local player, supplied by whoever builds the data.
    /// </summary>
    public string selfGpId = string.Empty;
    /// <summary>
    /// Reads every field from the dictionary; a missing key throws KeyNotFoundException, and a
    /// non-numeric value throws from int.Parse.
    /// </summary>
    public KuaFuFaceData(Dictionary<string, object> infoDic,string selfGpId)
    {
        this.selfGpId = selfGpId;
        this.gpId = infoDic["gpId"].ToString();
        this.name = infoDic["name"].ToString();
        this.level = int.Parse(infoDic["level"].ToString());
        this.nowExp = int.Parse(infoDic["nowExp"].ToString());
        // The server dictionary holds no needExp, so it is 0 here; the level slider allows for that.
        this.needExp = 0;
        this.faceId = int.Parse(infoDic["faceId"].ToString());
        this.vipLevel = int.Parse(infoDic["vipLevel"].ToString());
        this.severName = infoDic["serverName"].ToString();
        this.getGuanJunTime = int.Parse(infoDic["getGuanJunTime"].ToString());
        this.victoryTime = int.Parse(infoDic["victoryTime"].ToString());
        this.starCount = int.Parse(infoDic["starCount"].ToString());
        this.totalTime = int.Parse(infoDic["totalTime"].ToString());
        // faces holds up to three comma-separated thresholds, and empty or missing parts keep the
        // defaults. Example: "0,2,5" sets 0, 2 and 5, while ",,4" only changes the third to 4.
        string str = infoDic["faces"].ToString();
        string[] faces = str.Split(new char[]{ ',' });
        if (faces.Length>0 && !string.IsNullOrEmpty(faces[0]))
        {
            this.nomalFrameGJTime = int.Parse(faces[0].ToString());
        }
        if (faces.Length>1 && !string.IsNullOrEmpty(faces[1]))
        {
            this.firstFrameGJTime = int.Parse(faces[1].ToString());
        }
        if (faces.Length>2 && !string.IsNullOrEmpty(faces[2]))
        {
            this.secondFrameGJTime = int.Parse(faces[2].ToString());
        }
    }
    /// <summary>
    /// Sets the fields directly; the frame thresholds keep their defaults.
    /// </summary>
    public KuaFuFaceData(string selfGpId,string gpId,string name, int level, int nowExp, int needExp, int faceId, int vipLevel, string severName,int getGuanJunTime, int vCount = 0, int sCount = 0, int tTime = 0)
    {
        this.selfGpId = selfGpId;
        this.name = name;
        this.level = level;
        this.nowExp = nowExp;
        this.needExp = needExp;
        this.faceId = faceId;
        this.vipLevel = vipLevel;
        this.severName = severName;
        this.getGuanJunTime = getGuanJunTime;
        this.gpId = gpId;
        this.victoryTime = vCount;
        this.starCount = sCount;
        this.totalTime = tTime;
    }
    public KuaFuFaceData()
    {

    }
}
public class KuaFuFaceCtrl : MonoBehaviour
{

    public UILabel playerName;
    public UISlider levelSlide;
    public UILabel levelLabel;
    public UISprite faceImg;
    public GameObject bgGo;
    public Transform vipAnchor;
    public GameObject vip;

    public UILabel serverName;
    public UISprite mask;
    public UISprite state;
    public UISprite faceExtraFrame;
    public UICheckbox checkBox;
    public UILabel checkBoxLabel;

    public GameObject checkMark;
    private KuaFuFaceData _currData;
    /// <summary>
    /// This same component, looked up in InitInfo and used by refresh.
    /// </summary>
    private KuaFuFaceCtrl _ctrl;
    private string _layer;
    private bool _isCanClickFace;
    private VipLvCtrl _vipCtrl;
    /// <summary>
    /// Callback that receives this control whenever the checkbox changes.
    /// </summary>
    private CallBackObject _OnItemChecked;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ShowEnable(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Must run before refresh or a click, since those read the fields stored here. The VIP widget
    /// is created on the first call and only updated on later calls.
    /// </summary>
    public void InitInfo(KuaFuFaceData data,string layer, bool isCanClickFace,CallBackObject OnItemChecked = null)
    {
        _ctrl = gameObject.GetComponent<KuaFuFaceCtrl>();
        _layer = layer;
        _isCanClickFace = isCanClickFace;
        _currData = data;
        _OnItemChecked = OnItemChecked;
        // The collider is what receives clicks, so switching it off stops OnClick from firing.
        if (!isCanClickFace)
        {
            collider.enabled = false;
        }
        else
        {
            collider.enabled = true;
        }
        serverName.text = data.severName;
        playerName.text = data.name;
        // The local player's name gets its own color; every other player gets the second color.
        if (data.gpId == data.selfGpId)
        {
            playerName.color = new Color(156f / 255f, 1, 131f / 255f, 1);
        }
        else
        {
            playerName.color = new Color(248f / 255f, 200f / 255f, 132f / 255f, 1);
        }
        // With needExp 0, as from the dictionary constructor, the slider shows 0 instead of
        // dividing by zero. Example: 30 of 120 gives 0.25.
        levelSlide.sliderValue = data.needExp > 0 ? (float)data.nowExp / (float)data.needExp : 0f;
        faceImg.spriteName = "king_hs_" + data.faceId;
        levelLabel.text = data.level + string.Empty;
        setExtraFrame();
        if (_vipCtrl == null)
        {
            // Created at the background's highest child depth so it draws above the background.
            _vipCtrl = VipLvCtrl.ShowVip(vipAnchor, Common.GetMaxDepthOfChilds(bgGo), false, data.vipLevel, layer);
        }
        else
        {
            _vipCtrl.RefreshLv(data.vipLevel);
        }
    }
    /// <summary>
    /// 本服玩家的群雄争霸死亡状态
    /// </summary>
    public void setPromoteState(bool isPromoted)
    {
        state.gameObject.SetActive(true);
        if (isPromoted)
        {
            state.spriteName = "kf_promoted";
        }
        else
        {
            state.spriteName = "kf_dead";
            mask.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Picks the frame by comparing the count with the thresholds. With the defaults 0, 1 and 3: 0
    /// gives none, 1 or 2 give kf_frame_y, and 3 or more give kf_frame_j. A count below
    /// nomalFrameGJTime matches no branch and keeps the current sprite.
    /// </summary>
    private void setExtraFrame()
    {

        int extra = _currData.getGuanJunTime;
        if (extra >= _currData.nomalFrameGJTime && extra < _currData.firstFrameGJTime)
        {
            faceExtraFrame.spriteName = "none";
        }
        else if (extra >= _currData.firstFrameGJTime && extra < _currData.secondFrameGJTime)
        {
            faceExtraFrame.spriteName = "kf_frame_y";
        }
        else if (extra >= _currData.secondFrameGJTime)
        {
            faceExtraFrame.spriteName = "kf_frame_j";
        }
    }
    #region 卡组预览
    /// <summary>
    /// Requests the player's card lists and previews only the list whose key equals this player's
    /// id; the failure callback shows the name followed by the no-cards text.
    /// </summary>
    private void OnClick()
    {
        KuaFuCardSystem.inst.GetPlayerCardsByGpId(_currData.gpId, (cardsDic) =>
        {
            foreach (KeyValuePair<string, List<CardModel>> cardsL in cardsDic )
            {
                if (cardsL.Key == _currData.gpId)
                {
                    KF_choosedCardsPreviewCtrl.ShowByList(cardsL.Value);
                }
            }

        }, () =>
        {
            string tip = _currData.name + Strings._(Strings.KuaFu_NoChoosedCards,true);
            AlertManager.ShowMini(tip);
        }
        );
    }
    #endregion
    #region  外部调用
    /// <summary>
    /// Changes the layer before parenting when it is not Default, applies the scale, raises child
    /// depths by addDepth and then runs InitInfo.
    /// </summary>
    public static GameObject Show(GameObject parent, float scale, int addDepth, KuaFuFaceData data, string layer = "Default", bool isCanClickFace = true,CallBackObject OnItemChecked = null)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFuFace")) as GameObject;
        Transform self = go.transform;
        if (layer!="Default")
        {
            Common.ChangeLayerTo(self, layer);
        }
        self.parent = parent.transform;
        self.localPosition = Vector3.zero;
        self.localScale = Vector3.one * scale;
        
        Common.AddDepthOfChilds(go, addDepth);
        KuaFuFaceCtrl ctrl = go.GetComponent<KuaFuFaceCtrl>();
        ctrl.InitInfo(data, layer, isCanClickFace, OnItemChecked);
        return go;
    }
    
    /// <summary>
    /// Hides the checkbox, or shows it with the given checked state.
    /// </summary>
    public void SetCheckBoxInfo(bool isShow,bool isChecked,string text = "")
    {
        if (!isShow)
        {
            checkBox.gameObject.SetActive(false);
        }
        else
        {
            checkBox.gameObject.SetActive(true);
            checkBox.isChecked = isChecked;
        
        }
    }
    #endregion

    /// <summary>
    /// Notifies the stored callback on every change. When checked, it turns checkMark off and on
    /// again, which fires its disable and enable events once more.
    /// </summary>
    private void OnActivate(bool isChecked)
    {
        if (_OnItemChecked != null)
        {
            _OnItemChecked(this);
        }
        if (isChecked)
        {
            checkMark.SetActive(false);
            checkMark.SetActive(true);
        }

    }
    #region 御前切磋
    /// <summary>
    /// 御前切磋，该方法只来控制玩家至尊荣誉状态，没有相应处理
    /// </summary>
    public void ChangeFaceExtraFrame(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            faceExtraFrame.spriteName = "none";
        }
        else
        {
            faceExtraFrame.spriteName = name;
        }
    }
    #endregion

    /// <summary>
    /// Returns the stored player id.
    /// </summary>
    public string getServerIdAndPlayerId()
    {
        return _currData.gpId;
    }
    /// <summary>
    /// Checks the box when this player's id is in gpIds; it never unchecks it.
    /// </summary>
    public void setCheckState(string[] gpIds)
    {
        for (int i = 0; i < gpIds.Length; i++)
        {
            if (_currData.gpId ==  gpIds[i])
            {
                checkBox.isChecked = true;
                return;
            }
        }
    }
    /// <summary>
    /// Redraws with new data while keeping the layer, clickability and callback from the last
    /// InitInfo.
    /// </summary>
    public void refresh(KuaFuFaceData data)
    {
        _ctrl.InitInfo(data, _layer, _isCanClickFace, _OnItemChecked);
    }
}
