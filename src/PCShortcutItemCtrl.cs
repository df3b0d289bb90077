/*
 * Defines the keyboard shortcut entries and the row that displays one. getDatas returns a fixed,
 * ordered list pairing a localized name, the key text and a system id. Show instantiates one row
 * prefab per entry under a given parent. It then hands the entry to InitData, which stores it and
 * copies the name and key into the two labels.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain data for one row: sysId is what ShortCutKeyCtrl passes to LevelOpenSystem.needOpenByLv,
/// name is already localized, and shortcut is displayed as given.
/// </summary>
public class PCShortcutItemData
{
    public int sysId;
    public string name;
    public string shortcut;

    public PCShortcutItemData(int sysId, string name, string shortcut)
    {
        this.sysId = sysId;
        this.name = name;
        this.shortcut = shortcut;
    }
}

public class PCShortcutItemCtrl : MonoBehaviour
{
    public UILabel nameLable;
    public UILabel shortcutLable;
    PCShortcutItemData _data;

    #region unity functions
    void Start()
    {
       
    }

    void Update()
    {
       
    }
    #endregion

    /// <summary>
    /// Builds a new list of 23 entries in display order on each call. Entries up to HeCheng use
    /// sysId -1, and the rest carry a specific id. DuoShuai and MingRenTang share 41, so both go
    /// through the availability check with identical arguments.
    /// </summary>
    public static List<PCShortcutItemData> getDatas()
    {
        List<PCShortcutItemData> datas = new List<PCShortcutItemData>();
        PCShortcutItemData pCShortcutItemData0 = new PCShortcutItemData(-1, Strings._(Strings.xitong), "ESC/O");
        datas.Add(pCShortcutItemData0);
        PCShortcutItemData pCShortcutItemData1 = new PCShortcutItemData(-1, Strings._(Strings.chat), "Enter");
        datas.Add(pCShortcutItemData1);
        PCShortcutItemData pCShortcutItemData2 = new PCShortcutItemData(-1, Strings._(Strings.mail), "Y");
        datas.Add(pCShortcutItemData2);
        PCShortcutItemData pCShortcutItemData3 = new PCShortcutItemData(-1, Strings._(Strings.bag), "B");
        datas.Add(pCShortcutItemData3);
        PCShortcutItemData pCShortcutItemData4 = new PCShortcutItemData(-1, Strings._(Strings.active), "H");
        datas.Add(pCShortcutItemData4);
        PCShortcutItemData pCShortcutItemData5 = new PCShortcutItemData(-1, Strings._(Strings.task), "T");
        datas.Add(pCShortcutItemData5);
        PCShortcutItemData pCShortcutItemData6 = new PCShortcutItemData(-1, Strings._(Strings.fight), "Z");
        datas.Add(pCShortcutItemData6);

        PCShortcutItemData pCShortcutItemData7 = new PCShortcutItemData(-1, Strings._(Strings.JunShi), "J");
        datas.Add(pCShortcutItemData7);

        PCShortcutItemData pCShortcutItemData8 = new PCShortcutItemData(-1, Strings._(Strings.ZhaoMu), "G");
        datas.Add(pCShortcutItemData8);

        PCShortcutItemData pCShortcutItemData9 = new PCShortcutItemData(-1, Strings._(Strings.duiHuan), "E");
        datas.Add(pCShortcutItemData9);

        PCShortcutItemData pCShortcutItemData10 = new PCShortcutItemData(-1, Strings._(Strings.HeCheng), "U");
        datas.Add(pCShortcutItemData10);

        PCShortcutItemData pCShortcutItemData11 = new PCShortcutItemData(14, Strings._(Strings.FenJie), "D");
        datas.Add(pCShortcutItemData11);

        PCShortcutItemData pCShortcutItemData12 = new PCShortcutItemData(5, Strings._(Strings.ZhenRong), "P");
        datas.Add(pCShortcutItemData12);

        PCShortcutItemData pCShortcutItemData13 = new PCShortcutItemData(36, Strings._(Strings.rank), "R");
        datas.Add(pCShortcutItemData13);

        PCShortcutItemData pCShortcutItemData14 = new PCShortcutItemData(29, Strings._(Strings.LeiTai), "L");
        datas.Add(pCShortcutItemData14);

        PCShortcutItemData pCShortcutItemData15 = new PCShortcutItemData(34, Strings._(Strings.JiaoChang), "A");
        datas.Add(pCShortcutItemData15);

        PCShortcutItemData pCShortcutItemData16 = new PCShortcutItemData(32, Strings._(Strings.camp), "M");
        datas.Add(pCShortcutItemData16);

        PCShortcutItemData pCShortcutItemData17 = new PCShortcutItemData(15, Strings._(Strings.FengDi), "F");
        datas.Add(pCShortcutItemData17);

        PCShortcutItemData pCShortcutItemData18 = new PCShortcutItemData(35, Strings._(Strings.ShiLi), "S");
        datas.Add(pCShortcutItemData18);

        PCShortcutItemData pCShortcutItemData19 = new PCShortcutItemData(23, Strings._(Strings.WuJin), "W");
        datas.Add(pCShortcutItemData19);

        PCShortcutItemData pCShortcutItemData20 = new PCShortcutItemData(41, Strings._(Strings.DuoShuai), "K");
        datas.Add(pCShortcutItemData20);

        PCShortcutItemData pCShortcutItemData21 = new PCShortcutItemData(41, Strings._(Strings.MingRenTang), "I");
        datas.Add(pCShortcutItemData21);

        PCShortcutItemData pCShortcutItemData22 = new PCShortcutItemData(42, Strings._(Strings.Smithy), "N");
        datas.Add(pCShortcutItemData22);

        return datas;
    }

    public static void Show(Transform parent, PCShortcutItemData data, int addDepth)


    {
        // Loads the row prefab from Resources and instantiates a copy, named after the entry's
        // name plus "ShortcutItem".
        GameObject goItem = Resources.Load("ScenePrefabs/main/PCShortcutItem") as GameObject;
        goItem = Instantiate(goItem) as GameObject;
        goItem.name = data.name + "ShortcutItem";
        Transform t = goItem.transform;
        // Assigning parent keeps the world transform, so local position and scale are reset
        // afterwards to put the row at the parent's origin at unit scale. The grid Reposition in
        // ShortCutKeyCtrl places the rows later.
        t.parent = parent;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;

        // Passes addDepth to Common.AddDepthOfChilds for the new row; ShortCutKeyCtrl passes 200.
        Common.AddDepthOfChilds(goItem, addDepth);


        PCShortcutItemCtrl ctrl = goItem.GetComponent<PCShortcutItemCtrl>();
        ctrl.InitData(data);
    }

    /// <summary>
    /// refreshUI reads _data, so it is only called here after the entry has been stored.
    /// </summary>
    void InitData(PCShortcutItemData data)
    {
        _data = data;
        refreshUI();
    }

    void refreshUI()
    {
        nameLable.text = _data.name;
        shortcutLable.text = _data.shortcut;
    }
}
