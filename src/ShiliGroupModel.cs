/*
 * Pairs a normal card group with a reinforcement group for one formation, plus a defence slot
 * number. CreateShiliGroup parses a server string into both groups, CreateEmptyShiliGroup makes
 * blank ones, and the fight and name helpers read from them. GetTeamAdditions checks the normal
 * group's cards against every rule in camp_addition.json and returns a bonus for each rule that
 * all five slots meet.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShiliGroupModel
{
    // 普通阵型
    public CardGroupModel groupNormal;

    // 援军阵型
    public CardGroupModel groupYuanjun;

    // 防守方阵型时，布防xx出战。此字段代表了 布防几号
    public int bufang;

    public ShiliGroupModel()
    {
    }

    /// <summary>
    /// isYuanjun chooses whether the reinforcement group or the normal group is summed.
    /// </summary>
    public int CaculateSumFight(bool isYuanjun)
    {

        if (!isYuanjun)
        {
            return this.groupNormal.CalculateSumFight();
        }
        else
        {
            return this.groupYuanjun.CalculateSumFight();
        }
    }

    public string GetGroupName()
    {
        // Group numbers start at 1, so num 1 reads ShiliGroupNames[0].
        return Strings._(Strings.ShiliGroupNames[this.groupNormal.num - 1], true);
    }

    public int GetGroupNum()
    {
        return this.groupNormal.num;
    }

    public int CaculateTotalFight()
    {
        // Adds the two groups' sums, e.g. 1200 + 800 gives 2000.
        int fight = this.groupNormal.CalculateSumFight() + this.groupYuanjun.CalculateSumFight();
        return fight;
    }

    public static ShiliGroupModel CreateEmptyShiliGroup(int num, RoleData role)
    {
        ShiliGroupModel shiliGroup = new ShiliGroupModel();
        CardGroupModel groupNormal = CardGroupModel.CreateEmptyGroup(num, role);
        CardGroupModel groupYuanjun = CardGroupModel.CreateEmptyGroup(num, role);
        shiliGroup.groupNormal = groupNormal;
        shiliGroup.groupYuanjun = groupYuanjun;
        // An empty formation uses its own number as its defence slot.
        shiliGroup.bufang = num;
        return shiliGroup;
    }

    // 只和服务器通信，不和本地服务器缓存通信
    public static ShiliGroupModel CreateShiliGroup(
        string netString,
        bool isSimple,
        Dictionary<int, CardModel> dicCardsPool,
        RoleData role, Dictionary<int, EquipModel> dicEquipsPool)
    {
        ShiliGroupModel shiliGroup = new ShiliGroupModel();
        // Returns null on empty input, and the model created above is discarded.
        if (string.IsNullOrEmpty(netString))
        {
            return null;
        }
        // The expected layout is "normal%reinforcement;slot", e.g. "A%B;3" gives normal "A",
        // reinforcement "B" and bufang 3.
        string[] shiliSplited = netString.Split(new char[] { '%' });
        if (shiliSplited.Length != 2)
        {
            Debug.LogError("err! 数据错误！ netString:" + netString);
            return null;
        }
        string sCardGroupNormal = shiliSplited[0];
        string sYuanjuns = shiliSplited[1];

        CardGroupModel groupNormal =
            CardGroupModel.CreateOtherGroup(GroupModelType.ShiLi, sCardGroupNormal, isSimple, dicCardsPool, role, dicEquipsPool);
        shiliGroup.groupNormal = groupNormal;

        string[] yuanjunSplited = sYuanjuns.Split(new char[] { ';' });
        int allSeg = 2;
        // Any even number of parts passes and only the first two are read; a reinforcement part
        // with no ';' gives one part and is rejected.
        if (yuanjunSplited.Length % allSeg == 0)
        {
            string sYuanjun = yuanjunSplited[0];
            shiliGroup.bufang = int.Parse(yuanjunSplited[1]);

            Debug.LogError("TODO 装备相关 解析援军装备");
            // The reinforcement group takes the normal group's number.
            CardGroupModel groupYuanjun = CardGroupModel.CreateYuanjunGroup(groupNormal.num, sYuanjun, dicCardsPool, role, dicEquipsPool);

            // If the reinforcement group fails to parse, the whole model is rejected, not just
            // that group.
            if (groupYuanjun != null)
            {
                shiliGroup.groupYuanjun = groupYuanjun;
            }
            else
            {
                Debug.LogError("err! 数据错误！ sYuanjuns:" + sYuanjun);
                return null;
            }
        }
        else
        {
            Debug.LogError("err! 数据错误！ netStringShili:" + sYuanjuns);
            return null;
        }
        return shiliGroup;
    }

    public List<TeamBonusItemData> GetTeamAdditions()
    {
        // Each rule is tested against the normal group's card slots, in slot order.
        CardModel[] cms = this.groupNormal.cm;
        List<TeamBonusItemData> teamAdditions = new List<TeamBonusItemData>();

        /*
          1=>[
        "1",//编号 
        "豪气冲天",//名称 
        "强敌环伺",//描述 
        "3",//规则 
        "0",//规则参数
        ],
         */
        Dictionary<string, object> teamAdditionsData = DataService.GetData("camp_addition.json") as Dictionary<string, object>;

        foreach (KeyValuePair<string, object> kv in teamAdditionsData)
        {
            int additionId = Int32.Parse(kv.Key);

            System.Object additionObj = kv.Value;

            List<object> additionList = additionObj as List<object>;

            // Rule entries are read by position: index 3 selects the rule kind and index 4 holds
            // its argument.
            int kindID = Int32.Parse(additionList[3].ToString());

            string args = additionList[4].ToString();

            int additionCount = 0;

            // Camp, KindBig and Sex rules count matching cards from slot 0 and stop at the first
            // empty or non-matching slot, so a bonus needs an unbroken run from the start.
            if (kindID == (int)AdditioinHorizontalKind.Camp)  //同阵营
            {
                int campIndex = Int32.Parse(args);
                for (int i = 0; i < cms.Length; i++)
                {
                    if (cms[i] != null)
                    {
                        if ((int)cms[i].camp == campIndex)
                            additionCount++;
                        else
                            break;
                    }
                    else
                        break;
                }

            }
            else if (kindID == (int)AdditioinHorizontalKind.KindBig) //同武将定位
            {
                int kindBigIndex = Int32.Parse(args);
                for (int i = 0; i < cms.Length; i++)
                {
                    if (cms[i] != null)
                    {
                        if ((int)cms[i].GetKindBig() == kindBigIndex)
                            additionCount++;
                        else
                            break;
                    }
                    else
                        break;


                }
            }
            else if (kindID == (int)AdditioinHorizontalKind.Type)  //指定武将
            {
                // The argument is a ';' list of card ids. Cards are counted up to the first empty
                // slot, and each listed id is removed once it is found; if any id remains, the
                // count is zeroed. For example, ids "101;102" with five filled slots that hold
                // both cards give 5.
                string[] ids = args.Split(';');
                List<int> cardIdHorizontalConfigList = new List<int>();
                for (int m = 0; m < ids.Length; m++)
                {
                    cardIdHorizontalConfigList.Add(Int32.Parse(ids[m]));
                }
                bool isEmptyIn = false;
                for (int i = 0; i < cms.Length; i++)
                {
                    if (cms[i] != null)
                    {
                        additionCount++;
                        if (cardIdHorizontalConfigList.Contains(cms[i].cardId))
                        {
                            cardIdHorizontalConfigList.Remove(cms[i].cardId);
                        }
                    }
                    else
                    {
                        isEmptyIn = true;
                        break;
                    }
                }
                if (cardIdHorizontalConfigList.Count != 0)
                {
                    //不足!
                    additionCount = 0;
                }
            }
            else if (kindID == (int)AdditioinHorizontalKind.Sex)//娇娥无双
            {

                for (int i = 0; i < cms.Length; i++)
                {
                    if (cms[i] != null)
                    {
                        if (cms[i].sex == CardSex.Woman)
                        {
                            additionCount++;
                        }
                        else
                            break;
                    }
                    else
                        break;

                }
            }


            // Only a count of five earns the bonus.
            if (additionCount == 5)
            {
                //获胜
                string name = additionList[0].ToString();
                string des = additionList[1].ToString();
                string rule = additionList[2].ToString();
                // The values after the argument are read in a fixed order from index 5: base
                // attack, armor and HP, then the army stats up to skill_chuantou, then psid and
                // pslv, and finally speed_add at index 21.
                int argsIndex = 5;
                int baseAtk = int.Parse(additionList[argsIndex++].ToString());
                int baseArmor = int.Parse(additionList[argsIndex++].ToString());
                int baseHp = int.Parse(additionList[argsIndex++].ToString());
                ArmyAttriModel armyIncrease = new ArmyAttriModel();
                armyIncrease.atk_speed = float.Parse(additionList[argsIndex++].ToString());
                armyIncrease.atk_distance = float.Parse(additionList[argsIndex++].ToString());
                armyIncrease.move_speed = float.Parse(additionList[argsIndex++].ToString());
                armyIncrease.critical_rate = float.Parse(additionList[argsIndex++].ToString());
                // critical_per is not read from the config and is always 0.
                armyIncrease.critical_per = 0f;
                armyIncrease.tenacity = float.Parse(additionList[argsIndex++].ToString());
                armyIncrease.hit_rate = float.Parse(additionList[argsIndex++].ToString());
                armyIncrease.hide_rate = float.Parse(additionList[argsIndex++].ToString());
                armyIncrease.armor = float.Parse(additionList[argsIndex++].ToString());
                armyIncrease.skill_armor = float.Parse(additionList[argsIndex++].ToString());
                armyIncrease.armor_chuantou = float.Parse(additionList[argsIndex++].ToString());
                armyIncrease.skill_chuantou = float.Parse(additionList[argsIndex++].ToString());
                armyIncrease.psid = int.Parse(additionList[argsIndex++].ToString());
                armyIncrease.pslv = int.Parse(additionList[argsIndex++].ToString());
                float speed_add = float.Parse(additionList[argsIndex++].ToString());
                TeamBonusItemData teamBonusItem = new TeamBonusItemData(additionId, name, rule, armyIncrease, baseAtk, baseArmor, baseHp, speed_add);
                teamAdditions.Add(teamBonusItem);
            }
        }
        return teamAdditions;
    }
}
