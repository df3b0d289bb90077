/*
 * Drives the form for creating a new group: Awake reads length limits from config and fills the
 * fixed labels, and Show instantiates the prefab under an anchor and calls initUI. initUI picks a
 * random flag and a random default name, and shows up to two cost options taken from the server
 * result. Both create buttons go through createShiLi with their stored cost type. It validates and
 * cleans the name and announcement, writes the cleaned text back into the inputs, and sends one
 * '#'-joined request. The result code then either leaves the screen or shows a message.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateShiLiCtrl : MonoBehaviour {


    public UIInput nameLabel;
    public UIInput anuonceLabel;
    public Transform chooseFlagAnchor;

    public GameObject flagTex;
    public GameObject costTongQianAnchor;
    public GameObject costYuanBaoAnchor;

    //语言
    public UILabel chooseFlagTip;
    public UILabel shiliNameRuleTip;
    public UILabel changeFlagTip;
    public UILabel announceTitle;
    public UILabel announceRuleTip;
    public UILabel btnCreateShiliLabel1;
    public UILabel btnCreateShiliLabel2;


    public GameObject btnRandomName;

    /// <summary>
    /// Defaults used when the config keys are missing; the length checks compare against these
    /// values even when maxChars on the input was never set.
    /// </summary>
    private int _nameMaxCount = 14;
    /// <summary>
    /// Shown in the rule label under the name field and reused as the alert when a name is too
    /// long.
    /// </summary>
    private string _nameCountTip = string.Empty;

    private int _xuanyanMaxCount = 56;
    private string _xuanyanCountTip = string.Empty;

    /// <summary>
    /// Cost type keys parsed from the server result and sent as the first request field; each stays
    /// 0 if the result had fewer than two entries.
    /// </summary>
    private int _costTongQianType;
    private int _costYuanBaoType;
    /// <summary>
    /// Flag name currently displayed; it is sent as the third request field, so every
    /// refreshFlagTex call changes what gets submitted.
    /// </summary>
    private string _currFlagName;
    void Awake()
    {
        initAwake();
    }

    void initAwake()
    {
        // A config value overrides the default limit and also caps the input field; int.Parse
        // throws if the value is not a number.
        string nameStr = ConfigSystem.GetInstance().GetParamByKey("CreateShiLiNameLength");
        if (!string.IsNullOrEmpty(nameStr))
        {
            _nameMaxCount = int.Parse(nameStr);
            nameLabel.maxChars = _nameMaxCount;
            // '#' becomes the field title, '@' the limit and '$' half of it: a limit of 14 gives
            // @=14 and $=7, and integer division makes 15 give 7 as well.
            _nameCountTip = Strings._(Strings.InputStringIsTooLongTip).Replace("#", Strings._(Strings.ShiliNameTitle)).Replace("@", _nameMaxCount.ToString()).Replace("$", (_nameMaxCount / 2).ToString());
        }
        else
        {
            _nameCountTip = Strings._(Strings.ShiliNameRuleTip);
        }

        string announceStr = ConfigSystem.GetInstance().GetParamByKey("ShiliXuanYanLength");
        if (!string.IsNullOrEmpty(announceStr))
        {
            _xuanyanMaxCount = int.Parse(announceStr);
            anuonceLabel.maxChars = _xuanyanMaxCount;
            _xuanyanCountTip = Strings._(Strings.InputStringIsTooLongTip).Replace("#", Strings._(Strings.ShiliXuanYanTitle)).Replace("@", _xuanyanMaxCount.ToString()).Replace("$", (_xuanyanMaxCount / 2).ToString());
        }
        else
        {
            _xuanyanCountTip = Strings._(Strings.ShiliNameRuleTip);
        }
        //设置语言
        chooseFlagTip.text = Strings._(Strings.ChooseFlagTip);
        shiliNameRuleTip.text = "(" + _nameCountTip + ")";
        changeFlagTip.text = Strings._(Strings.ChangeFlagTip);
        announceTitle.text = Strings._(Strings.AnnounceTitle);
        announceRuleTip.text = "(" + _xuanyanCountTip + ")";
        btnCreateShiliLabel1.text = Strings._(Strings.CreateShiLi);
        btnCreateShiliLabel2.text = Strings._(Strings.CreateShiLi);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// initUI is reached only through here; rst maps cost-type keys, parsed as int, to award
    /// dictionaries and may be null, in which case no cost is shown.
    /// </summary>
    public static void Show(Transform anchor, Dictionary<string,object> rst)
    {
        GameObject obj = Instantiate(Resources.Load("ScenePrefabs/ShiLi/CreateShiLi")) as GameObject;
        Transform t = obj.transform;
        t.parent = anchor;
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;

        CreateShiLiCtrl ctrl = obj.GetComponent<CreateShiLiCtrl>();
        ctrl.initUI(rst);
    }

    void initUI(Dictionary<string, object> rst)
    {
        // Random.Range with int arguments excludes the maximum, so this yields 1..5, the same five
        // names offered by OnClickChangeFlag.
        int rndIndex = Random.Range(1, 6);
        refreshFlagTex("power_flag_" + rndIndex);
        anuonceLabel.defaultText = Strings._(Strings.ShiLiDefaultAnounce);

        //设置随机名称
        nameLabel.defaultText = Common.RandomNameShili();
        //show cost
        if (rst != null)
        {
            // i tracks enumeration position: the first entry goes to the yuanbao anchor and type,
            // the second to the tongqian one, and any further entries are ignored. The mapping
            // follows dictionary enumeration order, not the key values.
            int i = 1;
            foreach (KeyValuePair<string, object> kvp in rst)
            {
                List<AwardData> cost = AwardSystem.PreviewAwardsByNetRst(rst[kvp.Key] as Dictionary<string, object>, false, "s_awards_yl");
                // The key itself is the cost type; a non-numeric key makes int.Parse throw.
                int type = int.Parse(kvp.Key);

                if (i == 1)
                {
                    showCost(costYuanBaoAnchor, cost);
                    _costYuanBaoType = type;
                }
                else if (i == 2)
                {
                    showCost(costTongQianAnchor, cost);
                    _costTongQianType = type;
                }

                i++;
            }
        }
    }

    void showCost(GameObject anchor, List<AwardData> cost)
    {
        // A missing cost only logs and leaves the anchor untouched; the caller still stores the
        // type.
        if (cost == null || cost.Count < 1)
        {
            Debug.LogError("没给创建势力消耗" + anchor.name);
            return;
        }
        // Clearing first keeps repeated calls from stacking icons; only the first award of the
        // list is displayed.
        Common.ClearAllOldContents(anchor.transform, false);
        AwardItemUICtrl.ShowCost(cost[0], anchor, Vector3.zero, 0, 1f, true, "3DUI");
    }

    void refreshFlagTex(string flagName)
    {
        _currFlagName = flagName;
        // For example, "power_flag_3" loads "ShiLi/ShiLiFlag/power_flag_3.png".
        TextureLoader.BeginLoad(flagTex, "ShiLi/ShiLiFlag/"+flagName+".png");
    }

    void OnClickRandomName()
    {
        // Replaces the typed text; defaultText keeps the name chosen in initUI.
        nameLabel.text = Common.RandomNameShili();
    }

    void OnSubmit()
    {
        //Content
        string content = Common.ReplaceSpecialChars(nameLabel.text);
        // Same cleaning steps as checkNameInfo, applied when the input is submitted.
        content = Common.ChangeOffString(content);
        nameLabel.text = content;
    }

    void OnClickCreateByYuanBao()
    {
        // Type is 0 if the server result supplied no cost entry.
        createShiLi( _costYuanBaoType );
    }

    void OnClickCreateByTongQian()
    {
        createShiLi( _costTongQianType );
    }

    string getName()
    {
        // Empty input falls back to the random default, so a player who typed nothing creates with
        // the suggested name; trimming turns "  Abc " into "Abc".
        string name = nameLabel.text;
        if (string.IsNullOrEmpty(name))
        {
            name = nameLabel.defaultText;
        }
        //去掉空格
        string inputTrimed = name.Trim();
        return inputTrimed;
    }

    bool checkNameInfo()
    {
        string str = getName();
        str = Common.ReplaceSpecialChars(str);
        str = Common.ChangeOffString(str);
        // createShiLi reads nameLabel.text after this check, so writing back here is what makes
        // the cleaned name the one submitted.
        nameLabel.text = str;

        // Catches input that becomes empty only after trimming and cleaning.
        if (string.IsNullOrEmpty(str))
        {
            AlertManager.ShowMini(Strings._(Strings.InputStringIsNullTip).Replace("#", Strings._(Strings.ShiliNameTitle)));
            return false;
        }
        // The limit applies to the cleaned text, not to what was typed.
        if (Common.GetLengthDistinguishEnglish(str) > _nameMaxCount)
        {
            //tips
            AlertManager.ShowMini(_nameCountTip);
            return false;
        }

        return true;
    }

    bool checkAnnounceInfo()
    {
        string str = anuonceLabel.text;
        str = Common.ReplaceSpecialChars(str);
        str = Common.ChangeOffString(str);
        
        // Unlike the name, the fallback happens after cleaning, so the default text is used as is
        // without the cleaning steps.
        if (string.IsNullOrEmpty(str))
        {
            str = anuonceLabel.defaultText;
        }
        anuonceLabel.text = str;
        if (Common.GetLengthDistinguishEnglish(str) > _xuanyanMaxCount)
        {
            //tips
            AlertManager.ShowMini(_xuanyanCountTip);
            return false;
        }
        return true;
    }

    void createShiLi(int type)
    {
        // Name is checked before announcement, so at most one alert appears per click.
        if (!checkNameInfo())
        {
            return;
        }
        if( !checkAnnounceInfo())
        {
            return;
        }
        
        string name = nameLabel.text;
        string mess = anuonceLabel.text;
        // Example: type 2, name "Abc", flag "power_flag_4", message "Hi" gives
        // "2#Abc#power_flag_4#Hi".
        string param = "" + type + "#" + name + "#" +  _currFlagName + "#"+ mess;
        DataHelper.GetInstance().RequestCommon(CommonReqType.CreateShiLi, false, param, delegate(ushort o, ushort n, Dictionary<string, object> rst) {
            // Codes not handled below show nothing and keep the form open.
            int result = int.Parse(rst["result_out"].ToString());
            if (result == 0)
            {
                //返回势力
                App.Forward(Scenes.ShiLiManage);
            }
            else if (result == 1001)
            {
                //没开启势力系统
                AlertManager.ShowModal(Strings._(Strings.CreateShiLiFailed), () => {
                        // The modal callback also navigates, so both 0 and 1001 leave this screen.
                        App.Forward(Scenes.ShiLiManage);
                }, "Default", true);
            }
            else if (result == 1002)
            {
                //势力名有人用
                AlertManager.ShowMini(Strings._(Strings.ShiLiNameHasBeenCreated));
            }
            else if (result == 1003)
            {
                //时间没到
                if (rst.ContainsKey("timeinterval"))
                {
                    string count = rst["timeinterval"].ToString();
                    // '#' takes the server's interval value and newlines are removed before
                    // showing the mini alert.
                    AlertManager.ShowMini(Strings._(Strings.NotReachApplyTime).Replace("#", count).Replace("\n",string.Empty));
                }
                else
                {
                    AlertManager.ShowMini(Strings._(Strings.CreateShiLiFailed2));
                }
            }
            else if (result == 1004)
            {
                //钱不够
                AlertManager.ShowMini(Strings._(Strings.CreateShiLiFailed3));
            }
            else if (result == 1005)
            {
                //有非法名称  
                string errMsg = Strings._(Strings.NickNameError);
                if (rst.ContainsKey("errMsg"))
                {
                    // A server-supplied message replaces the local default text.
                    errMsg = rst["errMsg"].ToString();
                }
                AlertManager.ShowMini(errMsg);
            }
            else if (result == 1)
            {
                //积分不足
                AlertManager.ShowMini(Strings._(Strings.MoreResourceRequired));
            }
        }, null, true);
    }

    void OnClickChangeFlag()
    {
        // Same five names as the random pick in initUI.
        List<string> flagList = new List<string>();
        flagList.Add("power_flag_1");
        flagList.Add("power_flag_2");
        flagList.Add("power_flag_3");
        flagList.Add("power_flag_4");
        flagList.Add("power_flag_5");
        
        // The chosen name goes through refreshFlagTex, updating _currFlagName for the next create
        // request.
        ChooseShiLiFlagCtrl.Show(flagList, chooseFlagAnchor, 50, delegate(string name) {
            refreshFlagTex(name);
        });
    }
}
