/*
 * Shows a reward popup inside a shared dialog frame and runs one static close callback when the
 * popup goes away. The three static Show overloads all end in the full overload. It stores the
 * callback, loads the prefab into a frame, sets the title and description, and passes the rewards
 * to ShowItems. ShowItems lays them out as a grid, as a centred row of large cards, or as an
 * opening box. With a null or empty award list no frame is built and the callback runs at once.
 * The frame's onClose is wired to OnFrameClose, which invokes the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;
using Carriage2;

public class AwardElseDialogCtrl : MonoBehaviour
{
    public GameObject title;
    public GameObject AwardItemsAnchor;
    public UILabel desc;
    public GameObject bg;

    /// <summary>
    /// Set by every Awake and cleared by any instance's OnDestroy, so inst returns null once the
    /// latest dialog has been destroyed.
    /// </summary>
    private static AwardElseDialogCtrl _inst;
    /// <summary>
    /// Static and shared by all Show calls, so a second Show before the first dialog closes
    /// replaces the earlier callback.
    /// </summary>
    private static CallBackVoid _onAwardDialogClose = null;
    /// <summary>
    /// Assigned in ShowItems; DestroyThis needs it set before it is called.
    /// </summary>
    private CommonDialogFrameCtrl _frameCtrl;

    public GameObject ColorEggBox;

    public AwardElseDialogCtrl()
    {
    }

    public static AwardElseDialogCtrl inst
    {
        get { return _inst; }
    }

    void Awake()
    {
        _inst = this;
    }

    void OnDestroy()
    {
        _inst = null;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public static void Show(List<AwardData> awards, CallBackVoid f = null, bool isShowBigAward = false, string desc = "")
    {
        // Uses the default title from Strings and num 2, which in the grid layout means two tiles
        // per row.
        Show(awards, f, Strings._(Strings.ExtreGain, true), 2, false, isShowBigAward, desc);
    }

    public static void Show(List<AwardData> awards, CallBackVoid f, string desc)
    {
        // Forwards to the overload above with isShowBigAward false, so the default title and
        // two-column grid apply.
        Show(awards, f, false, desc);
    }

    /// <summary>
    /// num is the column count passed to the grid layout; isBox is checked before isShowBigAward,
    /// so a box request ignores the big-award flag.
    /// </summary>
    public static void Show(List<AwardData> awards, CallBackVoid f, string title_, int num, bool isBox = false, bool isShowBigAward = false, string desc = "")
    {
        // Stored before the emptiness check so the empty-list branch below can still invoke it.
        _onAwardDialogClose = f;

        if (awards != null && awards.Count > 0)
        {
            CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/LoginAward/AwardDialogElse", 1.0f, 380);
            frameCtrl.playShowGradual(ShowGradual.enumDir.Horizon_LeftBegin);
            frameCtrl.closeWhenClickFrame = true;
            AwardElseDialogCtrl dialogCtrl = frameCtrl.GetComponentInChildren<AwardElseDialogCtrl>();
            // Routes the frame's close through OnFrameClose so the stored callback fires when the
            // user dismisses the frame.
            frameCtrl.onClose = dialogCtrl.OnFrameClose;

            if(!string.IsNullOrEmpty(title_))
            {
                dialogCtrl.title.GetComponent<UILabel>().text = title_;
            }
            else
            {
                // 需求,要不加显示获得道具，要不就不加显示。
                dialogCtrl.title.GetComponent<UILabel>().text = string.Empty;
            }
            dialogCtrl.desc.text = desc;

            //装一个box的逻辑
            dialogCtrl.ShowItems(frameCtrl, awards, num, isBox, isShowBigAward);
        }
        else
        {
            // Empty input builds no UI, so the caller's continuation is run immediately instead of
            // on close.
            if (_onAwardDialogClose != null)
            {
                _onAwardDialogClose();
            }
        }
    }

    private void ShowItems(CommonDialogFrameCtrl frame, List<AwardData> awards, int num, bool isBox = false, bool isShowBigAward = false)
    {
        this._frameCtrl = frame;
        if (!isBox)
        {
            if (isShowBigAward)
            {
                // Big cards get scale 1.2 and 210 units of horizontal spacing, with the dialog's
                // deepest child depth passed as the extra depth.
                ShowBigAward(awards, AwardItemsAnchor.transform, 1.2f, 210, Common.GetMaxDepthOfChilds(this.gameObject));
            }
            else
            {
                AwardItemUICtrl.ShowGrid(awards, AwardItemsAnchor, num, 120, 100, Common.GetMaxDepthOfChilds(gameObject), 0.8f, true, Common.LAYER_DEFAULT_NAME, AwardItemType.TypeDefault, true);
            }
        }
        else
        {
            //显示宝箱打开
             ColorEggBox = FinallyBoxAwardCtrl.Show(awards, this.AwardItemsAnchor.transform, new Vector3(0, 0, 0), Common.GetMaxDepthOfChilds(this.bg), this);
        }
    }

    /// <summary>
    /// Centres a single row on the anchor. Example with 3 awards: width = 192 + 2*210 = 612, so the
    /// x positions are 96 - 306 = -210, then 0, then 210, all at y = -136. The dialog itself is
    /// moved up 60 units each time this runs.
    /// </summary>
    private void ShowBigAward(List<AwardData> awards, Transform anchor, float scale, int interX, int addDepth)
    {
        Vector2 border = new Vector2(192, 272);
        this.transform.localPosition += new Vector3(0, 60, 0);
        int awardCt = awards.Count;
        //src width
        float width = border.x + (awardCt - 1)  * interX;
        for (int i = 0; i < awardCt; i++)
        {
            Vector3 localPos = new Vector3(border.x / 2 + interX * i, 0, 0) - new Vector3(0, border.y / 2, 0);
            localPos += new Vector3(-width / 2, 0, 0);
            AwardData award = awards[i];
            GameObject awardGo = null;
            // Awards carrying a card are drawn as full cards; all others go through
            // DebrisShopBgCtrl.
            if (award.card != null)
            {
                awardGo = LoadCard.ShowCard(null, award.card, anchor.gameObject, localPos, scale, addDepth, true, true);
            }
            else
            {
                awardGo = DebrisShopBgCtrl.Show(award, anchor, scale, addDepth, localPos);
            }
        }
    }

    public void DestroyThis()
    {
        _frameCtrl.DestoryDialog();
    }

    /// <summary>
    /// Always returns true; the callback is not cleared, so it runs again on every frame close.
    /// </summary>
    public bool OnFrameClose()
    {
        if (_onAwardDialogClose != null)
        {
            _onAwardDialogClose();
        }

        return true;
    }
}
