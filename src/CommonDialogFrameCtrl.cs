/*
 * Builds modal dialog frames around a content prefab, places them under the Panel base object and
 * closes them with optional animations. The ShowFrame overloads and the two variant builders
 * instantiate a frame prefab and set its z from the base depth. They parent a content instance
 * into frameContent, add depth to the whole tree and call Init with the scale later used by
 * playScaleShow. While a dialog is enabled, every HideEffectCtrl under Panel is switched off, and
 * each is restored on disable. Close requests all go through OnClickClose, which checks canClose
 * and the onClose callback before DestoryDialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonDialogFrameCtrl : MonoBehaviour {
    /// <summary>
    /// Write-only flag; when false, OnClickClose and OnClickFrame do nothing, which also blocks
    /// closing through the mask.
    /// </summary>
    private bool _canClose = true;
    public bool canClose
    {
        set { _canClose = value; }
    }
    public GameObject frameContent;
	public GameObject Mask;
	public GameObject frame;
	public GameObject bar;
	public GameObject frameF;
	public GameObject btnClose;
	public UISprite bg;
    public GameObject btnClosePressGo;
    public bool closeWhenClickFrame = false;
    /// <summary>
    /// Effects this dialog switched off, kept so OnDisable can switch the same ones back on.
    /// </summary>
    private List<HideEffectCtrl> effectsNeedHide = new List<HideEffectCtrl>();

    
    private float _frameScale;
    
    private bool              _isShowGradual = false;
	private float             _showGradualDuration;
    private ShowGradual.enumDir _showGradualEnum;
    
    void OnEnable(){
        effectsNeedHide.Clear();
        GameObject panelGo               = ObjectManage.GetBaseObject("Panel");
        HideEffectCtrl[] effects         = panelGo.GetComponentsInChildren<HideEffectCtrl>();
        for(int i = 0; i < effects.Length; i++)
        {
            effects[i].gameObject.SetActive(false);
            effectsNeedHide.Add(effects[i]);
        }
    }
    
    void OnDisable(){
        for(int i = 0; i < effectsNeedHide.Count ; i++)
        {
            // The null check skips effects destroyed while the dialog was open.
            if(effectsNeedHide[i] != null)
            {
                effectsNeedHide[i].gameObject.SetActive(true);
            }
        }
        effectsNeedHide.Clear();
    }
    
    void Awake()
    {
        // Registers the dialog with the scene manager's forward-destroy list.
        SceneManager.GetInstance().AddForwardDestroy(gameObject);
    }
    void OnDestroy()
    {
    }
    // Use this for initialization
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {
    }
    
    public static CommonDialogFrameCtrl ShowFrame(string contentPath, int depthInMaxPanelChilds)
    {
        // Same as the path overload with a frame scale of 1.
        return ShowFrame(contentPath, 1f, depthInMaxPanelChilds);
    }

    public static CommonDialogFrameCtrl ShowFrame(string contentPath, float frameScaleX = 1f, int baseDepth = 200, bool isShowBtnClose = true, float framePosX = 0, float framePosY = 0, float frameScaleY = 0)
    {
        GameObject content  = Resources.Load(contentPath) as GameObject;
        return ShowFrame(content, frameScaleX, baseDepth, isShowBtnClose, framePosX, framePosY, frameScaleY);
    }
    
    public static CommonDialogFrameCtrl ShowFrame(GameObject prefab, float frameScaleX, int baseDepth, bool isShowBtnClose = true, float framePosX = 0, float framePosY = 0, float frameScaleY = 0)
    {
        // A Y scale of 0 means the frame scales evenly; for example, frameScaleX 1.5 gives 1.5 on
        // both axes.
        float frameScaleY_ = frameScaleY == 0 ? frameScaleX : frameScaleY;
    	//使遮罩层更改为低调暗的背景，将阴影去掉
        GameObject frameObj    = Instantiate(Resources.Load ("ScenePrefabs/Common/CommonDialogFrame")) as GameObject;
        Transform trans        = frameObj.transform;
		CommonDialogFrameCtrl dlgFrame = frameObj.GetComponent<CommonDialogFrameCtrl>();
        trans.parent = ObjectManage.GetBaseObject ("Panel").transform;
        // Z is the negative base depth, so depth 200 gives z -200.
        trans.localPosition = new Vector3(framePosX, framePosY, -baseDepth);
        trans.localScale    = Vector3.one ;
        

        dlgFrame.frame.transform.localScale = new Vector3(frameScaleX, frameScaleY_, 1);
        
        UnityEngine.Vector3 scale1 = dlgFrame.frameF.transform.localScale;
        UnityEngine.Vector3 scale2 = dlgFrame.bar.transform.localScale;
        UnityEngine.Vector3 scale3 = dlgFrame.btnClosePressGo.transform.localScale;
        // frameF is multiplied by both factors, while the bar's height and the close button's size
        // are divided by them. With X 2 and Y 2, the bar's y scale halves and the button's scale
        // halves on both axes.
        dlgFrame.frameF.transform.localScale = new Vector3(scale1.x * frameScaleX, frameScaleY_ * scale1.y, scale1.z);
        dlgFrame.bar.transform.localScale = new Vector3(scale2.x, scale2.y / frameScaleY_, scale2.z);
        dlgFrame.btnClosePressGo.transform.localScale = new Vector3(scale3.x / frameScaleX, scale3.y / frameScaleY_, scale3.z);
		
        // The close button's x is half the bar width minus half its height, and its y is the bar's
        // y minus half its height. A bar scaled (600, 40) at y 200 puts it at (280, 180).
        float x = dlgFrame.bar.transform.localScale.x / 2 - dlgFrame.bar.transform.localScale.y / 2;
        float y = dlgFrame.bar.transform.localPosition.y - dlgFrame.bar.transform.localScale.y / 2 ;
        dlgFrame.btnClosePressGo.transform.localPosition = new Vector3(x, y, dlgFrame.btnClosePressGo.transform.localPosition.z);
        
		GameObject contentObj = Instantiate(prefab) as GameObject;
        Transform content_   = contentObj.transform;
        content_.parent = dlgFrame.frameContent.transform;
        content_.localPosition = Vector3.zero;
        content_.localScale = Vector3.one;
        
        dlgFrame.btnClosePressGo.SetActive(isShowBtnClose);
        // Depth is added after the content is parented, so the content instance is inside the tree
        // it is applied to.
        Common.AddDepthOfChilds (frameObj, baseDepth);
        dlgFrame.Init(frameScaleX);
		return dlgFrame;
    }
    
    public static CommonDialogFrameCtrl ShowFrameWithoutCommonBg(string contentPath, float frameScale = 1f, int baseDepth = 200)
    {
        //使遮罩层更改为低调暗的背景，将阴影去掉
        GameObject frameObj    = Instantiate(Resources.Load ("ScenePrefabs/Common/CommonDialogFrameWithoutFrame")) as GameObject;
        Transform trans        = frameObj.transform;
        CommonDialogFrameCtrl dlgFrame = frameObj.GetComponent<CommonDialogFrameCtrl>();
        trans.parent = ObjectManage.GetBaseObject ("Panel").transform;
        trans.localPosition = new Vector3(0, 0, -baseDepth);
        // This variant scales the whole frame evenly instead of resizing its parts.
        trans.localScale    = Vector3.one * frameScale;

        GameObject content = Resources.Load(contentPath) as GameObject;
        GameObject contentObj = Instantiate(content) as GameObject;
        Transform content_   = contentObj.transform;
        content_.parent = dlgFrame.frameContent.transform;
        content_.localPosition = Vector3.zero;
        content_.localScale = Vector3.one;
        

        Common.AddDepthOfChilds (frameObj, baseDepth);
        dlgFrame.Init(frameScale);
        return dlgFrame;
    }
    
    public static CommonDialogFrameCtrl ShowFrameTypeTwo(string contentPath, float frameScale = 1f, int baseDepth = 200)
    {
        GameObject frameObj    = Instantiate(Resources.Load ("ScenePrefabs/Common/CommonDialogFrameTypeTwo")) as GameObject;
        CommonDialogFrameCtrl dlgFrame = frameObj.GetComponent<CommonDialogFrameCtrl>();
        Transform trans        = frameObj.transform;
        trans.parent = ObjectManage.GetBaseObject ("Panel").transform;
        trans.localPosition = new Vector3(0, 0, -baseDepth);
        trans.localScale    = Vector3.one * frameScale;
        
        GameObject content = Resources.Load(contentPath) as GameObject;
        GameObject contentObj = Instantiate(content) as GameObject;
        Transform content_   = contentObj.transform;
        content_.parent = dlgFrame.frameContent.transform;
        content_.localPosition = Vector3.zero;
        content_.localScale = Vector3.one;
        
        Common.AddDepthOfChilds (frameObj, baseDepth);
        dlgFrame.Init(frameScale);
        return dlgFrame;
    }
    public void Init(float frameScaleX)
    {
        _frameScale = frameScaleX;
    }
    
    public float barScale
    {
    	// Multiplies the current height each time it is set, so setting 2 twice leaves the bar
    	// four times taller.
    	set
    	{
    		UnityEngine.Vector3 vector = bar.transform.localScale;
    		bar.transform.localScale = new Vector3(vector.x, vector.y * value, vector.z) ;
    	}
    }
    
    public void playScaleShow(ScaleShowAnim.OnFinishedAnim onFinished = null)
    {
        float duration = 0.6f;
        // The scale part lasts longer for bigger frames: scale 1 gives 0.6, and scale 2 gives
        // about 1.04.
        float durationScale = 0.6f * Mathf.Pow(_frameScale, 0.8f);

        ScaleShowAnim anim = ScaleShowAnim.AttachToForShow(frameContent, duration, durationScale);
        anim.onFinishedAnim = onFinished;
    }
    
    public void playShowGradual(ShowGradual.enumDir dir, float duration = 0.3f)
    {
    	// Stores direction and duration so DestoryDialog can run the matching hide move.
    	_isShowGradual = true;
    	
        _showGradualDuration = duration;
        _showGradualEnum = dir;
    	
        ShowGradual.beginMove(true, frameContent,
                                Vector3.zero, dir, null, 50,
                                duration);
    }
    
    private void OnClickFrame()
    {
        if (!_canClose)
        {
            return;
        }
        if(closeWhenClickFrame)
        {
            OnClickClose();
        }
    }
    
    private bool _canClickMaskClose = true;
    
    public bool canClickMaskClose
    {
        set
        {
            _canClickMaskClose = value;
        }
    }
	
    public void OnClickMask()
    {
        // Mask clicks also pass through OnClickClose, so canClose and onClose still apply.
        if (_canClickMaskClose)
        {
            OnClickClose();
        }
    }

    /// <summary>
    /// If onClose returns false, the dialog stays open; when onClose is unset, the dialog is
    /// destroyed.
    /// </summary>
    public delegate bool OnCloseDialog();
    public OnCloseDialog onClose;

    public void OnClickClose()
    {
        if (!_canClose)
        {
            return;
        }
        
        if (onClose != null)
        {
            if (onClose())
            {
                DestoryDialog();
            }
        }
        else
        {
            DestoryDialog();
        }
    }
    
    public void DestoryDialog()
    {
        if(_isShowGradual)
        {
        	TweenAlpha.Begin(Mask, _showGradualDuration, 0);
            // The mask's collider is turned off so it takes no more clicks while the fade and hide
            // move run. The object is destroyed when the move finishes.
            Mask.collider.enabled = false;
            ShowGradual.beginMove(false, frameContent,
                                Vector3.zero, _showGradualEnum, 
                                new UITweener.OnFinished((UITweener tween)=>{Destroy(gameObject);}),
                                50,
                                _showGradualDuration);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
