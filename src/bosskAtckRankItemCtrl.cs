/*
 * Builds one row of a boss damage ranking: player name, damage with its share of the boss's hp,
 * rank, and award icons. InitRankItem creates the row under an anchor, and setData fills it.
 */
using UnityEngine;
public class bosskAtckRankItemCtrl : MonoBehaviour {
    public UILabel roleNameLable;
    public UILabel atckLable;
    public GameObject awardAnchor;
    public UILabel rankValueLable;
    public UISprite rankValueBg;

    private bossDetailCtrl _bossDetailCtrl;

    private RoleAtkRankItemData _rankItemData;
    
    /// <summary>
    /// Loads and places the prefab at the anchor's origin with unit scale, and returns it with no
    /// data set.
    /// </summary>
    public static GameObject InitRankItem(GameObject Anchor)
    {
        GameObject goUI = Instantiate(Resources.Load("ScenePrefabs/Fengdi/bossRankItem")) as GameObject;
        Transform goT = goUI.transform;
        goT.parent = Anchor.transform; 
        goT.localPosition = Vector3.zero;
        goT.localScale = Vector3.one;
        goUI.SetActive(true);
        return goUI;
    }


    /// <summary>
    /// The controller must be stored before setAtckValue runs, because the percentage reads the
    /// boss hp through it.
    /// </summary>
    public void setData(bossDetailCtrl ctrl ,RoleAtkRankItemData data) {
        _rankItemData = data;
        _bossDetailCtrl = ctrl;
        roleNameLable.text = data.roleName;

        //自己的名字颜色
        if (data.playerId == RoleData.Own().PlayerID)
        {
            // Only the local player's row is colored; other rows keep the prefab's color.
            roleNameLable.color = Color.green;
        }

        setAtckValue(data.atckValue);
        setRankValue(data.rankId);

        //奖励
        AwardItemUICtrl.Show(data.award, awardAnchor, Vector3.zero, 525, 0.8f, false, "Default", AwardItemType.TypeDefault, false);
    }
  
    private void setRankValue(int value)
    {
        rankValueLable.text = value.ToString();
    }

    private void setAtckValue(int value)
    {
        // Example: 2500 damage against 10000 hp gives 25.00, so "#" becomes "2500(25.00%）".
        float atckpercent = (float)value / (float)_bossDetailCtrl.CurCardData.hp * 100f;

        string str = value.ToString() + "(" + atckpercent.ToString("#0.00") + "%）";        

        atckLable.text = Strings._(Strings.BossRoleAtckRankAtck).Replace("#", str);

        
    }
}
