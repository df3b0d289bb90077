/*
 * Shows a dialog where the player picks a frame for their face. Show opens the frame and calls
 * init, which builds the face, applies the given frame and marks its arrow. Each click handler
 * goes through onClickAnim. It stores the pending frame name, updates the text and the arrow, and
 * flies a copy of the clicked sprite toward parent. When that flight ends, OnFinishPlayAnim
 * applies the stored name and destroys the copy.
 */
using System;
using UnityEngine;

public class KuaFu_ChangeFaceFrameCtrl:MonoBehaviour
{
    public GameObject faceAnchor;
    public UISprite[] newFrames;
    public UILabel descLabel;
    public Transform parent;
    public GameObject[] arrows;
    public GameObject bgTxt;
    KuaFuFaceCtrl _faceCtrl;
    string _changeFrameName;
    public float animDuration = 0.3f;

    void Start()
    {
        TextureLoader.BeginLoad(bgTxt, "KuaFu/kf_frame_bg.png");
    }
    void Update()
    {

    }

    public static void Show(KuaFuFaceData data,string newFrameName,string desc)
    {
        CommonDialogFrameCtrl cdCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/KuaFu/KuaFu_ChangeFaceFrame", 1, 200);
        KuaFu_ChangeFaceFrameCtrl ctrl = cdCtrl.GetComponentInChildren<KuaFu_ChangeFaceFrameCtrl>();
        ctrl.init(data, newFrameName, desc);
    }


    void init(KuaFuFaceData data, string newFrameName, string desc)
    {
        GameObject faceGo = KuaFuFaceCtrl.Show(faceAnchor, 1, 210, data);
        _faceCtrl = faceGo.GetComponent<KuaFuFaceCtrl>();
        descLabel.text = desc;
        _changeFrameName = newFrameName;
        _faceCtrl.ChangeFaceExtraFrame(_changeFrameName);
        showDefalutArrow(newFrameName);
    }


    /// <summary>
    /// Reads _changeFrameName only when the tween ends, so if another click lands before that, both
    /// flights apply the latest choice.
    /// </summary>
    void OnFinishPlayAnim(UITweener tweener)
    {
        if (_faceCtrl != null)
        {
            _faceCtrl.ChangeFaceExtraFrame(_changeFrameName);
            Destroy(tweener.gameObject);
        }
    }

    void onClickFram1()
    {
        onClickAnim(0);
    }
    void onClickFram2()
    {
        onClickAnim(1);
    }
    void onClickFram3()
    {
        onClickAnim(2);
    }

    void invisibleAllArrow()
    {
        for (int i = 0; i < arrows.Length; i++)
        {
            arrows[i].SetActive(false);
        }
    }

    /// <summary>
    /// Index 2 stores the name "none", while 0 and 1 take the matching sprite name from newFrames.
    /// The comma-separated localized text must have at least three parts. newFrames[2] must exist
    /// because its sprite is still copied for the flight.
    /// </summary>
    void onClickAnim(int i)
    {
        string[] msgs = Strings._(Strings.KF_GuanJunDesc).Split(',');
        if (i == 2)
        {
            _changeFrameName = "none";
            descLabel.text = msgs[0];
        }
        else if (i == 1)
        {
            _changeFrameName = newFrames[i].spriteName;
            descLabel.text = msgs[1];
        }
        else
        {
            _changeFrameName = newFrames[i].spriteName;
            descLabel.text = msgs[2];
        }
        switchArrow(i);
        copyGameObjectAndFly(newFrames[i].gameObject, parent);
    }

    /// <summary>
    /// Falls back to arrow 2 when no sprite name matches, for example when the name is "none".
    /// </summary>
    void showDefalutArrow(string newFrameName)
    {
        for (int i = 0; i < newFrames.Length; i++)
        {
            if (newFrameName == newFrames[i].spriteName)
            {
                switchArrow(i);
                return;
            }
        }
        switchArrow(2);
    }

    void switchArrow(int i)
    {
        invisibleAllArrow();
        arrows[i].SetActive(true);
    }
    /// <summary>
    /// Places the clone where the model sits, then reparents it under receiver's parent, which
    /// keeps its world position, so receiver.localPosition is a target in the same space.
    /// </summary>
    GameObject copyGameObjectAndFly(GameObject copyModel, Transform receiver)
    {
        GameObject copyGo = Instantiate(copyModel) as GameObject;
        Transform receiverTrans = copyGo.transform;
        Transform trans = copyModel.transform;
        receiverTrans.parent = trans.parent;
        receiverTrans.localScale = trans.localScale;
        receiverTrans.localPosition = trans.localPosition;


        receiverTrans.parent = receiver.parent;

        //运动

        TweenPosition.Begin(copyGo, animDuration, receiver.localPosition).onFinished = OnFinishPlayAnim;
        return copyGo;
    }
}
