/*
 * Holds the data for one entry in the battle list: a base class for face data, role, rank and
 * flags, with one subclass for an opponent and one for the player. Each constructor fills the base
 * fields and fixes isEnemy, true for the opponent and false for the player, so code can branch on
 * the flag without a type check.
 */
using System.Collections.Generic;

public class KF_KZItemData {
    public KuaFuFaceData faceData;

    public RoleData roleData;

    public int GroupRank;

    /// <summary>
    /// The controller sets this when the server's upValue is zero or more, so a value of zero
    /// counts as up.
    /// </summary>
    public bool isRankUp;

    public bool isEnemy;

    public bool isMrt;
}

public class KF_KZItemData_Enemy : KF_KZItemData {
    public CardGroupModel group;

    /// <summary>
    /// Group numbers already played against this opponent; the controller leaves out entries whose
    /// group number is 0.
    /// </summary>
    public List<int> hasUsedGroupNumList;

    public string battleRecord;

    /// <summary>
    /// The controller renumbers this after sorting, so the value passed here is replaced by the
    /// final display position.
    /// </summary>
    public int currIndex;

    public KF_KZItemData_Enemy(
        KuaFuFaceData facedata,
        RoleData roleData, 
        int groupRank, 
        bool isRankUp, 
        CardGroupModel group, 
        List<int> hasUsedGroupNumList, 
        string battleRecord,
        int currIndex
        ) {
        this.faceData = facedata;
        this.roleData = roleData;
        this.GroupRank = groupRank;
        this.isRankUp = isRankUp;
        this.isEnemy = true;
        this.group = group;
        this.hasUsedGroupNumList = hasUsedGroupNumList;
        this.battleRecord = battleRecord;
        this.currIndex = currIndex;
    }
}

public class KF_KZItemData_Self : KF_KZItemData {
    public List<CardGroupModel> group;

    public int bestScore_vicCount;

    public int beseScore_starCount;

    public int bestScore_totalTime;

    public KF_KZItemData_Self(
        KuaFuFaceData facedata,
        RoleData roleData,
        int groupRank, 
        bool isRankUp,
        List<CardGroupModel> group,
        int bestScore_vicCount,
        int beseScore_starCount,
        int bestScore_totalTime
        ) {
        this.faceData = facedata;
        this.roleData = roleData;
        this.GroupRank = groupRank;
        this.isRankUp = isRankUp;
        this.isEnemy = false;
        this.group = group;
        this.bestScore_vicCount = bestScore_vicCount;
        this.beseScore_starCount = beseScore_starCount;
        this.bestScore_totalTime = bestScore_totalTime;
    }

}
