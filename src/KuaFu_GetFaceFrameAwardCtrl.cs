/*
 * Opens a dialog announcing a newly earned face frame. It shows the player's face, sets the new
 * frame sprite, tweens moveGo to the origin and, after 0.2 seconds, spawns a frame effect at
 * effectAnchor. When the tween ends, OnFinishPlayAnim applies the frame to the face and destroys
 * the moved object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KuaFu_GetFaceFrameAwardCtrl : MonoBehaviour
{
    public GameObject faceAnchor;
    public UISprite newFrame;
    public UILabel descLabel;
    public Transform effectAnchor;
    public GameObject bgTxt;
    public GameObject moveGo;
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

    public static void Show(KuaFuFaceData data, string newFrameName, string desc)
    {
        CommonDialogFrameCtrl cdCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/KuaFu/KuaFu_GetFaceFrameAward", 1, 200);
        KuaFu_GetFaceFrameAwardCtrl ctrl = cdCtrl.GetComponentInChildren<KuaFu_GetFaceFrameAwardCtrl>();
        ctrl.init(data, newFrameName, desc);
    }


    void init(KuaFuFaceData data, string newFrameName, string desc)
    {
        GameObject faceGo = KuaFuFaceCtrl.Show(faceAnchor, 1, 210, data);
        _faceCtrl = faceGo.GetComponent<KuaFuFaceCtrl>();
        newFrame.spriteName = newFrameName;
        // The tween starts before _changeFrameName is assigned, but the name is read only when the
        // tween ends, after init has set it.
        TweenPosition.Begin(moveGo, animDuration, Vector3.zero).onFinished = OnFinishPlayAnim;
        descLabel.text = desc;
        _changeFrameName = newFrameName;
        //播动画
        StartCoroutine(playFinishEffect());
    }

    IEnumerator playFinishEffect()
    {
        yield return new WaitForSeconds(0.2f);
        string effectPath = "Art/EffectUI/ef_touxiangkuang/prefab/ef_frame";
        if (!string.IsNullOrEmpty(effectPath))
        {
            Common.CreatePrefabByPath(effectPath, effectAnchor);
        }

    }

    void OnFinishPlayAnim(UITweener tweener)
    {
        // If the face was never created, the moved object is left in place.
        if (_faceCtrl != null)
        {
            _faceCtrl.ChangeFaceExtraFrame(_changeFrameName);
            Destroy(tweener.gameObject);
        }
    }



}
