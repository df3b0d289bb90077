/*
 * Drives a header bar. On each enable it claims the static instance, loads the player's face and
 * level and, in main mode, rebuilds the VIP badge and shows the chat button. Other screens reach
 * it through GetInstance to toggle its panels, rename the player or set the title. Every 5 seconds
 * it reads the shared unread-chat flags and adds a red point to a visible chat button. Clicking
 * chat removes that point, hides the button and opens the chat dialog on the remembered channel.
 */
using UnityEngine;
using System.Collections.Generic;


public class HeadFrameBehaviour : MonoBehaviour {
    public GameObject spFace;
    public UILabel lbLv;
    public Transform vipAnchor;
    public GameObject rpVipAnchor;
    public GameObject goLiangcao;
    public GameObject goReturn;
    public GameObject topRightContent;
    public GameObject goTitleContent;
    public UILabel labelTitle;
    public bool isHeadFrameMain = false;

    public UILabel nameLabel;
    /// <summary>
    /// Assigned in OnEnable and never cleared, so GetInstance returns the most recently enabled
    /// header even after it is disabled.
    /// </summary>
    static HeadFrameBehaviour _instance;


    /// <summary>
    /// Shared by all headers; RefreshChatRedPoint treats any true value as unread chat, whatever
    /// the message type.
    /// </summary>
    public static Dictionary<ChatMessageType, bool> hasNewMsgsDic = new Dictionary<ChatMessageType, bool>();
    public GameObject btnChat;
    public GameObject rpChatAnchor;
    RedPointDialogCtrl _rpChat;

    /// <summary>
    /// Changed only when ShowChatBtn shows the button, so hiding keeps the last channel for
    /// ReShowChatBtn.
    /// </summary>
    ChatMessageType _currMessgeType = ChatMessageType.WorldMessge;
    public static HeadFrameBehaviour GetInstance() {
        return _instance; 
    }

    // Use this for initialization

    void Start () {
        // Polls at once, then every 5 seconds, so a red point can appear up to 5 seconds after a
        // flag is set.
        InvokeRepeating("RefreshChatRedPoint", 0, 5);
	}

    // Update is called once per frame
    void Update()
    {
        
    }


    void OnEnableUI()
    {
        if (spFace != null)
        {
            TextureLoader.BeginLoad(spFace, "LordFigures/king_hs_" + RoleData.Own().FaceId, false, 0, null, true, false);
        }
        if (lbLv != null)
        {
            lbLv.text = RoleData.Own().Lv.ToString();
        }
        if (isHeadFrameMain)
        {
            // Rebuilding the VIP badge orphans any earlier VIP red point, so it is destroyed next
            // and must be requested again via ShowVipRedPoint. The earlier badge goes with it.
            if (_vipCtrl != null)
            {
                Destroy(_vipCtrl.gameObject);
            }
            _vipCtrl = VipLvCtrl.ShowVip(vipAnchor, 119, true, RoleData.Own().vip, "Default");
            if (_rpVip != null)
            {
                _rpVip.DestoryGo();
                _rpVip = null;
            }
            // The badge is built before this check, so with VIP display off it still exists under
            // the deactivated anchor.
            if (!Common.IsShowVipRelated())
            {
                vipAnchor.gameObject.SetActive(false);
            }
           
            ShowChatBtn(true);
        }
    }


    VipLvCtrl _vipCtrl;
    RedPointDialogCtrl _rpVip;
    /// <summary>
    /// The red point is given the depth of the deepest child under vipAnchor. The method returns
    /// the anchor and the red point objects. It returns null when nothing is shown: hiding was
    /// asked for, there is no badge, or there is no anchor.
    /// </summary>
    public List<GameObject> ShowVipRedPoint(bool isShow)
    {
        if (isShow && _vipCtrl != null && rpVipAnchor != null)
        {
            _rpVip = RedPointDialogCtrl.Show(rpVipAnchor, 0, Common.GetMaxDepthOfChilds(vipAnchor.gameObject), depthInMaxPanelChilds: false, pivot: "Default");

        }
        else
        {
            if (_rpVip != null)
            {
                _rpVip.DestoryGo();
                _rpVip = null;
            }
        }
        if (_rpVip != null)
        {
            
            List<GameObject> gos = new List<GameObject>();
            gos.Add(rpVipAnchor);
            gos.Add(_rpVip.gameObject);
            return gos;
        }
        else
        {
            return null;
        }
    }

    public void ShowLiangcao(bool isShow)
    {
        if (goLiangcao)
        {
            goLiangcao.SetActive(isShow);
        }
    }

    public void ShowResource(bool isShow)
    {
        if (topRightContent)
        {
            topRightContent.SetActive(isShow);
        }
    }

    public void ModifyNickName(string name)
    {
        if (nameLabel != null)
        {
            nameLabel.text = name;
        }
    }
    /// <summary>
    /// A null or empty title hides the whole title block, and labelTitle keeps its old text.
    /// </summary>
    public void ShowTitle(string title)
    {
        if (string.IsNullOrEmpty(title))
        {
            goTitleContent.SetActive(false);
        }
        else
        {
            goTitleContent.SetActive(true);
            labelTitle.text = title;
        }
    }

    /// <summary>
    /// Runs on every re-enable, so face, level and badge always reflect the current role data.
    /// </summary>
    void OnEnable()
    {
        _instance = this;
        OnEnableUI();
    }



    void OnClickVip()
    {
        App.Forward(Scenes.VIP);
    }
    void OnClickFace()
    {
        PlayInfoScene.ShowPlayInfo(RoleData.Own());
    }
    void BuyLiangcao()
    {
        ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.LiangCao);
    }

    public BoxCollider buyYuanBaoCollider;
    public void SetYuanBaoColliderEnable(bool isEnable)
    {
        if (buyYuanBaoCollider != null)
        {
            buyYuanBaoCollider.enabled = isEnable;
        }
    }
    void BuyYuanBao()
    {
        Init.GotoShopWithTag(Init.ShopTag.Recharge);
    }
    void BuyTongQian()
    {
        ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.TongQian);
    }

    public void OnClickReturn()
    {
        App.ReturnScene();   
    }

  

    public void ReShowChatBtn()
    {
        ShowChatBtn(true, _currMessgeType);
    }
    public void ShowChatBtn(bool isShow, ChatMessageType automessageType = ChatMessageType.WorldMessge)
    {
        // Any chat red point is removed first; the next poll re-adds it if unread flags remain and
        // the button is active.
        destroyChatDialog();
        if (isShow)
        {
            _currMessgeType = automessageType;
        }
        btnChat.SetActive(isShow);
    }


    void RefreshChatRedPoint()
    {
        if (btnChat.activeSelf)
        {
            bool hasShow = false;
            foreach (var item in hasNewMsgsDic)
            {
                if (item.Value == true)
                {
                    hasShow = true;
                    break;
                }
            }
            // An open chat dialog is found by its clone name and suppresses the point, and an
            // existing _rpChat prevents a duplicate.
            if (hasShow && _rpChat == null && ObjectManage.GetMarkObject("ChatDialog(Clone)") == null)
            {
                _rpChat = RedPointDialogCtrl.Show(rpChatAnchor, 0, 110, depthInMaxPanelChilds: true, pivot: "Default");
            }
        }
       
    }

    void destroyChatDialog()
    {
        if (_rpChat != null)
        {
            _rpChat.DestoryGo();
            _rpChat = null;
        }
    }
    void OnClickChat()
    {
        destroyChatDialog();
        btnChat.SetActive(false);

        ChatDialogCtrl.Show(_currMessgeType);
    }

}
