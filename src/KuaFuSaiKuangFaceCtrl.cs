/*
 * Displays one player's face card. Show instantiates the prefab under a parent, optionally moves
 * it to another layer, scales it and raises its child depths. RefreshAndInitInfo then fills names,
 * face sprite, level, counters, an extra frame chosen by champion count, and a VIP badge that is
 * created once and reused afterwards. Clicking the face fetches that player's chosen cards through
 * KuaFuCardSystem and previews them, or shows a mini alert with the player's name when the failure
 * callback runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EDJson;

public class KuaFuSaiKuangFaceCtrl : UnityEngine.MonoBehaviour {
  public UILabel playerName;
  public UISlider levelSlide;
  public UILabel levelLabel;
  public UISprite faceImg;
  public GameObject bgGo;
  public Transform vipAnchor;
  public GameObject vip;
  public UILabel serverName;
  public UICheckbox checkBox;
  public UILabel checkBoxLabel;
  public UILabel victoryTimeLabel;
  public UILabel starCountLabel;
  public UILabel totalTimeLabel;

  public UISprite extraFrame;


  /// <summary>
  /// Kept so setExtraFrame, OnClick and setCheckState read the player last passed to
  /// RefreshAndInitInfo.
  /// </summary>
  private KuaFuFaceData _currData;
  private VipLvCtrl _existVipCtrl;
	void Awake ()
   {
        this.checkBox.gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ShowEnable(bool isShow)
    {
        this.gameObject.SetActive(isShow);
    }

    public void RefreshAndInitInfo(KuaFuFaceData data,String layer, bool isCanClickFace)
    {
        this.gameObject.SetActive(true);
        this._currData = data;
        // The collider decides whether clicks reach OnClick, so isCanClickFace false turns off the
        // card preview.
        this.collider.enabled = isCanClickFace ? true : false;
        this.serverName.text = data.severName;
        this.playerName.text = data.name;
        // The own player's name gets one color and every other player another.
        if (data.gpId == data.selfGpId)
        {
            playerName.color = new Color(156.0f / 255, 255.0f / 255, 131.0f / 255, 255.0f / 255);
        }
        else
        {
            playerName.color = new Color(248.0f / 255, 200.0f / 255, 132.0f/255, 1);
        }
        
        // For example faceId 12 gives sprite "king_hs_12".
        this.faceImg.spriteName = "king_hs_" + data.faceId;
        this.levelLabel.text = data.level + string.Empty;

        setExtraFrame();
        this.victoryTimeLabel.text = data.victoryTime.ToString();
        this.starCountLabel.text = data.starCount.ToString();
        this.totalTimeLabel.text = data.totalTime.ToString();
        // The badge is created only on the first refresh, at the deepest child depth of bgGo;
        // later refreshes just update its level so no second badge appears.
        if (this._existVipCtrl == null)
        {
            this._existVipCtrl = VipLvCtrl.ShowVip(this.vipAnchor, Common.GetMaxDepthOfChilds(this.bgGo), false, data.vipLevel, layer);
        }
        else
        {
            this._existVipCtrl.RefreshLv(data.vipLevel);
        }
    }

    void setExtraFrame()
    {
      // Example thresholds normal 0, first 3, second 10: a count of 2 gives "none", 5 gives
      // "kf_frame_y", 10 or more gives "kf_frame_j". A count below nomalFrameGJTime matches no
      // branch and leaves the sprite unchanged.
      int gettime = _currData.getGuanJunTime;
      if (gettime >= _currData.nomalFrameGJTime && gettime < _currData.firstFrameGJTime)
      {
        this.extraFrame.spriteName = "none";
      }
      else if (gettime >= _currData.firstFrameGJTime && gettime < _currData.secondFrameGJTime)
      {
        this.extraFrame.spriteName = "kf_frame_y";
      }
      else if (gettime >= _currData.secondFrameGJTime)
      {
        this.extraFrame.spriteName = "kf_frame_j";
      }
	}

	//点击头像，显示所选的卡
	void OnClick()
    {
        KuaFuCardSystem.inst.GetPlayerCardsByGpId(this._currData.gpId,
            (Dictionary<string, List<CardModel>> cardsDic) =>
            {
                foreach (var item in cardsDic)
                {
                    // Only the entry whose key equals this player's gpId is previewed.
                    if (item.Key == this._currData.gpId)
                    {
                        KF_choosedCardsPreviewCtrl.ShowByList(item.Value);
                    }
                }
            },
            () =>
            {
                string str = this._currData.name + Strings._(Strings.KuaFu_NoChoosedCards, true);
                AlertManager.ShowMini(str);
            }
            );

    }

    public static GameObject Show(GameObject parent, float scale, int addDepth, KuaFuFaceData data, String layer = "Default", bool isCanClickFace = true)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFuSaiKuangFace")) as GameObject;
        Transform goTransform = go.transform;
        // Non-default layers are applied to the whole hierarchy before parenting.
        if (layer != "Default")
        {
            Common.ChangeLayerTo(goTransform, layer);
        }
        goTransform.parent = parent.transform;
        goTransform.localPosition = Vector3.zero;
        goTransform.localScale = Vector3.one * scale;
        Common.AddDepthOfChilds(go, addDepth);
        KuaFuSaiKuangFaceCtrl ctrl = go.GetComponent<KuaFuSaiKuangFaceCtrl>();
        ctrl.RefreshAndInitInfo(data, layer, isCanClickFace);
        return go;
    }

    public void SetCheckBoxInfo(bool isShow, bool isChecked, string text)
   {
        if (!isShow)
        {
            this.checkBox.gameObject.SetActive(false);
            return;
        }
        this.checkBox.gameObject.SetActive(true);
        this.checkBox.isChecked = isChecked;
   }

    //set head button checkstate show
    public bool setCheckState(string str) {
        // Returns true when this player's gpId equals one comma-separated entry exactly, for
        // example "1-5,2-9" matches "2-9". A space after a comma would stop the match.
        string[] gpIds = str.Split(',');
        for (int i = 0; i < gpIds.Length; i++) {
            if (_currData.gpId == gpIds[i]) {
                return true;
            }
        }

        return false;
    }
}
