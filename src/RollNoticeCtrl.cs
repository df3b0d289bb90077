/*
 * Runs a single scrolling notice banner. JudgeShow creates it under the "Panel" object when needed
 * and destroys it in scenes listed in listScenesHideRollNotice. While the banner is enabled,
 * announceMsg runs every 0.04 s: it moves the label 2 units left and takes the next AnnounceSystem
 * message once the previous text has left the screen.
 */
using System;
using UnityEngine;
using Datas;

public class RollNoticeCtrl : MonoBehaviour
{
    public UILabel lbText;

    private Transform _labelTrans;
    private static RollNoticeCtrl _instance;

    public static void JudgeShow()
    {
        if (!isNeedShow())
        {
            DestroyRollNotice();
            return;
        }

        // _instance limits the banner to one copy. After Destroy, Unity's null comparison lets the
        // next JudgeShow create a new one.
        if (_instance != null) return;

        GameObject gameObj = Instantiate(Resources.Load("ScenePrefabs/Common/RollNotice")) as GameObject;
        Transform trans = gameObj.transform;
        trans.parent = ObjectManage.GetBaseObject("Panel").transform;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;

        _instance = gameObj.GetComponent<RollNoticeCtrl>();
        _instance.Init();
    }

    private void Init()
    {
        lbText.text = string.Empty;
        _labelTrans = lbText.transform;
    }


    private static bool isNeedShow()
    {
        string curSceneCmd = SceneManager.GetInstance().CurSceneCmd;
        if (Scenes.listScenesHideRollNotice.Contains(curSceneCmd))
        {
            return false;
        }
        return true;
    }

    private static void DestroyRollNotice()
    {
        if (_instance != null)
        {
            Destroy(_instance.gameObject);
        }
    }

    void Start()
    {
    }

    void OnEnable()
    {
        // The first tick comes after 0.2 s. At 2 units per 0.04 s, the text moves 50 units per
        // second.
        InvokeRepeating("announceMsg", 0.2f,0.04f);
    }

    void OnDisable()
    {
        CancelInvoke("announceMsg");
    }

    void announceMsg()
    {
        AnnounceSystem as_ = AnnounceSystem.GetInstance();
        // The visible width is 640 scaled by the aspect ratio. For example, 1920×1080 gives about
        // 1137.8, so the text restarts at about x 568.9.
        float showWidth = 64*10 * (((float)Screen.width) / Screen.height);
        float lbWidth = lbText.relativeSize.x * lbText.font.size;

        // A restart happens when the label is empty or its right edge has passed the left screen
        // edge. With no new message, the old text is kept and scrolls again from the right.
        if (string.IsNullOrEmpty(lbText.text)
            || _labelTrans.localPosition.x + lbWidth < -showWidth/2)
        {
            // 显示之前的文字结束了
            if (as_.HasMoreMsgs())
            {
                string msg = as_.GetNextMsg();
                lbText.text = msg;
            }

            _labelTrans.localPosition = new Vector3(showWidth / 2, _labelTrans.localPosition.y, _labelTrans.localPosition.z);
        }
        else
        {
            // 显示动画继续
            _labelTrans.localPosition -= new Vector3(2, 0, 0);
        }
    }
}
