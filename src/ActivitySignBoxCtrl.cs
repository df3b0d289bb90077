/*
 * Runs a daily sign-in panel whose reward boxes form a ring of items. Show creates the prefab, and
 * Init sets the labels and button and creates one SignBoxItemCtrl per box in id2 order. A sign
 * click sends a request whose reply names the awarded box. PaoMaAni then moves a highlight around
 * the unsigned items, and ShowLastAward marks the chosen item signed and shows the awards.
 * _currCommonData.signStatus is shared state: Init reads it for the button, OnClickSign blocks on
 * it and ShowLastAward sets it to 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SignCommonData
{
    public string allSignedIds;
    /// <summary>
    /// 1 means already signed, so the button is grayed with the signed label; 2 means signing is
    /// possible. Init leaves the button as the prefab set it for any other value.
    /// </summary>
    public int signStatus;
    public string desc;
    public SignCommonData( string allSignedIds, int signStatus, string desc )
    {
        this.allSignedIds = allSignedIds;
        this.signStatus = signStatus;
        this.desc = desc;
    }
}

public class ActivitySignBoxCtrl : MonoBehaviour {

    public Transform itemAnchor;
   
    public UILabel tipLabel;
    public GameObject titleImg;
    public GameObject bgImg;

    public GameObject btnGray;
    public UILabel btnLabel;

    public UILabel dayTipLabel;

    public float aniDuration = 0.1f;

    private List<SignBoxItemCtrl> items;

    /// <summary>
    /// Just use to play anim
    /// </summary>
    private int maxCircle = 1;

    private ActivityItemData _currTitleData;

    private SignCommonData _currCommonData;

    private SignBoxItemCtrl _animCurrItem;

    void Awake()
    {
        TextureLoader.BeginLoad(this.bgImg, "OtherTextures/activity_box_frame1.png");

        this.btnLabel.text = Strings._(Strings.Sign);
    }

    void Start () {
	
	}
	
	void Update () {
	
	}


    public static void Show(List<SignBoxData> datas, ActivityItemData titleData, Transform anchor, SignCommonData commData)
    {
        GameObject showObj = GameObject.Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/SignBox")) as GameObject;

        Transform showTransform = showObj.transform;
        showTransform.parent = anchor;
        showTransform.localPosition = Vector3.zero;
        showTransform.localScale = Vector3.one;

        ActivitySignBoxCtrl ctrl = showObj.GetComponent<ActivitySignBoxCtrl>();
        ctrl.Init(datas, titleData, commData);
    }

    private void Init(List<SignBoxData> datas, ActivityItemData titleData, SignCommonData commData)
    {
        _currTitleData = titleData;
        _currCommonData = commData;

        // set sign day num
        int alreadyLoginDay = this.convertTime(titleData.beginTime);
        // convertTime returns 0 only when the activity has not begun by today's day index;
        // otherwise its day count from 1 to 7 replaces '#' in the label.
        if (alreadyLoginDay == 0)
        {
            this.dayTipLabel.text = Strings._(Strings.NoOpenNow);
        }
        else
        {
            this.dayTipLabel.text = Strings._(Strings.SignDay).Replace("#", this.convertTime(titleData.beginTime).ToString());
        }


        // set sign btn status
        if (commData.signStatus == 1)
        {
            this.setBtnStatus(Strings._(Strings.HasSign), false);
        }
        else if (commData.signStatus == 2)
        {
            this.setBtnStatus(Strings._(Strings.Sign), true);
        }

        // otherParams is a ';'-separated list whose first entry names the title image under
        // Language/. A null or empty value leaves the array empty and the title image unloaded.
        string[] iconName = new string[0];
        if (!string.IsNullOrEmpty(titleData.otherParams)) {
            iconName = titleData.otherParams.Split(';');
        }

        // set img
        if (iconName.Length > 0 && !string.IsNullOrEmpty(iconName[0])) {
            TextureLoader.BeginLoad(this.titleImg, "Language/" + iconName[0] + ".png");
        }
        TextureLoader.BeginLoad(this.bgImg, "OtherTextures/activity_box_frame1");

        this.tipLabel.text = commData.desc;

        Common.ClearAllOldContents(this.itemAnchor);
        // Sorts the caller's list in place, ascending by id2, so the items list and the animation
        // follow that order.
        datas.Sort(this.sortBySignDataId2);

        this.items = new List<SignBoxItemCtrl>();

        for (int i = 0; i < datas.Count; i++)
        {
            SignBoxItemCtrl ctrl = SignBoxItemCtrl.Show(datas[i], this.itemAnchor);
            this.items.Add(ctrl);
        }

    }

    private int sortBySignDataId2(SignBoxData a, SignBoxData b)
    {
        if (a.id2 < b.id2)
        {
            return -1;
        }
        else if (a.id2 > b.id2)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Gives the 1-based day of the activity, capped at 7. With the begin on day index 10, today 12
    /// gives 3; today 20 gives 11, capped to 7; a begin after today gives 0 or less, which becomes
    /// 0.
    /// </summary>
    private int convertTime(int time)
    {
        int num = TimeSystem.GetDayIndex() - TimeSystem.GetDayIndex(time) + 1;
        if (num > 7) 
        {
            num = 7;
        }
        if (num < 1) 
        {
            num = 0;
        }
        return num;
    }


    private void OnClickSign()
    {
        // Status 1 comes from Init or from ShowLastAward, so a second click in the same session
        // stops here without a request.
        if (this._currCommonData.signStatus == 1)
        {
            AlertManager.ShowMini(Strings._(Strings.ActivityHasSignToday));
            return;
        }

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("activity_id", this._currTitleData.id);
        dic.Add("param", "0");

        // The callback turns this back on as its first step, so the early returns below cannot
        // leave it off; awards for a sign are shown later by ShowLastAward.
        NetLoading.isAutoShowAwards = false;

        DataHelper.GetInstance().SendDataAsync(
            2,
            241,
            dic,
            true,
            delegate(ushort msg, ushort subMsg, Dictionary<string, object> rst)
            {
                NetLoading.isAutoShowAwards = true;
                int resultMsg = int.Parse(rst["resultMsg"].ToString());
                // 0 falls through as success; 1 to 3 show a message and stop; any other value also
                // falls through to out_params.
                if (resultMsg == 0)
                {
                    // sign success
                }
                else if (resultMsg == 1)
                {
                    AlertManager.ShowMini(Strings._(Strings.ActivityNotInTime));
                    return;
                }
                else if (resultMsg == 2)
                {
                    AlertManager.ShowMini(Strings._(Strings.ActivityHasAllGet));
                    return;
                }
                else if (resultMsg == 3)
                {
                    AlertManager.ShowMini(Strings._(Strings.ActivityHasSignToday));
                    return;
                }

                // The first ';'-separated entry is the box id picked by the server; PaoMaAni stops
                // on the unsigned item with that boxId.
                string[] out_params = rst["out_params"].ToString().Split(';');
                if (out_params != null && out_params.Length > 0)
                {
                    StartCoroutine(this.PaoMaAni(int.Parse(out_params[0].ToString())));
                }
            },
            null);
    }

    /// <summary>
    /// Does nothing when there are no items or all are signed. With exactly one unsigned item it
    /// calls ShowLastAward on it without animating.
    /// </summary>
    private IEnumerator PaoMaAni(int boxId)
    {
        if (this.items == null || this.items.Count < 1)
        {
            yield break;
        }

        bool allHasSigned = true;
        int notSignItemCount = 0;
        int notSignIndex = 0;
        for (int i = 0; i < this.items.Count; i++)
        {
            if(this.items[i].CurrData.hasSign == false)
            {
                notSignIndex = i;
                allHasSigned = false;
                notSignItemCount++;
            }
        }
        //if all is signed, stop
        if (allHasSigned)
        {
            yield break;
        }

        //if only 1 item is not signed, just show the last item
        if (notSignItemCount == 1)
        {
            this.ShowLastAward(this.items[notSignIndex]);
            yield break;
        }

        //run paoma ani

        int runTimes = 0;
        int circle = 0;
        int randAddCircle = UnityEngine.Random.Range(0, 2); // 0 or 1
        while (true)
        {
            if (this._animCurrItem != null)
            {
                this._animCurrItem.ShowAward(false);
            }

            // runTimes counts steps over all laps, and circle rises each time the index wraps to
            // 0. With 5 items, step 5 starts lap 1, so with maxCircle 1 and randAddCircle 0 the
            // earliest stop is there. Signed items are skipped without waiting.
            SignBoxItemCtrl currItem = this.items[runTimes % this.items.Count];
            if (runTimes > 0 && runTimes % this.items.Count == 0)
            {
                circle++;
            }
            runTimes++;

            if (currItem.CurrData.hasSign)
            {
                continue;
            }

            currItem.ShowAward(true);
            this._animCurrItem = currItem;

            // Stops only when enough laps are done and the lit item is the server's box; otherwise
            // it waits aniDuration seconds and moves on.
            if (circle >= this.maxCircle + randAddCircle && boxId == currItem.CurrData.boxId)
            {
                this.ShowLastAward(currItem);
                yield break;
            }

            //not reach end, continue circle
            yield return new WaitForSeconds(this.aniDuration);
            
        }
    }

    /// <summary>
    /// Grays the button and sets signStatus to 1 so later clicks are blocked. It marks the item
    /// signed, then shows NetLoading.lastAwards with needShowAwardsDialog set only for that call.
    /// </summary>
    private void ShowLastAward(SignBoxItemCtrl itemCtrl)
    {
        this.setBtnStatus(Strings._(Strings.HasSign), false);
        this._currCommonData.signStatus = 1;

        //show anim
        SignBoxData netData = itemCtrl.CurrData;
        itemCtrl.SignSuccess();

        NetLoading.needShowAwardsDialog = true;
        NetLoading.beginShowAwards(NetLoading.lastAwards, null, true);
        NetLoading.needShowAwardsDialog = false;
    }

    private void setBtnStatus(string label, bool canSign)
    {
        this.btnGray.SetActive(!canSign);
        this.btnLabel.text = label;
    }

}
