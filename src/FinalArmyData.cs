/*
 * Holds red-side dead count, hp totals and a boss hp string.
 */
using UnityEngine;


public class FinalArmyData
{
    public int redDeadCount =0;
    public int redSumHp =0;
    public int redSumMaxHp =0;
    public string sParamHpsOfBoss;
}
