/*
 * Opens a picker of equipment types. Show opens a frame without the common background and plays
 * its scale-in, and Init creates one item per type in the grid, numbered from 1. Choosing any item
 * forwards its type to the caller's callback and then closes the frame. initItemPosList and
 * JudgePos build random positions kept at least 110 units apart, but Init lays items out with the
 * grid instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipHangUpChooseEquipTypeCtrl : MonoBehaviour
{
    private List<ChooseEquipTypeItemCtrl> itemList = new List<ChooseEquipTypeItemCtrl>();
    public UIGrid itemAnchor;
    private List<Vector3> _itemPos;
    private CommonDialogFrameCtrl _frameCtrl;
    private ChooseEquipTypeItemCtrl.CallBackTypeInfo _onChooseCallBack;

    public void playScaleShow(ScaleShowAnim.OnFinishedAnim onFinished = null)
    {
        float to = 0.6f;
        // The start scale is slightly above the target: 0.6 × 1.1^0.8 ≈ 0.6 × 1.079 ≈ 0.648.
        float from = to * Mathf.Pow(1.1f, 0.8f);
        ScaleShowAnim ssa = ScaleShowAnim.AttachToForShow(this.gameObject, to, from);
        ssa.onFinishedAnim = onFinished;
    }

    public static void Show(List<EquipTypeInfo> types, ChooseEquipTypeItemCtrl.CallBackTypeInfo onChooseCallBack)
    {
        CommonDialogFrameCtrl commonDialogFrame = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/Fengdi/" + "EquipHangUp_ChooseEquipType", 1f, 250);
        EquipHangUpChooseEquipTypeCtrl chooseEquipTypeCtrl = commonDialogFrame.GetComponentInChildren<EquipHangUpChooseEquipTypeCtrl>();
        chooseEquipTypeCtrl._frameCtrl = commonDialogFrame;
        commonDialogFrame.playScaleShow();
        chooseEquipTypeCtrl.Init(types, onChooseCallBack, 250);
    }

    private void Init(List<EquipTypeInfo> types, ChooseEquipTypeItemCtrl.CallBackTypeInfo onChooseCallBack, int addDepth)
    {
        this._onChooseCallBack = onChooseCallBack;
        int count = types.Count;
        Transform itemAnchorTrans = itemAnchor.transform;
        for (int i = 0; i < count; i++)
        {
            EquipTypeInfo eti = types[i];
            ChooseEquipTypeItemCtrl cetic = ChooseEquipTypeItemCtrl.Show(itemAnchorTrans, addDepth, Vector3.zero, i + 1, eti, (EquipTypeInfo choosedTypeInfo) =>
            {
                if (_onChooseCallBack != null)
                {
                    _onChooseCallBack(choosedTypeInfo);
                }
                // Closing comes after the callback, so the caller handles the choice before the
                // frame goes away.
                this._frameCtrl.OnClickClose();
            }, true);
            itemList.Add(cetic);
        }
        // Called once after every item has been added, so the grid lays them all out together.
        this.itemAnchor.Reposition();
    }

    private void initItemPosList(int count)
    {
        this._itemPos = new List<Vector3>();
        for (int i = 0; i < count; i++)
        {

            // Integer Random.Range excludes its maximum, so x falls in -350..349 and y in
            // -180..159.
            int nextX = UnityEngine.Random.Range(-350, 350);
            int nextY = UnityEngine.Random.Range(-180, 160);
            Vector3 v = new Vector3(nextX, nextY, 0);
            v = this.JudgePos(v, 1);
            this._itemPos.Add(v);
        }
    }

    /// <summary>
    /// 判断是否出界
    /// </summary>
    /// <returns></returns>
    private Vector3 JudgePos(Vector3 pos, int continousJudgedTime = 1)
    {
        if (this._itemPos.Count < 1)
        {
            return pos;
        }
        for (int i = 0; i < this._itemPos.Count; i++)
        {
            Vector3 v = this._itemPos[i];
            float dis = Vector3.Distance(v, pos);
            if (dis < 110f && continousJudgedTime <= 100)
            {
                pos = new Vector3(UnityEngine.Random.Range(-350, 350), UnityEngine.Random.Range(-180, 160), 0);
                pos = this.JudgePos(pos, continousJudgedTime + 1);
            }
        }

        return pos;
    }

    void Update()
    {
    }
}
