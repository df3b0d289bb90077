/*
 * Builds the battle-time snapshot of one card. The constructor takes base stats, group-dependent
 * values and army attributes from a CardModel, adds mode-specific bonuses and gathers passive
 * skills into one list. Serialize flattens the snapshot into a string-to-string dictionary, with
 * passive skills nested as a MiniJSON object of id to level. Deserialize rebuilds a snapshot from
 * a dictionary of objects by parsing each entry's ToString. The two methods must stay in step,
 * because each key Serialize writes is read back by name and only jueXingTimes and critPer may be
 * absent on input.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleLogic;

namespace DataResource
{
    public class BattleCardInfo
    {
        public int pcId;
        public int cardId;
        public int strength;
        /// <summary>
        /// None of the Enhanced flags is set by the constructors or written by Serialize, so a
        /// deserialized copy has every flag false.
        /// </summary>
        public bool strengthEnhanced;
        public int intelligence;
        public bool intelligenceEnhanced;
        public float agile;
        public bool agileEnhanced;
        /// <summary>
        /// The card constructor sets moveSpeed and normalVeloctiy to the same army move speed; both
        /// are serialized separately and may then differ.
        /// </summary>
        public float moveSpeed;
        public bool moveSpeedEnhanced;
        public int maxHealthPoint;
        public bool maxHealthPointEnhanced;
        /// <summary>
        /// healthPoint is the current HP and maxHealthPoint the cap. The constructor fills
        /// healthPoint from curHp, or from the cap when curHp is -1.
        /// </summary>
        public int healthPoint;
        public bool healthPointEnhanced;
        public float normalVeloctiy;
        public bool normalVeloctiyEnhanced;
        public string faceIcon;
        public string figureImage;
        /// <summary>
        /// The constructor sets cost to the same fight value it stores in FightCapacity.
        /// </summary>
        public int cost;
        public int rarity;
        public int level;
        public int rebirthTimes;
        public int jueXingTimes;
        public CardFaction faction;
        public CardKindBig kindBig;
        public CardNation nation;
        public string name;
        public CardSex sex;
        public CardJob job;
        /// <summary>
        /// The position comes from cm.GetPos. For our own cards in GuardJianGe levels it is
        /// replaced by cm.endlessPos.
        /// </summary>
        public Vector2 coordinary;

        public float attackRange;
        public bool attackRangeEnhanced;
        public float critRate;
        public bool critRateEnhanced;
        public float critPer;
        public float hitRate;
        public bool hitRateEnhanced;
        public float tenacity;
        public bool tenacityEnhanced;
        public float dodgeRate;
        public bool dodgeRateEnhanced;
        public float armor;
        public float skill_armor;
        public float armor_chuantou;
        public float skill_chuantou;
        public AiType aiType;

        public int SkillID;
        public int SkillLv;
        

        /// <summary>
        /// Filled in order: the card's own passives, then the army passive, then the camp-addition
        /// passive. Duplicate ids are kept here but collapse to one entry, the last level winning,
        /// when serialized.
        /// </summary>
        public List<PassiveSkillModel> ListPassiveSkills;

        public bool IsNPC;
        public CardAppearence Appearence;
        public AdmissionStyle StyleOfAdmission;
        public int ChildArmyKind;
        public int FightCapacity;
        public int MonsterId;
        public float SubCd;

        /// <summary>
        /// Leaves every field at its default and ListPassiveSkills null. Deserialize uses it and
        /// then assigns every serialized field.
        /// </summary>
        public BattleCardInfo()
        {
        }

        /// <summary>
        /// group may be null. The fight value then comes from cm.fightWithoutGroup, and the other
        /// group-taking calls receive null. A curHp of -1, the default, means the card starts at
        /// full max HP; any other value, including 0, is used as given.
        /// </summary>
        public BattleCardInfo(CardGroupModel group, CardModel cm, int curHp = -1)
        {
            // These bonuses stay zero unless the endless-mode condition below holds.
            int forceAddition = 0;
            int intellAddition = 0;
            int hpAddition = 0;
            // The bonuses apply only in endless chapters, only to our faction, and only in
            // BaMenJinSuo battles. The short-circuit order means CurrentLevel is read only after
            // the first two tests pass.
            if (ChapterController.typeOfModel == ReelChapterModel.ModelType.endless
                && cm.faction == CardFaction.Our
                && LevelModel.CurrentLevel.battleType == LevelModel.BattleType.BaMenJinSuo)
            {
                // Integer percent with the fraction dropped. For example, hp 1234 and addHp 10
                // give 1234*10 = 12340, and 12340/100 = 12. The multiplication happens first, so a
                // single-point rate still counts.
                hpAddition = cm.hp * MoraleBonusDialogCtrl.addHp / 100;
                forceAddition = cm.force * MoraleBonusDialogCtrl.addForce / 100;
                intellAddition = cm.intell * MoraleBonusDialogCtrl.addForce / 100;
            }

            this.pcId = cm.pcId;
            this.sex = cm.sex;
            this.job = cm.job;
            this.cardId = cm.cardId;
            this.faceIcon = cm.face_image;
            this.figureImage = cm.figure_image;
            // fc is computed once and feeds both cost and FightCapacity.
            int fc = group == null ? cm.fightWithoutGroup : cm.CalculateFightWithGroup( group );
            this.coordinary = cm.GetPos( group );
            this.cost = fc;
            this.faction = cm.faction;
            this.level = cm.develop_level;
            this.rebirthTimes = (int)cm.rebirthTimes;
            this.jueXingTimes = cm.juexingTimes;
            this.name = cm.name;
            this.nation = cm.camp;
            this.rarity = cm.rarity;
            this.kindBig = cm.GetKindBig();
            this.SkillID = cm.active_skill;
            this.SkillLv = cm.active_skill_lv;
            
            // Army data is group-aware. Here agile takes atk_speed, dodgeRate takes hide_rate and
            // attackRange takes atk_distance.
            ArmyAttriModel aam = cm.GetArmyData( group );
            this.attackRange = aam.atk_distance;
            this.moveSpeed = aam.move_speed;
            this.normalVeloctiy = aam.move_speed;
            this.agile = aam.atk_speed;
            this.critRate = aam.critical_rate;
            this.critPer = aam.critical_per;
            this.tenacity = aam.tenacity;
            this.hitRate = aam.hit_rate;
            this.dodgeRate = aam.hide_rate;
            this.armor = aam.armor;
            this.skill_armor = aam.skill_armor;
            this.armor_chuantou = aam.armor_chuantou;
            this.skill_chuantou = aam.skill_chuantou;
            // The mode bonuses are added on top of the group-adjusted totals.
            this.maxHealthPoint = cm.GetHpWithGroup( group ) + hpAddition;
            this.strength = cm.GetForceWithGroup( group ) + forceAddition;
            this.intelligence = cm.GetIntellWithGroup( group ) + intellAddition;
            this.aiType = cm.GetAI( group );
            // Checks that a current level exists before reading its battleType. When the test
            // passes, it overrides the position set from GetPos above.
            if (null != LevelModel.CurrentLevel
                && LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe
                && cm.faction == CardFaction.Our)
            {
                this.coordinary = cm.endlessPos;
            }
            // A fresh list is built so that adding the army and camp passives below leaves
            // cm.passiveSkillsList itself unchanged.
            ListPassiveSkills = new List<PassiveSkillModel>();
            for (int i = 0; i < cm.passiveSkillsList.Count; i++)
            {
                ListPassiveSkills.Add(cm.passiveSkillsList[i]);
            }

            // A zero id or zero level means the army has no passive. For example, psid 12 with
            // pslv 0 adds nothing.
            if (aam.psid != 0 && aam.pslv != 0)
            {
                ListPassiveSkills.Add(new PassiveSkillModel(aam.psid, aam.pslv));
            }

            // The camp-addition lookup returns null when no bonus applies for this group, and
            // nothing is added in that case.
            PassiveSkillModel psmCA = cm.GetPassiveModelByCampAddition(group);
            if (psmCA != null)
            {
                ListPassiveSkills.Add(psmCA);
            }
            // This must run after maxHealthPoint is set above, since the -1 case copies it.
            this.healthPoint = curHp == -1 ? this.maxHealthPoint : curHp;

            this.IsNPC = cm.is_npc;
            this.Appearence = cm.appear_type;
            this.ChildArmyKind = cm.card_kind_small;
            this.FightCapacity = fc;
            this.MonsterId = cm.monsterId;
            this.SubCd = cm.GetSubCd(group);
            this.StyleOfAdmission = cm.admission_style;
        }

        /// <summary>
        /// Every value becomes a string. Enums are written as their int values, bools as True or
        /// False, and floats in the current culture's number format, which Deserialize parses the
        /// same way. Dictionary.Add would throw on a repeated key, so each key is written once.
        /// </summary>
        public Dictionary<string, string> Serialize()
        {
            Dictionary<string, string> dicSerial = new Dictionary<string, string>();

            dicSerial.Add("pcId", pcId.ToString());
            dicSerial.Add("sex", ((int)sex).ToString());
            dicSerial.Add("job", ((int)job).ToString());
            dicSerial.Add("cardId", cardId.ToString());
            dicSerial.Add("faceIcon", faceIcon);
            dicSerial.Add("figureImage", figureImage);
            dicSerial.Add("coordinaryX", coordinary.x.ToString());
            dicSerial.Add("coordinaryY", coordinary.y.ToString());
            dicSerial.Add("cost", cost.ToString());
            dicSerial.Add("faction", ((int)faction).ToString());
            dicSerial.Add("level", level.ToString());
            dicSerial.Add("rebirthTimes", rebirthTimes.ToString());
            dicSerial.Add("jueXingTimes", jueXingTimes.ToString());
            dicSerial.Add("name", name.ToString());
            dicSerial.Add("nation", ((int)nation).ToString());
            dicSerial.Add("rarity", rarity.ToString());
            dicSerial.Add("kindBig", ((int)kindBig).ToString());
            dicSerial.Add("SkillID", SkillID.ToString());
            dicSerial.Add("SkillLv", SkillLv.ToString());
            
            dicSerial.Add("attackRange", attackRange.ToString());
            dicSerial.Add("moveSpeed", moveSpeed.ToString());
            dicSerial.Add("normalVeloctiy", normalVeloctiy.ToString());
            dicSerial.Add("agile", agile.ToString());
            dicSerial.Add("critRate", critRate.ToString());
            dicSerial.Add("critPer", critPer.ToString());
            dicSerial.Add("tenacity", tenacity.ToString());
            dicSerial.Add("hitRate", hitRate.ToString());
            dicSerial.Add("dodgeRate", dodgeRate.ToString());
            dicSerial.Add("armor", armor.ToString());
            dicSerial.Add("skill_armor", skill_armor.ToString());
            dicSerial.Add("armor_chuantou", armor_chuantou.ToString());
            dicSerial.Add("skill_chuantou", skill_chuantou.ToString());
            dicSerial.Add("maxHealthPoint", maxHealthPoint.ToString());
            dicSerial.Add("strength", strength.ToString());
            dicSerial.Add("intelligence", intelligence.ToString());
            dicSerial.Add("aiType", ((int)aiType).ToString());

            // Passive skills become an id-to-level map. For example, ids 101 at level 2 and 205 at
            // level 1 are stored as {"101":"2","205":"1"}. Indexer assignment means a repeated id
            // keeps the last level written.
            Dictionary<string, string> tmp = new Dictionary<string, string>();
            foreach (PassiveSkillModel psm in ListPassiveSkills)
            {
                tmp[psm.Id.ToString()] = psm.Lv.ToString();
            }
            dicSerial.Add("ListPassiveSkills", MiniJSON.Json.Serialize(tmp));

            dicSerial.Add("healthPoint", healthPoint.ToString());
            dicSerial.Add("IsNPC", IsNPC.ToString());
            dicSerial.Add("Appearence", ((int)Appearence).ToString());
            dicSerial.Add("ChildArmyKind", ChildArmyKind.ToString());
            dicSerial.Add("FightCapacity", FightCapacity.ToString());
            dicSerial.Add("MonsterId", MonsterId.ToString());
            dicSerial.Add("SubCd", SubCd.ToString());
            dicSerial.Add("StyleOfAdmission", ((int)StyleOfAdmission).ToString());

            return dicSerial;
        }

        /// <summary>
        /// Values are objects, as from a JSON parse, and each is read through ToString, so strings
        /// and boxed numbers both parse. A required key that is missing throws
        /// KeyNotFoundException, and malformed text throws FormatException.
        /// </summary>
        public static BattleCardInfo Deserialize(Dictionary<string, object> dicSerial)
        {
            BattleCardInfo bci = new BattleCardInfo();

            bci.pcId = int.Parse(dicSerial["pcId"].ToString());
            bci.sex = (CardSex)(int.Parse(dicSerial["sex"].ToString()));
            bci.job = (CardJob)(int.Parse(dicSerial["job"].ToString()));
            bci.cardId = int.Parse(dicSerial["cardId"].ToString());
            bci.faceIcon = dicSerial["faceIcon"].ToString();
            bci.figureImage = dicSerial["figureImage"].ToString();
            bci.coordinary = new Vector2(float.Parse(dicSerial["coordinaryX"].ToString()), float.Parse(dicSerial["coordinaryY"].ToString()));
            bci.cost = int.Parse(dicSerial["cost"].ToString());
            bci.faction = (CardFaction)(int.Parse(dicSerial["faction"].ToString()));
            bci.level = int.Parse(dicSerial["level"].ToString());
            bci.rebirthTimes = int.Parse(dicSerial["rebirthTimes"].ToString());
            // jueXingTimes is optional and defaults to 0 when absent.
            bci.jueXingTimes = dicSerial.ContainsKey("jueXingTimes") ? int.Parse(dicSerial["jueXingTimes"].ToString()) : 0;
            bci.name = dicSerial["name"].ToString();
            bci.nation = (CardNation)(int.Parse(dicSerial["nation"].ToString()));
            bci.rarity = int.Parse(dicSerial["rarity"].ToString());
            bci.kindBig = (CardKindBig)(int.Parse(dicSerial["kindBig"].ToString()));
            bci.SkillID = int.Parse(dicSerial["SkillID"].ToString());
            bci.SkillLv = int.Parse(dicSerial["SkillLv"].ToString());
            
            bci.attackRange = float.Parse(dicSerial["attackRange"].ToString());
            bci.moveSpeed = float.Parse(dicSerial["moveSpeed"].ToString());
            bci.normalVeloctiy = float.Parse(dicSerial["normalVeloctiy"].ToString());
            bci.agile = float.Parse(dicSerial["agile"].ToString());
            bci.critRate = float.Parse(dicSerial["critRate"].ToString());
            // critPer is optional. When absent it takes DataDef.kBaseCriticalPer rather than zero.
            bci.critPer = dicSerial.ContainsKey("critPer") ? float.Parse(dicSerial["critPer"].ToString()) : DataDef.kBaseCriticalPer;
            bci.tenacity = float.Parse(dicSerial["tenacity"].ToString());
            bci.hitRate = float.Parse(dicSerial["hitRate"].ToString());
            bci.dodgeRate = float.Parse(dicSerial["dodgeRate"].ToString());
            bci.armor = float.Parse(dicSerial["armor"].ToString());
            bci.skill_armor = float.Parse(dicSerial["skill_armor"].ToString());
            bci.armor_chuantou = float.Parse(dicSerial["armor_chuantou"].ToString());
            bci.skill_chuantou = float.Parse(dicSerial["skill_chuantou"].ToString());
            bci.maxHealthPoint = int.Parse(dicSerial["maxHealthPoint"].ToString());
            bci.strength = int.Parse(dicSerial["strength"].ToString());
            bci.intelligence = int.Parse(dicSerial["intelligence"].ToString());
            bci.aiType = (AiType)(int.Parse(dicSerial["aiType"].ToString()));

            // The passive entry is itself a JSON string, so it is parsed a second time. Keys are
            // skill ids and values are levels, reversing the map Serialize built.
            Dictionary<string, object> tmp
                = MiniJSON.Json.Deserialize(dicSerial["ListPassiveSkills"].ToString()) as Dictionary<string, object>;
            bci.ListPassiveSkills = new List<PassiveSkillModel>();
            foreach (string key in tmp.Keys)
            {
                // Values may be strings or boxed numbers; ToString makes both parseable as int.
                int lv = int.Parse(tmp[key].ToString());
                int psid = int.Parse(key);
                PassiveSkillModel psm = new PassiveSkillModel(psid, lv);
                bci.ListPassiveSkills.Add(psm);
            }

            bci.healthPoint = int.Parse(dicSerial["healthPoint"].ToString());
            // bool.Parse accepts the True or False that bool.ToString wrote, ignoring case.
            bci.IsNPC = bool.Parse(dicSerial["IsNPC"].ToString());
            bci.Appearence = (CardAppearence)(int.Parse(dicSerial["Appearence"].ToString()));
            bci.ChildArmyKind = int.Parse(dicSerial["ChildArmyKind"].ToString());
            bci.FightCapacity = int.Parse(dicSerial["FightCapacity"].ToString());
            bci.MonsterId = int.Parse(dicSerial["MonsterId"].ToString());
            bci.SubCd = float.Parse(dicSerial["SubCd"].ToString());
            bci.StyleOfAdmission = (AdmissionStyle)(int.Parse(dicSerial["StyleOfAdmission"].ToString()));

            return bci;
        }


    }
}
