using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The VIP screen (Scenes.VIP): one button per VIP level of vip.json, and the privileges of the
/// level chosen. A button asks the server for its level's privileges (2/214) and the reply is
/// shown here; its "privileges" is the list of the privilege texts.
/// </summary>
public class VipDialogCtrl : MonoBehaviour
{
    const string BtnPrefabPath = "ScenePrefabs/vip/VipBtn";

    public UIGrid btnGrid;
    public UILabel labelVipLv;
    public UILabel labelPrivileges;

    [HideInInspector]
    public VipBtnCtroller currentVipBtn;

    private static VipDialogCtrl _instance;

    public static VipDialogCtrl GetInstance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Level 0 (no VIP) gets no button.
    /// </summary>
    void Start()
    {
        Dictionary<string, object> vips = DataService.GetData("vip.json") as Dictionary<string, object>;
        // The player's record: "<0|1>;" a VIP level from 0, 1 where its gift package can be bought.
        string[] rp = RoleData.Own().vipPackageRp.Split(';');
        foreach (string key in vips.Keys)
        {
            int vipLv = int.Parse(key);
            if (vipLv == 0)
            {
                continue;
            }
            GameObject go = Instantiate(Resources.Load(BtnPrefabPath)) as GameObject;
            go.name = "VipBtn" + vipLv.ToString("00");
            UIHelper.AddChild(btnGrid.gameObject, go);
            go.GetComponent<VipBtnCtroller>().VipModel = new VipBtnModel(vipLv, vipLv < rp.Length && rp[vipLv] == "1");
        }
        btnGrid.repositionNow = true;
    }

    public void GetAllPrivilegeByVipLvSuccess(int vipLv, Dictionary<string, object> rst)
    {
        labelVipLv.text = "VIP" + vipLv;
        string text = string.Empty;
        List<object> privileges = rst.ContainsKey("privileges") ? rst["privileges"] as List<object> : null;
        if (privileges != null)
        {
            foreach (object privilege in privileges)
            {
                text += privilege + "\n";
            }
        }
        labelPrivileges.text = text;
    }
}
