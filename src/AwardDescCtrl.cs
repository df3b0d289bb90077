/*
 * Shows a detail popup for a single AwardData. ShowAwardDesc opens the dialog prefab and stores
 * the frame and depth on the controller. InitUI then looks up the resource description, and SetUI
 * fills the icon, name and text, picks a compact or tall layout depending on whether there are
 * jump targets, and fills the owned-amount label. That label is filled later from a server reply
 * for Debris and EquipMentDebris awards, and at once from RoleData for other resource types. The
 * view buttons reuse the award's numeric param as a card or equipment id, and closing goes through
 * the stored frame.
 */
using UnityEngine;
using DataTable;
using System.Collections.Generic;

public class AwardDescCtrl : MonoBehaviour
{
    public UILabel getWay;
    public UILabel descLabel;
    public GameObject contentWithJump;
    public GameObject bgframe;
    public GameObject itemAnchor;
    public GameObject awardAnchor;
    public GameObject frameBg;
    public GameObject frame;
    public UILabel name;
    public UILabel btnClickForCardDetialLabel;
    public UILabel btnClickForEquipDetialLabel;
    public Transform contentGo;

    private CommonDialogFrameCtrl _frameCtrl;

    public GameObject btnViewCardDesc;
    public GameObject btnViewEquipDesc;

    private AwardData _currAward;
    public UILabel progress;

    private int _addDepth;

    void Awake()
    {
        // Both view buttons start hidden; SetUI shows at most one of them, and only for debris
        // types whose param holds a non-zero id.
        btnViewCardDesc.SetActive(false);
        btnViewEquipDesc.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        btnClickForCardDetialLabel.text = Strings._(Strings.ClickForDetial, true);
        btnClickForEquipDetialLabel.text = Strings._(Strings.ClickForDetial, true);
        getWay.text = Strings._(Strings.GetWay, true);
    }

    // Update is called once per frame
    void Update()
    {

    }
    delegate void GetAwardElseInfoSuccess(string rst);
    private void getAwardElseInfo(AwardData data, GetAwardElseInfoSuccess getSuccess)
    {
        // The request parameter is the numeric type and the id joined by a comma, so type 5 with
        // id 1001 gives "5,1001"; only the reply's "return_msg" field reaches the callback.
        string param = (int)data.type + "," + data.id;
        DataHelper.GetInstance().RequestCommon(CommonReqType.GetAwardElseInfo, false, param, (m, s, rst) =>
        {
            string value = rst["return_msg"].ToString();
            if (getSuccess != null)
            {
                getSuccess(value);
            }
        }, null, true);
    }
    
    /// <summary>
    /// The popup is only fully usable when opened here, because OnCloseFrame and the equipment view
    /// rely on the _frameCtrl and _addDepth set below.
    /// </summary>
    public static AwardDescCtrl ShowAwardDesc(AwardData data, int addDepth, float frameScale = 1f)
    {
        CommonDialogFrameCtrl frame = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/LoginAward/AwardDesc", 1f, addDepth);
        AwardDescCtrl ret = frame.GetComponentInChildren<AwardDescCtrl>();

        ret._frameCtrl = frame;
        ret._addDepth = addDepth;
        ret.InitUI(data);
        return ret;
    }    

    void SetUI(AwardData award, string desc)
    {
         _currAward = award;
        setCommonUI(award, desc);

        // This is zero when param is empty, which is always the case for Card and EquipMent
        // awards.
        int cardId = cardIdWhenDebrisYellow(award);

        if (award.type == AwardType.Debris)
        {            
            btnViewCardDesc.SetActive(cardId != 0);
        }
        else if (award.type == AwardType.EquipMentDebris)
        {
            btnViewEquipDesc.SetActive(cardId != 0);
        }

        contentWithJump.SetActive(false);

        // Trimming makes a forward string of only spaces count as no jump target; setJumpItems
        // still splits the untrimmed value.
        string targetStr = award.forward.Trim();

        if (!award.isAwardShowJumpInfo)
        {
            targetStr = string.Empty;
        }

        if (!string.IsNullOrEmpty(targetStr))
        {
            setJumpUI();
            setJumpItems(award);
        }
        else
        {
            setNoJumpUI();
        }

        if (award.type == AwardType.Debris)
        {        
            getAwardElseInfo(award, (rst) =>
            {              
                // The reply is read as "owned,needed". "3,10" colours the 3 with the FF0000 tag,
                // "12,10" colours it with the 00ff00 tag, and "0,10" leaves it plain, giving
                // "(3/10)" after the CurrOwn text.
                string[] arg = rst.Split(',');
                int first = int.Parse(arg[0]);
                int secend = int.Parse(arg[1]);

                if (first != 0 && first < secend)
                {
                    arg[0] = "[FF0000]" + arg[0] + "[-]";
                }
                else if (first >= secend)
                {
                    arg[0] = "[00ff00]" + arg[0] + "[-]";
                }

                progress.text = Strings._(Strings.CurrOwn, true) + "(#/@)".Replace("#", arg[0]).Replace("@", arg[1]);
            });
        }
        else if (award.type == AwardType.EquipMentDebris)
        {
            string awardId = award.id.ToString();
            DataHelper.GetInstance().RequestCommon(CommonReqType.RequestAllEuipDebris, false, awardId, (m, n, rst) =>
            {
				Debug.LogError(awardId + " ," + EDJson.Json.Serialize(rst));
                // The reply is a dictionary keyed by the id string; when that key is absent the
                // label is left unchanged.
                if (rst != null && rst.ContainsKey(awardId))
                {                    
                    Dictionary<string, object> debrisRecord = EquipDebrisCompoundCtrl.GetEquipDebrisOfJson();
                    string first = rst[awardId].ToString();
                    string secend = string.Empty;

                    // If the local record has no entry, secend stays empty and is read as 0 below.
                    if (debrisRecord != null && debrisRecord.ContainsKey(awardId))
                    {
                        secend = debrisRecord[awardId].ToString();
                    }

                    int firstNum = int.Parse(first);
                    int secendNum;
                    int.TryParse(secend, out secendNum);

                    // With no local record secendNum is 0, so any owned count such as 4 takes the
                    // 00ff00 branch and the text reads "(4/)" around the tags.
                    if (firstNum != 0 && firstNum < secendNum)
                    {
                        first = "[FF0000]" + first + "[-]";
                    }
                    else if (firstNum >= secendNum)
                    {
                        first = "[00ff00]" + first + "[-]";
                    }

                    progress.text = Strings._(Strings.CurrOwn, true) + "(#/@)".Replace("#", first).Replace("@", secend);
                }
            }, null, true);
        }
        else if (award.type != AwardType.Card && award.type != AwardType.EquipMent)
        {
            // Types numbered 14 or higher read the owned amount through GetResource; lower ones
            // read it through GetOldReourcesByType.
            if ((int)award.type >= 14)
            {
                progress.text = Strings._(Strings.CurrOwn, true) + "(" + RoleData.Own().GetResource(award.type, award.id).ToString() + ")";
            }
            else
            {
                progress.text = Strings._(Strings.CurrOwn, true) + "(" + RoleData.Own().GetOldReourcesByType(award.type, award.id).ToString() + ")";
            }
        }

    }

    private int cardIdWhenDebrisYellow(AwardData data)
    {
        if (string.IsNullOrEmpty(data.param))
        {
            return 0;
        }
        // A param that is not a plain integer throws here, in SetUI as well as in both view
        // handlers.
        return int.Parse(data.param);
    }

    void setCommonUI(AwardData award, string desc)
    {
        // The icon's depth is two above the deepest child of bgframe. Its collider and count label
        // are turned off, so it only displays.
        GameObject awardGo = AwardItemUICtrl.Show(award, awardAnchor, Vector3.zero, Common.GetMaxDepthOfChilds(bgframe) + 2, .8f, false);
        awardGo.GetComponent<BoxCollider>().enabled = false;
        awardGo.GetComponent<AwardItemUICtrl>().labelNum.gameObject.SetActive(false);
        name.text = award.name;
        descLabel.text = desc;
    }

    /// <summary>
    /// In both layouts the frame sprite is one unit shorter than frameBg; the jump layout lifts the
    /// content by 60 and raises the height from 270 to 500 to make room for the item list.
    /// </summary>
    void setNoJumpUI()
    {
        contentGo.localPosition = Vector3.zero;
        frame.transform.localScale = new Vector3(350, 269, 0);
        frameBg.transform.localScale = new Vector3(350, 270, 0);
    }

    void setJumpUI()
    {
        contentGo.localPosition = new Vector3(0, 60, 0);
        frame.transform.localScale = new Vector3(350, 499, 0);
        frameBg.transform.localScale = new Vector3(350, 500, 0);
        contentWithJump.SetActive(true);
    }

    void setJumpItems(AwardData award)
    {
        // Targets and labels are paired by index: "12;0;15" with "A;B" shows item 12 with A and
        // item 15 with an empty label. The "0" entry and empty entries are skipped but still use
        // up their index.
        string[] itemNames = award.forward.Split(';');
        string[] descNames = award.forwardDesc.Split(';');
        for (int i = 0; i < itemNames.Length; i++)
        {
            string item = itemNames[i];
            string desc = string.Empty;
            if (!string.IsNullOrEmpty(item) && item != "0")
            {
                if (descNames.Length > i)
                {
                    desc = descNames[i];
                }
                else
                {
                    desc = string.Empty;
                }
                AwardJumpItemCtrl.ShowItem(this, itemAnchor.transform, item, desc, Common.GetMaxDepthOfChilds(bgframe));
                itemAnchor.GetComponent<UIGrid>().Reposition();
            }
        }
    }

    public void OnCloseFrame()
    {
        _frameCtrl.DestoryDialog();
    }


    void InitUI(AwardData data)
    {
        // A ResourceData entry must exist for the award's type and id, Card and EquipMent
        // included, since desc is read without a null check.
        ResourceData resourceData = DataService.GetResourcesData(data.type, data.id);
        string desc = resourceData.desc;
        SetUI(data, desc);
    }

    private void OnClickViewCardDesc()
    {
        int cardId = cardIdWhenDebrisYellow(_currAward);
        if (cardId == 0)
        {
            Debug.LogError("err: 无此卡牌ID");
            return;
        }

        CardModel cardModel = new CardModel().InitLibCard(cardId, 0);
        if (cardModel == null)
        {
            Debug.LogError("err: 无此卡牌");
            return;
        }

        // LoadCardBase is reused when the button already has one, so repeated clicks do not add
        // more; ClickCardBehaviour is expected to be on the button already.
        LoadCardBase loadCardBase = btnViewCardDesc.GetComponent<LoadCardBase>();
        if (loadCardBase == null)
        {
            loadCardBase = btnViewCardDesc.AddComponent<LoadCardBase>();
        }

        ClickCardBehaviour ccb = btnViewCardDesc.GetComponent<ClickCardBehaviour>();
        ccb.isNeedShowBtnOK = false;
        ccb.addDepthElse = 179;
        loadCardBase.cm = cardModel;


        CardInfoBehaviour.ShowWithSingleCard(loadCardBase, DataDef.CardInfoCommonAddDepth);
    }

    private void OnClickViewEquipDesc()
    {
        int equipId = cardIdWhenDebrisYellow(_currAward);
        if (equipId == 0)
        {
            Debug.LogError("err: 无此装备ID");
            return;
        }
        Dictionary<int,EquipModel> allEquips = EquipSystem.GetInstance().DicAllEquips;
        if (!allEquips.ContainsKey(equipId))
        {
            Debug.LogError("err: 无此装备");
            return;
        }
        EquipModel equip = allEquips[equipId];
        // The equipment view opens 50 above the depth offset this popup was shown with.
        EquipInfoCtrl.show(equip, null, false, _addDepth + 50);
    }

    void OnDestory()
    {
    }

    void OnClickFoward()
    {
          Debug.LogError("前往");
    }

    void OnClickClose()
    {
        OnCloseFrame();
    }
}
