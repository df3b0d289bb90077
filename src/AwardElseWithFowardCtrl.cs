/*
 * Opens a standalone notice with a title, a description, an image from "NewSysOpen/", an optional
 * go-to button and an optional reward grid. Show instantiates the prefab under the "Panel" base
 * object, pushes it forward, and hands the arguments to initUI. initUI stores two callbacks and
 * configures the widgets. OnClickFoward runs the go-to callback and OnClickClose runs the finish
 * callback, and each one then destroys the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
public class AwardElseWithFowardCtrl : MonoBehaviour {

    public UILabel titleLabel;
    public UILabel descLabel;
    public UILabel btnFowardLabel;
    public GameObject btnFoward;
    public GameObject textureGo;
    public GameObject AwardItemsAnchor;
    public Transform descTrans;

    /// <summary>
    /// Run by OnClickClose, including the immediate close from initUI when there are no rewards to
    /// show.
    /// </summary>
    private CallBackVoid _onAwardDialogClose = null;
    private CallBackVoid _onClickFoward = null;   
    
    public AwardElseWithFowardCtrl()
    {
       
    }

    void Awake()
    {
        // The button caption is set once here, so it is in place before initUI decides whether the
        // button is visible.
        this.btnFowardLabel.text = Strings._(Strings.BtnGoTo, true);
        SceneManager.GetInstance().AddForwardDestroy(gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public static void Show(List<AwardData> awards, CallBackVoid onFinishShow, string title, string imgName, string desc = "", CallBackVoid onClickFoward = null, bool IsShowAward = false)
    {
        GameObject subDialogGo = GameObject.Instantiate(Resources.Load("ScenePrefabs/LoginAward/AwardElseWithFoward")) as GameObject;

        Transform trans = subDialogGo.transform;
        trans.parent = ObjectManage.GetBaseObject("Panel").transform;
        trans.localScale = Vector3.one;
        // z of -300 together with the +300 depth below keeps the popup in front of the existing
        // panel content.
        trans.localPosition = new Vector3(0, 0, -300);

        Common.AddDepthOfChilds(subDialogGo, 300);

        AwardElseWithFowardCtrl ctrl = subDialogGo.GetComponentInChildren<AwardElseWithFowardCtrl>();
        ctrl.initUI(awards, onFinishShow, title, imgName, desc, onClickFoward, IsShowAward);
    }

    private void initUI(List<AwardData> awards, CallBackVoid onFinishShow, string title, string imgName, string desc = "", CallBackVoid onClickFoward = null, bool IsShowAward = false)
    {
        _onClickFoward = onClickFoward;
        _onAwardDialogClose = onFinishShow;

        titleLabel.text = title;
        descLabel.text = desc;
        // The go-to button only appears when a go-to callback was supplied.
        btnFoward.SetActive(onClickFoward != null);

        TextureLoader.BeginLoad(textureGo, "NewSysOpen/" + imgName, delegate(StTxtResponse  rst)
        {
            // The load finishes asynchronously, so the object may be gone by then; resizing only
            // happens if it still exists.
            if (textureGo != null)
            {
                textureGo.GetComponent<UITexture>().MakePixelPerfect();
            }
        });

        if (IsShowAward)
        {
            // The description is moved to y 0 only when rewards are requested; otherwise its
            // prefab position is kept and awards are ignored.
            descTrans.localPosition = new Vector3(descTrans.localPosition.x, 0, descTrans.localPosition.z);
            if (awards != null && awards.Count > 0)
            {
                // Five tiles per row on the "Effect" layer, with names shown.
                List<GameObject> goAwards = AwardItemUICtrl.ShowGrid(awards, AwardItemsAnchor, 5, 120, 100, Common.GetMaxDepthOfChilds(gameObject), 0.8f, true, "Effect", AwardItemType.TypeDefault, true);
                for (int i = 0; i < goAwards.Count; i++)
                {
                    BoxCollider bc = goAwards[i].GetComponent<BoxCollider>();
                    if (bc != null)
                    {
                        // Turning off each tile's collider stops the tiles from taking clicks
                        // inside this notice.
                        bc.enabled = false;
                    }
                }
            }
            else
            {
                // Rewards were requested but there are none, so the dialog closes during setup and
                // the finish callback runs at once.
                OnClickClose();
            }
        }
    }

    private void OnClickFoward()
    {
        if (_onClickFoward != null)
        {
            _onClickFoward();
        }
        // Only the go-to callback runs on this path; the finish callback is skipped.
        GameObject.Destroy(gameObject);
    }

    private void OnClickClose()
    {
        if (_onAwardDialogClose != null)
        {
            _onAwardDialogClose();
        }
        Destroy(gameObject);
    }
}
