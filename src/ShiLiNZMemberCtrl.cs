/*
 * Builds the member-list panel and fills it from one server request. Show instantiates the prefab
 * under an anchor, and initUI stores the parent controller and sends the request. The response
 * callback then does four things: it updates the head icon and frame, stores the member counts,
 * turns each member's flat field list into ShiLiMemBerInfo objects, and spawns one item per member
 * into a UIGrid. It finishes by passing the player's right value to the parent for its buttons.
 * The counts stay in fields so that RefreshMemberCount can lower and redraw them later.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShiLiNZMemberCtrl : MonoBehaviour {

    public Transform itemAnchor;
    public UILabel memberCount;
    public UILabel btnExitLabel;

    private ShiLiNeiZhengCtrl _parentCtrl;
    private int _maxMemberCount;
    private int _nowMemberCount;

	// Use this for initialization
	void Start () {
	}

    /// <summary>
    /// Awake runs as soon as the prefab is instantiated, so the exit label is localized before
    /// initUI runs.
    /// </summary>
    void initAwake()
    {
        btnExitLabel.text = Strings._(Strings.ExitShiLi);
    }

    void Awake()
    {
        initAwake();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// The instance is parented to the anchor and reset to unit scale and zero local position, so
    /// it sits at the anchor's origin.
    /// </summary>
    public static void Show(ShiLiNeiZhengCtrl parentCtrl, Transform anchor){
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiliNZ_Member")) as GameObject;
        Transform t = go.transform;
        t.parent = anchor;
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;
        ShiLiNZMemberCtrl ctrl = go.GetComponent<ShiLiNZMemberCtrl>();
        ctrl.initUI(parentCtrl);
    }

    void initUI(ShiLiNeiZhengCtrl parentCtrl)
    {
        this._parentCtrl = parentCtrl;
        requestData();
    }

    void requestData()
    {
        DataHelper.GetInstance().RequestCommon(CommonReqType.ReQuestShiLiMember, false, string.Empty,
            (ushort m, ushort s, Dictionary<string, object> rst) =>
            {
                // headdef is optional and is read as "icon,frame". It is applied only when it has
                // at least two parts: "12,3" gives icon "12" and frame "3", and any further parts
                // are ignored.
                if (rst.ContainsKey("headdef"))
                {
                    string str = rst["headdef"].ToString();
                    string[] strList = str.Split(',');
                    if (strList.Length > 1)
                    {
                        string icon = strList[0];
                        string frame = strList[1];
                        RoleData.Own().ResetShiLiInfo(icon, frame);
                    }
                }

                // Unlike headdef, these keys are read directly, so the response must carry each of
                // them as integer text.
                int maxCount = int.Parse(rst["PlayerNumMax"].ToString());
                int nowCount = int.Parse(rst["PlayerNumNow"].ToString());
                int right = int.Parse(rst["PlayerRight"].ToString());
                // Only the exact string "1" counts as true.
                bool mGe = (rst["managerhaveall"].ToString() == "1");
                ShiliNzMemberCommonData commonData = new ShiliNzMemberCommonData(right, mGe);
                _maxMemberCount = maxCount;
                _nowMemberCount = nowCount;
                RefreshMemberCount();
                Dictionary<string, object> data = rst["members"] as Dictionary<string, object>;
                List<ShiLiMemBerInfo> infoList = new List<ShiLiMemBerInfo>();
                foreach (var info in data)
                {
                    // Each key is the member's player id. Entries whose value is not a list are
                    // skipped.
                    List<object> infoData = info.Value as List<object>;
                    if (infoData == null) continue;
                    int pId = int.Parse(info.Key);
                    // A record has 14 fields. A list of length 28 yields two infos with the same
                    // pId, while a length of 15 is logged and the whole entry is dropped.
                    if (infoData.Count % 14 == 0)
                    {
                        int index = 0;
                        while (index < infoData.Count)
                        {
                            // Each read advances index by one, so these lines must follow the
                            // server's field order; moving one line shifts every later field.
                            int faceId = int.Parse(infoData[index++].ToString());
                            string pName = infoData[index++].ToString();
                            int pLevel = int.Parse(infoData[index++].ToString());
                            int vipLevel = int.Parse(infoData[index++].ToString());
                            string fightL = infoData[index++].ToString();
                            string pPos = infoData[index++].ToString();
                            int totalOrder = int.Parse(infoData[index++].ToString());
                            int totalResource = int.Parse(infoData[index++].ToString());
                            int weekOrder = int.Parse(infoData[index++].ToString());
                            int weekResource = int.Parse(infoData[index++].ToString());
                            int jobGrade = int.Parse(infoData[index++].ToString());
                            int manageJobGrade = int.Parse(infoData[index++].ToString());
                            bool isWin1 = (int.Parse(infoData[index++].ToString()) == 1);
                            bool isWin2 = (int.Parse(infoData[index++].ToString()) == 1);
                            // The constructor's argument order differs from the read order, so
                            // check parameters by position when editing.
                            ShiLiMemBerInfo shiliInfo = new ShiLiMemBerInfo(
                                pId, weekOrder, totalOrder, totalResource,
                                weekResource, jobGrade, manageJobGrade, fightL, vipLevel,
                                pLevel, isWin1, isWin2, pPos, pName, faceId);
                            infoList.Add(shiliInfo);
                        }
                    }
                    else
                    {
                        Debug.LogError("err! GetRecord 个数错误：" + infoData.Count + " ");
                    }
                }

                sortMemberList(infoList);
                UIGrid itemGrid = itemAnchor.GetComponent<UIGrid>();
                // The rank is i+1, so the first member after sorting shows as 1.
                for(int i = 0; i < infoList.Count; i++){
                    ShiLiNz_memberItemCtrl.Show(this, itemAnchor, infoList[i], commonData, i+1);
                    itemGrid.repositionNow = true;
                }

                _parentCtrl.SetBtnsStatus(right);
            },
            null, true);
    }

    /// <summary>
    /// Rebuilds datas in place with grade 1 first, then grade 2 and above, then everything else,
    /// each group ordered by descending totalGongXian. List.Sort is unstable, so the order of equal
    /// contributions is not fixed.
    /// </summary>
    void sortMemberList(List<ShiLiMemBerInfo> datas)
    {
        List<ShiLiMemBerInfo> counsellorList = new List<ShiLiMemBerInfo>();
        List<ShiLiMemBerInfo> officerList = new List<ShiLiMemBerInfo>();
        List<ShiLiMemBerInfo> normalList = new List<ShiLiMemBerInfo>();
        for(int i = 0; i < datas.Count; i++)
        {
            ShiLiMemBerInfo info = datas[i];
            if (info.manageJobGrade == 1)
            {
                counsellorList.Add(info);
            }
            else if (info.manageJobGrade >= 2)
            {
                officerList.Add(info);
            }
            else
            {
                normalList.Add(info);
            }
        }
        counsellorList.Sort(sortByGongXian);
        officerList.Sort(sortByGongXian);
        normalList.Sort(sortByGongXian);

        datas.Clear();
        datas.AddRange(counsellorList);
        datas.AddRange(officerList);
        datas.AddRange(normalList);
    }

    int sortByGongXian(ShiLiMemBerInfo a, ShiLiMemBerInfo b)
    {
        // Higher contribution sorts first: with a = 500 and b = 300 this returns -1.
        return (a.totalGongXian > b.totalGongXian) ? -1 : ((a.totalGongXian < b.totalGongXian) ? 1 : 0);
    }

    /// <summary>
    /// Subtracts subCurrMember from the current count and clamps the result at 0; the default of 0
    /// only redraws. With 10 current, 30 max and subCurrMember 1, the '#' in the localized template
    /// becomes "9/30".
    /// </summary>
    public void RefreshMemberCount(int subCurrMember = 0)
    {
        _nowMemberCount -= subCurrMember;
        if(_nowMemberCount < 0){
            _nowMemberCount = 0;
        }
        memberCount.text = Strings._(Strings.ShiLiMember).Replace("#", _nowMemberCount + "/" + _maxMemberCount);
    }

    void OnClickQuit()
    {
        // The quit request is sent only after the modal is confirmed.
        AlertManager.ShowModal(Strings._(Strings.QuitShiLiTip), () =>
        {
            DataHelper.GetInstance().RequestCommon(CommonReqType.ReQuestQuitShiLi, false, string.Empty,
                (ushort m, ushort s, Dictionary<string, object> rst) =>
                {
                    int result_out = int.Parse(rst["result_out"].ToString());
                    // Only a result_out of 0 leaves the panel. It goes to Home and clears the icon
                    // and frame with "0","0"; any other value does nothing.
                    if (result_out == 0)
                    {
                        App.Forward(Scenes.Home);
                        RoleData.Own().ResetShiLiInfo("0", "0");
                        ShiLiCardSystem.inst.RefreshDicYuanJunOtherByNetRst(null);
                    }
                },
                null, true);
        }, "Default", true);
    }

    void OnClickHelp()
    {
        HelpCtrl.GetInstance(false, string.Empty, 25, 1f, true, string.Empty, 0f, 0f);
    }
}
