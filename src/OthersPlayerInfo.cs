/*
 * Shows another player's profile in a popup. ShowPlayInfo opens the frame with a top-down reveal
 * and wires it to this component. InitInfo fills experience, combat, level, face, name and VIP
 * badge from the role data, then lays out the given group's cards in a grid scaled to 0.7.
 */
using System.Collections.Generic;
using UnityEngine;

public class OthersPlayerInfo : MonoBehaviour
{
    public CommonDialogFrameCtrl frameCtrl;

    public UISlider expBar;

    public UILabel level;
    public UILabel combat;
    public UILabel expValue;
    public UILabel name;

    public UISprite faceSprite;
    public GameObject cardsAnchor;

    public Transform vipAnchor;
    public GameObject faceGo;

    public UILabel jinyan;
    public UILabel power;

    void Awake()
    {
        
    }

	// Use this for initialization
	void Start ()
	{
	    jinyan.text = Strings._(Strings.PlayerInfo[1], true);
        power.text = Strings._(Strings.PlayerInfo[2], true);
	}

    public static void ShowPlayInfo(RoleData roleData,CardGroupModel group,List<CardModel> groupCards)
    {
        CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/PlayerInfo/OthersPlayInfo",
            depthInMaxPanelChilds: 420);
        frameCtrl.playShowGradual(ShowGradual.enumDir.Vertical_TopBegin, 0.3f);
        frameCtrl.closeWhenClickFrame = true;
        OthersPlayerInfo info = frameCtrl.GetComponentInChildren<OthersPlayerInfo>();
        info.frameCtrl = frameCtrl;
        info.InitInfo(roleData,group,groupCards);
    }

    void InitInfo(RoleData roleData, CardGroupModel group, List<CardModel> groupCards)
    {
        int needExp = roleData.NeedExp;
        // The float cast gives a slider fraction, for example 150 / 600 = 0.25. A NeedExp of 0
        // yields Infinity or NaN rather than an exception.
        float value = (float)roleData.Exp / needExp;
        string str = roleData.Exp + "/" +needExp;
        expBar.sliderValue = value;
        expValue.text = str;
        // Combat is summed from roleData.otherPlayerGroup, not from the group argument.
        combat.text = roleData.otherPlayerGroup.CalculateSumFight().ToString();
        level.text = roleData.Lv+"";
        faceSprite.spriteName = "king_hs_" + roleData.FaceId;
        name.text = roleData.NickName;
        // The badge is placed at the depth of the deepest child under faceGo.
        VipLvCtrl.ShowVip(vipAnchor, Common.GetMaxDepthOfChilds(faceGo),false, roleData.vip, pivot: "Default");
        LoadGroupCard(group,groupCards);
    }

    private void LoadGroupCard(CardGroupModel group, List<CardModel> cardList)
    {
        // A null card list only logs an error, and the rest of the profile still shows.
        if (cardList!=null)
        {
            LoadCardGrid.ShowGridCard(group, cardList, cardsAnchor, 0.7f, Common.GetMaxDepthOfChilds(gameObject),
                interX: 200, interY: 70);
        }
        else
        {
            Debug.LogError("err! cardList == null");
        }
    }

    void OnClickOk()
    {
        frameCtrl.OnClickClose();
    }
}
