/**
 * 势力上阵卡片和卡组界面底部六个槽位，在列表界面也会用到
 **/
using System.Collections;
using UnityEngine;

public class CardGroupAndShiLiZJSlotCtrl : MonoBehaviour
{
    /// <summary>
    /// None marks a card-group slot and any other value marks a ShiLi slot; Awake chooses the
    /// status setup from this.
    /// </summary>
    public enum SlotIndex { None, SlotOne, SlotTwo, SlotThree}
    public UILabel tip;
    public GameObject lockGo;
    public BoxCollider slotCollider;

    /// <summary>
    /// 势力槽位类型
    /// </summary>
    public SlotIndex slotIndex;

    /// <summary>
    /// 卡牌卡组槽位的Index
    /// </summary>
    public int groupSlotIndex;

    /// <summary>
    /// 用于卡牌托拽时的除锁卡牌的定位
    /// </summary>
    public GameObject tipBagAnchor;    

    //大蒙版，还有个计数的时间
    public GameObject mengban;
    //显示文字的蒙版文字
    public UILabel mengbanTip;
    //显示时间的蒙版文字
    public UILabel mengbanTip2;

    /// <summary>
    /// Countdown template; '#' is replaced by the formatted remaining time on each tick.
    /// </summary>
    string _countTip = string.Empty;
    //剩余的倒计时时间
    int _countDownTime;
    //槽位解锁等级决定是否被锁
    bool _isLocked = true;
    //槽位是否可以用，总体级別上可以使用
    public bool isSlotCanUse = true;

    /// <summary>
    /// 卡牌卡组槽位开放等级
    /// </summary>
    int _slotOpenLv;
    void Awake()
    {
        initAwake();
    }

    private void initAwake()
    {
        if(mengbanTip != null)
        {
            mengbanTip.text = string.Empty;
        }
        if(mengbanTip2 != null)
        {
            mengbanTip2.text = string.Empty;
        }
        _countTip = Strings._(Strings.SupportCountTime);

        // slotIndex and groupSlotIndex are read here in Awake, so they must already be set on the
        // prefab; None takes the card-group path using groupSlotIndex.
        if (slotIndex != SlotIndex.None)
        {
            SetShiLiYJSlotStatus(slotIndex);
        }
        else
        {
            SetGroupSlotStatus(groupSlotIndex);
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Disabling shows the mask and its tip only when needShowMengban is true; enabling always
    /// hides the mask and clears the tip. Disabling with needShowMengban false changes only the
    /// flag and leaves the mask as it was.
    /// </summary>
    public void SetSlotCanUse(bool canUse, bool needShowMengban = true, string tip = "")
    {
        isSlotCanUse = canUse;
        if (needShowMengban && !isSlotCanUse)
        {
            if (mengban != null)
            {
                mengban.SetActive(true);
                if(mengbanTip != null)
                {
                    mengbanTip.text = tip;
                }
            }
        }
        else if(isSlotCanUse)
        {
            if (mengban != null)
            {
                mengban.SetActive(false);
            }
            if(mengbanTip != null)
            {
                mengbanTip.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// 刷新卡牌状态
    /// </summary>
    public void RefreshCardStatus(bool isCardCanBeDrag)
    {
        // Looks for a LoadCardBase anywhere under the slot; if there is none, nothing changes.
        LoadCardBase card = base.transform.GetComponentInChildren<LoadCardBase>();
        GameObject obj = null;

        if (card != null)
        {
            obj = card.gameObject;
        }
        //卡组可以使用的时候，需要显示卡牌，需要添加托拽组件

        if(obj == null)
        {
            return;
        }
        CardDragBehaviour dragIns = obj.GetComponent<CardDragBehaviour>();
        // The drag component is added only if missing, with direction judging turned off, and
        // removed when dragging is not allowed, so repeated calls with the same value change
        // nothing further.
        if (isCardCanBeDrag)
        {
            if (dragIns == null)
            {
                dragIns = obj.AddComponent<CardDragBehaviour>();
                dragIns.needJudgeDragDirection = false;
            }
        }
        else
        {
            if (dragIns != null)
            {
                Destroy(dragIns);
            }
        }
    }

    /// <summary>
    /// time is an absolute server time; the remaining seconds are time minus TimeSystem's
    /// ServerTime, for example 1000 against 940 leaves 60.
    /// </summary>
    public void TimeCountDown(int time)
    {
        //出征有倒计时的需求
        _countDownTime = time - TimeSystem.GetInstance().ServerTime;

        StartCoroutine("countDown");
    }

    IEnumerator countDown()
    {
        while (true)
        {
            // Ticks once a second. At 0 the label shows zero and the slot is enabled; the counter
            // then drops to -1, and the next tick enables the slot again and ends the loop. A
            // negative start ends on the first tick without touching the label.
            if (_countDownTime >= 0)
            {
                mengbanTip2.text = _countTip.Replace("#", TimeSystem.ConvertToTime(_countDownTime));
                if (_countDownTime <= 0)
                {
                    SetSlotCanUse(true);
                    RefreshCardStatus(true);
                }
                _countDownTime--;
            }
            else
            {
                SetSlotCanUse(true);
                RefreshCardStatus(true);
                yield break;
            }
            
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// 根据类型和槽位的下标设置势力槽位的状态
    /// </summary>
    private void SetShiLiYJSlotStatus(SlotIndex slotIndex)
    {
        // sParamShiLiLv is parsed as an int; the slot stays locked while the player's ShiLi level
        // is below the configured open level, and tipBagAnchor is hidden while it is locked.
        int myShiLiLv = int.Parse(RoleData.Own().sParamShiLiLv);
        int shiliSlotOpenLv = GetShiLiSlotOpenLv(slotIndex);

        if(myShiLiLv < shiliSlotOpenLv)
        {
            _isLocked = true;
            tip.text =  Strings._(Strings.ShiLiSlotOpenLv).Replace("#", shiliSlotOpenLv.ToString());

            lockGo.SetActive(true);
            if (tipBagAnchor != null)
            {
                tipBagAnchor.SetActive(false);
            }
        }
        else
        {
            _isLocked = false;
            tip.text = string.Empty;
            lockGo.SetActive(false);
            if (tipBagAnchor != null)
            {
                tipBagAnchor.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 判断槽位是否被锁，锁住时可提示开放等级
    /// </summary>
    public bool isSlotLocked(bool isShowTip = true)
    {
        // Returns the stored _isLocked either way; isShowTip only decides whether a tip is shown.
        // ShiLi slots re-read their open level from config, while card slots use the _slotOpenLv
        // saved by SetGroupSlotStatus.
        if (_isLocked && isShowTip && slotIndex != SlotIndex.None)
        {//说明是势力槽位
            AlertManager.ShowMini(Strings._(Strings.ShiLiSlotOpenLvTip).Replace("#", GetShiLiSlotOpenLv(slotIndex).ToString()));
        }
        else if(_isLocked && isShowTip && slotIndex == SlotIndex.None)
        {//卡牌槽位
            AlertManager.ShowMini(Strings._(Strings.OpenCardSlotNeedLv).Replace("#", _slotOpenLv.ToString()));
        }

        return _isLocked;
    }
    
    /// <summary>
    /// 根据卡牌卡组槽位下标，设置卡组槽位的状态
    /// </summary>
    private void SetGroupSlotStatus(int sIndex)
    {
        //卡牌格子默认未开放
        bool isSlotLocked = true;

            // Slots 1, 2, 4 and 5 take their open level from LevelOpenSystem and compare it with
            // the role level; slot 3 is always open at level 1; any other index stays locked.
            if (sIndex == 1)
            {
                _slotOpenLv = LevelOpenSystem.openLv(22);
                isSlotLocked = RoleData.Own().Lv < _slotOpenLv;
            }
            if (sIndex == 2)
            {
                _slotOpenLv = LevelOpenSystem.openLv(6);
                isSlotLocked = RoleData.Own().Lv < _slotOpenLv;
            }
       
            if(sIndex == 3)
            {
                _slotOpenLv = 1;
                isSlotLocked = false;
            }

            if(sIndex == 4)
            {
                _slotOpenLv = LevelOpenSystem.openLv(8);
                isSlotLocked = RoleData.Own().Lv < _slotOpenLv;
            }
            if(sIndex == 5)
            {
                _slotOpenLv = LevelOpenSystem.openLv(27);
            isSlotLocked = RoleData.Own().Lv < _slotOpenLv;
            }
        

        //最后设置锁的状态
        if(isSlotLocked)
        {
            _isLocked = true;
            tip.text = Strings._(Strings.CardGroupOpenLv).Replace("#", _slotOpenLv.ToString());

            lockGo.SetActive(true);
            if (tipBagAnchor != null)
            {
                tipBagAnchor.SetActive(false);
            }
        }
        else
        {
            _isLocked = false;
            tip.text = string.Empty;
            lockGo.SetActive(false);
            if(tipBagAnchor != null)
            {
                tipBagAnchor.SetActive(true);
            }
        }
    }

    private int GetShiLiSlotOpenLv(SlotIndex slotIndex)
    {
        int slotLv = 0;
        // Each ShiLi slot reads its own config key and parses it as an int; SlotIndex.None returns
        // 0.
        if(slotIndex == SlotIndex.SlotOne)
        {
            slotLv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("SHiLiSlotOneOpenShiLiLv").ToString());
        }
        else if (slotIndex == SlotIndex.SlotTwo)
        {
            slotLv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("SHiLiSlotTwoOpenShiLiLv").ToString());
        }
        else if(slotIndex == SlotIndex.SlotThree)
        {
            slotLv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("SHiLiSlotThreeOpenShiLiLv").ToString());
        }

        return slotLv;
    }
}
