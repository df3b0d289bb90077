/*
 * Turns clicks on a card object into a card detail view and long presses into a shared static
 * callback. Pressing records Common.Tick, and Update fires the long-press callback after 200
 * ticks, then again each frame while it returns true. A click passes drag, veto, guide and
 * material-card checks and may first fetch another player's cards. Then startShow picks a
 * CardInfoBehaviour view from the lists set by the willShowInfo methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClickCardBehaviour : Controller 
{
    public delegate bool OnClkCard(GameObject go);
    public delegate bool OnLongPressDelegate(GameObject go);
    public bool isNeedShowBtnOK = true;
    public bool isCardCanBeClick = true;
    private bool       _hasDrag     = false;
    public GameObject  CardInfoPanelPrefab;
    
    private List<CardModel>    _infoCmList     = null;
    private List<LoadCardBase> _infoWithLoadList = null;

    private GameObject rootPanel;
    
    public bool isShowEquipInDetail = false;
    
    public int addDepthElse = 0;
    
    /// <summary>
    /// Shared by every instance; onclkCard runs first on each click, and returning false cancels
    /// the click.
    /// </summary>
    public static OnClkCard            onclkCard;
    public static OnLongPressDelegate  onLongPress;
    
    /// <summary>
    /// Tick at which the current press began, or -1 when no press is tracked.
    /// </summary>
    private int _pressTick = -1;
    
    private void Awake()
    {
        UIEventListener.Get(this.gameObject).onPress = OnEventListenerPress;
    }
    
    private void OnEventListenerPress(GameObject go, bool isPress)
    {
        if(isPress)
        {
            _pressTick = Common.Tick;
        }
        else
        {
            _pressTick = -1;
        }
    }
    
    private bool OnLongPress()
    {
        // No long press fires during a drag, and returning false makes Update drop the press.
        if (_hasDrag)
        {
            return false;
        }
        
        if(onLongPress != null)
        {
            return onLongPress(this.gameObject);
        }
        return false;
    }
    // Use this for initialization
    void Start () {
    }
    // 供外部管理 是否拖拽
    public bool HasDrag
    {
        get{ return  _hasDrag ;}
        set { _hasDrag    = value ; }
    }   
    
    void OnEnable()
    {
    }
    
    void OnDisable()
    {
    }
    // Update is called once per frame
    void Update () {
        // Example: for a press at tick 1000, the callback first runs on a frame at tick 1200 or
        // later. It then runs each frame until release or until it returns false.
        if ((_pressTick != -1) && 
            ((Common.Tick - _pressTick) >= 200) )
        {
            bool isContinue = OnLongPress();
            if(!isContinue)
            {
                _pressTick = -1;
            }
        }
    }
    
    public void willShowInfoWithCardModels(List<CardModel> infoCmList, List<LoadCardBase> infoWithLoadList)
    {
        this._infoCmList     = infoCmList;
        this._infoWithLoadList = infoWithLoadList;
    }
    
    /// <summary>
    /// Clearing the model list makes startShow use the script-only view.
    /// </summary>
    public void willShowInfoWithScripts(List<LoadCardBase> loadList)
    {
        this._infoCmList     = null;
        this._infoWithLoadList = loadList;
    }
    
    private void OnClick()
    {
        if (_hasDrag)
            return;
        
        if (onclkCard != null && !onclkCard(gameObject))
        {
            return;
        }
        
        if(!isCardCanBeClick)
        {
            return;
        }
        
        SlideCards.JudgeAndRefreshCardsInfoList();
        
        //新手引导点击
        var storyGuide = StoryGuideDialogCtrl.GetExistInstance();
        if (storyGuide != null && storyGuide.CurData.isDrag)
        {
            return;
        }
        
        // int.Parse throws if this config value is not a number, which ends the click here.
        int cardIdMat = int.Parse(ConfigSystem.GetInstance().GetParamByKey("card_id_material"));
        
        
        rootPanel = ObjectManage.GetBaseObject("Panel");
        
        LoadCardBase baseScript = transform.GetComponent<LoadCardBase>();
        if( baseScript != null && baseScript.cm != null){
            CardModel cm = baseScript.cm;
            if (cm.cardId == cardIdMat)
            {
                Debug.Log("此卡是凤凰令， 不能点击~~");
                return;
            }
            // For a card in a role's group, that player's cards are requested first and the view
            // opens in the callback.
            if(baseScript.group != null)
            {
                OtherPlayerHelper.JudgeRequestOtherPlayerCardsByRole(baseScript.group.role, () =>{
                    startShow(baseScript);
                });
            }
            else
            {
                startShow(baseScript);
            }
        }else{
            Debug.LogError("err! baseScript == null!");
        }
    }
    
    void startShow(LoadCardBase baseScript)
    {
        int addDepth = DataDef.CardInfoCommonAddDepth + addDepthElse;
        // With both lists set, card models are used; with only scripts, load scripts are used;
        // with neither set, just this card is shown.
        if(_infoCmList != null && _infoWithLoadList != null)
        {
            CardInfoBehaviour.ShowWithCardModels(baseScript.group, _infoCmList, _infoWithLoadList, baseScript.cm, addDepth);
        }
        else if(_infoCmList == null && _infoWithLoadList != null)
        {
            CardInfoBehaviour.ShowWithLoadScripts(baseScript.group, _infoWithLoadList, baseScript, addDepth);
        }
        else if(_infoCmList == null && _infoWithLoadList == null)
        {
            CardInfoBehaviour.ShowWithSingleCard(baseScript, addDepth);
        }
    }
}
