/*
 * Shows the worship panel: tips, a list of text entries and a worship button whose state comes
 * from the server. ShowHarvest instantiates the prefab, fills the labels and list, then asks the
 * server for the worship status and applies it through RefreshUiAndStatus. Clicking checks the
 * stored status and, if worship is allowed, sends the worship request and redraws the button as
 * already worshipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class HarvestCtrl : MonoBehaviour
{
    public UILabel tip;
    public UILabel tipBottom;
    public GameObject people;
    public GameObject itemAnchor;
    public GameObject btnWorshipBg;
    public UILabel btnWorshipLabel;

    public GameObject btnWorship;
    /// <summary>
    /// 0 means worship is available, 1 means already worshipped and 2 means rations are full. The
    /// field stays 0 until the status response arrives.
    /// </summary>
    private int worShipStatus;

    #region ntmd
    // Use this for initialization
    void Start()
    {
        LoadTexture();
    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion

    public static HarvestCtrl ShowHarvest(GameObject parent)
    {
        GameObject ins = Instantiate(Resources.Load("ScenePrefabs/Promotion/Harvest")) as GameObject;
        Transform tr = ins.transform;
        tr.parent = parent.transform;
        tr.localScale = Vector3.one;
        HarvestCtrl harCtrl = ins.GetComponent<HarvestCtrl>();
        harCtrl.InitUI();
        harCtrl.RefreshWorldInfo(null);

        //调用接口
        DataHelper.GetInstance().SendDataAsync((ushort)2, 
            (ushort)218, new Dictionary<string,object>(), true,
            delegate(ushort m, ushort n, Dictionary<string, object> rst)
            {
                // The status arrives as the msg field of the response and is parsed as an integer.
                int worShpType = int.Parse(rst["msg"].ToString());
                harCtrl.RefreshUiAndStatus(worShpType);
            });

        return harCtrl;
    }

    private void InitUI()
    {
        tip.text = Strings._(Strings.WorshipTip, true);
        tipBottom.text = Strings._(Strings.WorshipTime, true);
    }

    private void RefreshUiAndStatus(int status)
    {
        worShipStatus = status;
        RefreshBtn(status);
    }

    private void RefreshWorldInfo(List<string> itemContents)
    {
        if (itemContents == null || itemContents.Count == 0)
        {
            itemContents = new List<string>();
            for (int i = 0; i < 10; i++)
            {
                itemContents.Add("来来来来来来来 18 : 12 来祭拜谷神一次，获得粮草*8888。");
            }
        }
        for (int i = 0; i < itemContents.Count; i++)
        {
            HarvestItemCtrl.ShowHarvestItem(itemAnchor,itemContents[i]);
        }
    }

    private void RefreshBtn(int status)
    {
        bool bl = false;
        if (status == 0)
        {
            bl = true;
        }
        // Only status 0 hides the gray background and enables the button; other statuses leave it
        // gray and disabled. A value other than 0, 1 or 2 keeps the previous label.
        btnWorshipBg.gameObject.SetActive(!bl);
        if (status == 2)
        {
            btnWorshipLabel.text = Strings._(Strings.FullLiangCao, true);
        }
        else if (status == 1)
        {
            btnWorshipLabel.text = Strings._(Strings.HasWorship, true);
        }
        else if (status == 0)
        {
            btnWorshipLabel.text = Strings._(Strings.Worship, true);
        }
        btnWorship.GetComponent<UIButton>().enabled = bl;
        btnWorship.SetActive(true);
        
    }

    private void LoadTexture()
    {
        TextureLoader.BeginLoad(people, "Persons/person_7.png",
            delegate(StTxtResponse rst)
            {
                if (rst.gameObject != null)
                {
                    // The first call sets alpha to zero at once, and the second fades it to fully
                    // visible over 0.4 seconds.
                    TweenAlpha.Begin(rst.gameObject, 0, 0);
                    TweenAlpha.Begin(rst.gameObject, 0.4f, 1);
                }
            }
        , false, false, string.Empty);
    }

    private void OnClickReceive()
    {
        if (worShipStatus == 1)
        {
            AlertManager.ShowMini(Strings._(Strings.HasWorshipTip,true));
            return;
        }
        else if (worShipStatus == 2)
        {
            AlertManager.ShowMini(Strings._(Strings.LiangcaoFull, true));
            return;
        }


        // The flag is set only around this request, so the loading layer treats its response as a
        // reward response.
        NetLoading.needShowAwardsDialog = true;
        //调用接口
        DataHelper.GetInstance().SendDataAsync((ushort)2,
            (ushort)216, new Dictionary<string, object>(), true,
            delegate(ushort m, ushort n, Dictionary<string, object> rst)
            {
                NetLoading.needShowAwardsDialog = false;
                string msg = rst["msg"].ToString();
                // The server message is shown only when it is not empty, and the button is set to
                // the worshipped state either way.
                if (!string.IsNullOrEmpty(msg))
                {
                    AlertManager.ShowMini(msg);
                }
                RefreshBtn(1);
            });
    }
}
