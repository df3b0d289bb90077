/*
 * Builds one row of the post-battle statistics list for a single hero. Show loads the AccountItem
 * prefab, attaches it under the parent, raises its depth and hands the data to Init. Init picks
 * the red or blue banner and decides whether the arrow anchor appears. It fills the stat labels
 * and the name, attaches a LoadCardBase carrying the card model to the face object, and starts
 * loading the face texture. Whether a ClickCardBehaviour on the face shows its OK button depends
 * on the faction, NPC status, replay mode and the caller's isCanPeiyang flag.
 */
using UnityEngine;

public class AccountItemCtrl : MonoBehaviour {

    public UILabel lbAtk;
    public UILabel lbSkill;
    public UILabel lbRestore;
    public UILabel lbHurted;
    public UILabel lbLife;
    public UILabel lbKill;
    public UILabel lbName;
    public UITexture txtFace;
    public GameObject goRed;
    public GameObject goBlue;
    public GameObject faceGo;
    public GameObject jiantouAchor;

    private int _index;
    private CardModel _cardModel;

    //当前在容器中的索引
    public int index
    {
        get { return _index; }
        set { _index = value; }
    }

    public static AccountItemCtrl Show(GameObject parent, HeroBattleData data, BattleLogic.CardFaction faction,
        int index = 0,int j = 0, int depth = 0,bool isCanPeiyang = true, bool isShowArrow = false)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/battle/AccountItem")) as GameObject;

        // The "#0000" format pads j to four digits, so j = 7 names the row "0007".
        go.name = j.ToString("#0000");

        UIHelper.AddChild(parent, go);
        // The depth offset is applied to every child before Init fills anything in.
        Common.AddDepthOfChilds(go, depth);
        AccountItemCtrl ctrl = go.GetComponent<AccountItemCtrl>();
        ctrl.Init(data,faction,index,isCanPeiyang,isShowArrow);
        return ctrl;
    }

    private void Init(HeroBattleData data,BattleLogic.CardFaction faction, int index,bool isCanPeiyang, bool isShowArrow)
    {
		bool isCanUpgrade;
		bool isCanUpgradeSkill;

		// Both checks compare the player's own level against LevelOpenSystem.openLv for 10 and 12.
		// Their results only decide the arrow below.
		isCanUpgrade = CardSystem.IsCardCanBeDevelop(data.cardModel, RoleData.Own().Lv, LevelOpenSystem.openLv(10));
		isCanUpgradeSkill = CardSystem.IsCardCanBeUpSKill(data.cardModel,RoleData.Own().Lv,LevelOpenSystem.openLv(12));
        if (faction == BattleLogic.CardFaction.Red)
        {
            goRed.SetActive(true);
            goBlue.SetActive(false);
			// The arrow shows only for a red, non-NPC card that can be developed or
			// skill-upgraded, and only when the caller passed isShowArrow. Every other branch
			// hides it.
			if(!data.cardModel.is_npc)
			{
				if (isCanUpgrade || isCanUpgradeSkill)
				{		
					if (isShowArrow)
					{
						jiantouAchor.SetActive(true);
					}
					else
					{
						jiantouAchor.SetActive(false);
					}   
				}   
				else
				{
					jiantouAchor.SetActive(false);
				}
			}
			else
			{
				jiantouAchor.SetActive(false);
			}

        }
        else
        {
            jiantouAchor.SetActive(false);
            goRed.SetActive(false);
            goBlue.SetActive(true);
        }
		// The shown caller in BattleAccountViewCtrl always passes 0 here. The stored index is what
		// playItemAnim increments to move rows down.
		_index = index;
        lbAtk.text = data.baseAttack.ToString();
        lbSkill.text = data.skillAttack.ToString();
        lbRestore.text = data.repLife.ToString();
        lbHurted.text = data.damaged.ToString();
        lbLife.text = data.timeToLive.ToString();
        lbKill.text = data.killTimes.ToString();
        lbName.text = data.name;
        _cardModel = data.cardModel;

        // A new LoadCardBase is added on each Init. Its cm is assigned further down, once the
        // click setup is done.
        LoadCardBase loadCardBase = faceGo.AddComponent<LoadCardBase>();
        ClickCardBehaviour click = faceGo.GetComponent<ClickCardBehaviour>();
        if (click != null)
        {
            if (data.cardModel == null)
                Debug.LogError(data.pcID);

            // && binds tighter than ||, so the replay test runs only when CurrentLevel is not
            // null. Blue cards, NPC cards and replays never show the OK button. Otherwise
            // isCanPeiyang alone decides it.
            if (faction == BattleLogic.CardFaction.Blue || data.cardModel.is_npc 
                || LevelModel.CurrentLevel != null && LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Replay)
            {
                click.isNeedShowBtnOK = false;
            }
            else
            {
                if (!isCanPeiyang)
                {
                    click.isNeedShowBtnOK = false;
                }
                else
                {
                    click.isNeedShowBtnOK = true;
                }
               
            }
            
        }
        
        loadCardBase.cm = _cardModel;

        // The face image is looked up under the "CardFaces/" prefix, e.g. faceImg "a1" loads
        // "CardFaces/a1".
        TextureLoader.BeginLoad(txtFace.gameObject, "CardFaces/" + data.faceImg, null, false, true, string.Empty);
    }

	
}
