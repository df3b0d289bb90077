/*
 * Holds one recharge tier: its awards, the amount needed, the amount recharged so far, the claim
 * status and the orderNum that LimitTimeTRechargeCtrl sorts by.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 限时缤纷充值
/// </summary>
public class LimitTimeTRechargeData
{
    public List<AwardData> awards;
    public int needRecharge;
    public int hasRecharge;
    public int receiveStatus; //1 可以领取状态 0 不可领取状态 2 已领取状态
    public int id;
    public int orderNum;

    public LimitTimeTRechargeData(int id, List<AwardData> awards, int needRecharge, int hasRecharge, int receiveStatus, int orderNum)
    {
        this.id = id;
        this.awards = awards;
        this.needRecharge = needRecharge;
        this.hasRecharge = hasRecharge;
        this.receiveStatus = receiveStatus;
        this.orderNum = orderNum;
    }
}
