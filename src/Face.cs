/*
 * Shows a player's portrait card with name, level, experience bar, face sprite and VIP badge,
 * built by Show from a prefab under a parent. A click opens the own player's info scene. For
 * another player, it first requests their cards and then opens their info.
 */
using UnityEngine;
using System.Collections.Generic;

public class Face : MonoBehaviour {
    public UILabel playerName;
    public UISlider levelSlide;
    public UILabel levelLabel;
    public UISprite faceImg;
    public GameObject bgGo;
    public Transform  vipAnchor;
    public GameObject vip;
    public GameObject name;
    private RoleData _data;
    private List<CardModel> _groupCards;
    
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
    
    public void InitInfo(RoleData playerInfo, List<CardModel> groupCards, string layer, bool isCanClickFace)
    {
        // A non-clickable face also hides the name object and the VIP anchor.
        if (!isCanClickFace)
        {
            collider.enabled = false;
            name.SetActive(false);
            vipAnchor.gameObject.SetActive(false);
        }
        _data = playerInfo;
        _groupCards = groupCards;
        
        playerName.text = playerInfo.NickName;
        // Float division, so 300 of 1000 experience fills the bar to 0.3.
        levelSlide.sliderValue = (float)playerInfo.Exp / playerInfo.NeedExp;
        faceImg.spriteName = "king_hs_" + playerInfo.FaceId;
        levelLabel.text = playerInfo.Lv + string.Empty;
        
        // The VIP badge is placed at the highest depth found under the background and is told
        // whether this is the local player.
        VipLvCtrl.ShowVip(vipAnchor, Common.GetMaxDepthOfChilds(bgGo), playerInfo.PlayerID == RoleData.Own().PlayerID, playerInfo.vip, layer);
    }

    
    void OnClick()
    {
        if (_data.PlayerID != RoleData.Own().PlayerID)
        {
            // Another player's data must be requested before their info view opens, so it opens in
            // the callback.
            OtherPlayerHelper.JudgeRequestOtherPlayerCardsByRole(_data, ()=>{
                OthersPlayerInfo.ShowPlayInfo(_data, _data.otherPlayerGroup, _groupCards);
            });
        }
        else
        {
            PlayInfoScene.ShowPlayInfo(RoleData.Own());
        }
    }
    
    public static GameObject Show(GameObject parent, int addDepth, RoleData data, List<CardModel>groupCards = null,
                                  string layer = "Default", bool isCanClickFace = true)
    {
        GameObject faceObj    = Instantiate(Resources.Load ("ScenePrefabs/Common/Face")) as GameObject;
        Transform trans       = faceObj.transform;
        // The layer is changed only for non-default layers, before parenting.
        if (layer != "Default")
        {
            Common.ChangeLayerTo(trans, layer);
        }
        trans.parent = parent.transform;
        trans.localPosition = Vector3.zero;
        trans.localScale    = Vector3.one;
        
        Common.AddDepthOfChilds(faceObj, addDepth);
        
        Face face = faceObj.GetComponent<Face>();
        face.InitInfo(data, groupCards, layer, isCanClickFace);
        
        return faceObj;
    }
}
