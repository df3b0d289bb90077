/*
 * Shows an award preview panel. Show instantiates it under the main content anchor, and init
 * stores the server reply's award list, champion count and face thresholds. Choosing a tab through
 * RefreshUIWhenChecked restyles the tabs and rebuilds the award grid for that tab's KFQiangType.
 * Dragging the panel horizontally past distance switches to the neighbouring tab: the panel tweens
 * off-screen, OnFinished applies the tab, and the panel re-enters from the other side back to its
 * start. onClickChangeFrame opens the frame-change view for the own player with the frame and text
 * chosen by gatDescByGunjunTime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class KuaFu_AwardPreviewCtrl : UnityEngine.MonoBehaviour
{
    public List<KuaFu_PreviewAwardOptionCtrl> optionItemCtrls;

    public GameObject topTexture;
    public GameObject titleTxt;
    public GameObject awardAnchor;
    public UILabel desc;
    public GameObject go;
    /// <summary>
    /// Captured in Start; every release that does not switch tabs, and every finished switch,
    /// tweens back here.
    /// </summary>
    private Vector3 _originalPosition;
    private Vector3 oldPosition;
    private Vector3 newPosition;
    /// <summary>
    /// Horizontal drag summed since the last release; compared with distance on release, then reset
    /// to 0.
    /// </summary>
    private float _moveDistance;

    public float duration = 0.2f;
    public float distance = 80f;
    public Vector3 RightV3 = new Vector3(1000, 0, 0);
    public Vector3 LeftV3 = new Vector3(-1000, 0, 0);

    List<object> _awardStr;
    string _previewFaces;
    int _getGuanJunTime;
    KFQiangType _type;
    List<GameObject> _awardGOs;
    KuaFu_PreviewAwardOptionCtrl _checkedOne;

    private Vector3 _press;
    private bool _isMoveToleft;
    void Start()
    {
        _originalPosition = go.transform.localPosition;
        oldPosition = go.transform.localPosition;
        newPosition = Vector3.zero;
        // The same handlers are attached to each award item later, so a drag that starts on an
        // item still moves the panel.
        UIEventListener.Get(go).onDrag = onDrag;
        UIEventListener.Get(go).onPress = onPress;
    }
    void Update()
    {

    }

    public static void Show(KuaFuMainCtrl parentCtrl, Transform anchor, Dictionary<string, object> rstDic)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_AwardPreview")) as GameObject;
        Transform goTransform = go.transform;
        goTransform.parent = anchor;
        goTransform.localPosition = Vector3.zero;
        goTransform.localScale = Vector3.one;
        KuaFu_AwardPreviewCtrl ctrl = go.GetComponent<KuaFu_AwardPreviewCtrl>();
        ctrl.init(rstDic);
    }

    private void init(Dictionary<string, object> rstDic)
    {
        TextureLoader.BeginLoad(topTexture, "Language/kf_award_bg.png", null, false, false, string.Empty);
        TextureLoader.BeginLoad(titleTxt, "Language/kf_txt_jlyl.png", null, false, false, string.Empty);
        desc.text = Strings._(Strings.KF_PreviewAwardDesc, true);
        if (rstDic != null)
        {
            Debug.Log(EDJson.Json.Serialize(rstDic));
            // onClickQiang reads index 0 for Qiang16 up to index 4 for Qiang1, so this list needs
            // at least five entries.
            this._awardStr = rstDic["awards"] as List<object>;
            // int.Parse throws if the value is not integer text.
            this._getGuanJunTime = int.Parse(rstDic["guanjunTimes"].ToString());
            this._previewFaces = rstDic["faces"].ToString();
        }
    }

    private void initLabel()
    {
    }

    private void onClickQiang(KFQiangType type)
    {
        _type = type;
        if (this._awardGOs != null)
        {
            this._awardGOs.Clear();
        }
        List<AwardData> awardList = new List<AwardData>();
        // Award lists are picked in reverse order of the tab: Qiang1 uses the last of the five
        // entries and Qiang16 the first.
        switch (type)
        {
            case KFQiangType.Qiang1:
                awardList = AwardSystem.GetAwardListByTypeIdAndNum(this._awardStr[4].ToString());
                break;
            case KFQiangType.Qiang2:
                awardList = AwardSystem.GetAwardListByTypeIdAndNum(this._awardStr[3].ToString());
                break;
            case KFQiangType.Qiang4:
                awardList = AwardSystem.GetAwardListByTypeIdAndNum(this._awardStr[2].ToString());
                break;
            case KFQiangType.Qiang8:
                awardList = AwardSystem.GetAwardListByTypeIdAndNum(this._awardStr[1].ToString());
                break;
            case KFQiangType.Qiang16:
                awardList = AwardSystem.GetAwardListByTypeIdAndNum(this._awardStr[0].ToString());
                break;
            default:
                AlertManager.ShowMini("error");
                break;
        }
        // The default branch alerts and leaves the empty list created above, so ShowGrid still
        // runs with no awards.
        if (awardList != null)
        {

            this._awardGOs = AwardItemUICtrl.ShowGrid(awardList, awardAnchor, 6, 130, 70, 10, 0.8f);
            for (int i = 0; i < _awardGOs.Count; i++)
            {
                // New items get the drag handlers so swiping works over the grid.
                UIEventListener.Get(_awardGOs[i]).onDrag = onDrag;
                UIEventListener.Get(_awardGOs[i]).onPress = onPress;
            }
        }

    }

    public void onClickChangeFrame()
    {
        int vip = RoleData.Own().vip;
        string name = RoleData.Own().NickName;
        int lv = RoleData.Own().Lv;
        int faceId = RoleData.Own().FaceId;
        string gpid = RoleData.Own().gsid + "-" + RoleData.Own().PlayerID;
        // Both id arguments receive the same "gsid-PlayerID" string built above.
        KuaFuFaceData data = new KuaFuFaceData(gpid, gpid, name, lv, 0, 0, faceId, vip, string.Empty, this._getGuanJunTime, 0, 0, 0);
        // The result is "frame,desc": index 0 is the sprite name and index 1 the description.
        string[] frame = gatDescByGunjunTime(this._getGuanJunTime, this._previewFaces).Split(',');
        KuaFu_ChangeFaceFrameCtrl.Show(data, frame[0], frame[1]);
    }

    public void RefreshUIWhenChecked(KuaFu_PreviewAwardOptionCtrl checkedOne)
    {
        // Stored before the null check so the swipe logic always knows the current tab.
        this._checkedOne = checkedOne;
        if (this.optionItemCtrls == null)
        {
            Debug.LogError("optionItemCtrls == null");
            return;
        }

        for (int i = 0; i < this.optionItemCtrls.Count; i++)
        {
            this.optionItemCtrls[i].RefreshUI(checkedOne == this.optionItemCtrls[i]);
        }
        this.onClickQiang(checkedOne.type);
    }

    public string gatDescByGunjunTime(int getGuanJunTime, string previewFaces)
    {
        // Example with faces "0,3,10" and a count of 5: the second branch returns "kf_frame_y,"
        // plus the second localized text. Fewer than three thresholds returns "none," with an
        // empty text. A count below the first threshold alerts "error" and keeps "none".
        string frame = "none";
        string desc = string.Empty;
        string[] faces = previewFaces.Split(',');
        if (faces.Length >= 3)
        {
            int firstFace = int.Parse(faces[0].ToString());
            int secFace = int.Parse(faces[1].ToString());
            int thirdFace = int.Parse(faces[2].ToString());
            String[] descs = Strings._(Strings.KF_GuanJunDesc, true).Split(',');
            if (getGuanJunTime >= firstFace && getGuanJunTime < secFace)
            {
                frame = "none";
                desc = descs[0];
            }
            else if (getGuanJunTime >= secFace && getGuanJunTime < thirdFace)
            {
                frame = "kf_frame_y";
                desc = descs[1];
            }
            else if (getGuanJunTime >= thirdFace)
            {
                frame = "kf_frame_j";
                desc = descs[2];
            }
            else
            {
                AlertManager.ShowMini("error");
            }
        }

        return frame + "," + desc;

    }


    private void onDrag(GameObject go, Vector2 delta)
    {
        // Each drag event shifts only the x of the panel by the event's delta, tracked through
        // oldPosition.
        this._moveDistance += delta.x;
        newPosition.x = oldPosition.x + delta.x;
        this.go.transform.localPosition = newPosition;
        this.oldPosition = newPosition;
    }

    private void onPress(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            this._press = Input.mousePosition;
        }
        else
        {
            // With distance 80, a release after +100 switches to the next tab, -100 to the
            // previous tab, and +50 snaps back.
            if (this._moveDistance > this.distance)
            {
                this._isMoveToleft = false;
                this.move();
            }
            else if (this._moveDistance < -this.distance)
            {
                this._isMoveToleft = true;
                this.move();
            }
            else
            {
                this.moveToBack();
            }
            this._moveDistance = 0;
        }
    }
    private void onDrop(GameObject go, GameObject draggedObject)
    {
        Debug.LogError("onDrop");
    }

    private void move()
    {
        // Leftward moves to the previous tab, unless already at the first, which snaps back
        // instead.
        if (this._isMoveToleft)
        {
            if (this.isAtLeft())
            {
                this.moveToBack();
            }
            else
            {
                TweenPosition tw = TweenPosition.Begin(this.go, duration, LeftV3);
                // The tab change waits until the panel is off-screen.
                tw.onFinished = OnFinished;
            }
        }
        else
        {
            if (this.isAtRight())
            {
                this.moveToBack();
            }
            else
            {
                TweenPosition tw = TweenPosition.Begin(go, duration, RightV3);
                tw.onFinished = OnFinished;
            }
        }
    }

    private void moveToBack()
    {
        TweenPosition.Begin(go, duration, _originalPosition);
        newPosition = _originalPosition;
        oldPosition = _originalPosition;
    }

    /// <summary>
    /// Applies the tab chosen by isAtLeft or isAtRight, jumps the panel to the opposite side and
    /// tweens it back to the start, so new content slides in.
    /// </summary>
    private void OnFinished(UITweener tween)
    {
        //change color
        //change content
        this.RefreshUIWhenChecked(this._checkedOne);
        if (this._isMoveToleft)
        {
            this.go.transform.localPosition = RightV3;

        }
        else
        {
            this.go.transform.localPosition = LeftV3;
        }
        moveToBack();
    }

    private bool isAtLeft()
    {
        // These checks treat tab types 1 to 5 as list positions 0 to 4. For example type 3 gives
        // index 2, selects optionItemCtrls[1] and returns false; type 1 keeps the first tab and
        // returns true.
        int index = (int)_checkedOne.type - 1;
        if (index == 0)
        {
            this._checkedOne = this.optionItemCtrls[0];
            return true;
        }
        else
        {
            this._checkedOne = this.optionItemCtrls[index - 1];
            return false;
        }
    }

    private bool isAtRight()
    {
        // For example type 3 gives index 4, selects optionItemCtrls[3] and returns false. Type 5
        // gives 6, keeps the last tab and returns true.
        int index = (int)_checkedOne.type + 1;
        if (index == 6)
        {
            this._checkedOne = this.optionItemCtrls[this.optionItemCtrls.Count - 1];
            return true;
        }
        else
        {
            this._checkedOne = this.optionItemCtrls[index - 1];
            return false;
        }

    }

}
