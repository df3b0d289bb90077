/*
 * A plain holder for a gift panel's description, help text and two flags on recharge and award
 * state, all set once through the constructor.
 */
using UnityEngine;

public class SuperValueGiftCommonData {
    public string desc;
    public string helpdesc;

    public bool hasRecharge;
    public bool hasGetAward;

    public SuperValueGiftCommonData(string desc, string helpdesc, bool hasRecharge, bool hasGetAward) {
        this.desc = desc;
        this.helpdesc = helpdesc;
        this.hasRecharge = hasRecharge;
        this.hasGetAward = hasGetAward;
    }
}
