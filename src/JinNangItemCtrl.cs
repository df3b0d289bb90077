/*
 * Represents one clickable pouch icon inside the selection panel. ShowForActivity instantiates the
 * item prefab under the given parent, pushes it forward by depth both on z and in draw depth, and
 * stores both controllers and the award. A click hands the award to JinNangCtrl.CheckJinNang and
 * then closes the panel with CloseIt2, which leaves the checkbox ticked.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class JinNangItemCtrl : MonoBehaviour
{
    
    public UISprite awardImg;
    private AwardData currentData;
    JinNangCtrl _jinNangCtrl;
    private JinNangSelectCtrl _jinNangSelectCtrl;
    public static GameObject ShowForActivity(JinNangCtrl jinNangCtrl, JinNangSelectCtrl jinNangSelectCtrl, AwardData award, GameObject parent, Vector3 localPos, int depth)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/LoginAward/AwardItem3")) as GameObject;
        Transform objTs = go.transform;
        objTs.parent = parent.transform;
        Vector3 pos = new Vector3(localPos.x, localPos.y, -depth);
        objTs.localPosition = pos;
        Common.AddDepthOfChilds(go, depth);
        JinNangItemCtrl upFundAwardItemCtrl = go.GetComponent<JinNangItemCtrl>();
        upFundAwardItemCtrl.Init(jinNangCtrl, jinNangSelectCtrl, award);
        return go;
    }
    /// <summary>
    /// 点击格子
    /// </summary>
    void OnClickItem()
    {
        // The selection is applied before the panel is destroyed.
        _jinNangCtrl.CheckJinNang(currentData);
        _jinNangSelectCtrl.CloseIt2();
    }
    /// <summary>
    /// 初始化赋值
    /// </summary>
    /// <param name="jinNangCtrl"></param>
    /// <param name="jinNangSelectCtrl"></param>
    /// <param name="award"></param>
    void Init(JinNangCtrl jinNangCtrl,JinNangSelectCtrl jinNangSelectCtrl, AwardData award)
    {
        _jinNangCtrl = jinNangCtrl;
        _jinNangSelectCtrl = jinNangSelectCtrl;
        currentData = award;
        awardImg.spriteName = award.img;
    }
}
