using System.Collections.Generic;
using System.Linq;
using BattleLogic;
using DataResource;
using UnityEngine;
using Xunit;

// A battle computed by BattleLogic: the level the program sets before the battle scene loads,
// the scene's field, and frames until the rules end the fight.
public class BattleTests
{
    [Fact]
    public void StrongerRedSideWinsTheBattle()
    {
        EngineLoop.Reset();
        LoadTables();
        ConfigSystem.Reset();

        LevelModel level = new LevelModel();
        level.battleType = LevelModel.BattleType.LeiTai;
        level.Name = "Test";
        level.cityInfo.city_hp = 1000;
        BattleEnvModel env = new BattleEnvModel();
        env.Win_Kill = 65535;
        env.BattleScene = BattleEnvModel.BattleSceneType.Map_jjc;
        level.BattleEnv = env;
        level.listCardInfos.Add(Card(1, CardFaction.Red, 2, 400, 60));
        level.listCardInfos.Add(Card(2, CardFaction.Red, 3, 400, 60));
        level.listCardInfos.Add(Card(3, CardFaction.Blue, 2, 300, 20));
        LevelModel.CurrentLevel = level;
        RoleData.Own().playerBattle = new PlayerBattleModel();
        RoleData.Own().playerBattle.city_hp = 1000;

        FillCardPrefabs();
        LoadBattleScene(env.BattleScene.ToString());

        bool? victory = null;
        BattleFieldController.OnBattleStopHandler onStop = (isVictory, armies, lvl, siege) => victory = isVictory;
        BattleFieldController.BattleStop += onStop;
        try
        {
            for (int i = 0; i < 3000 && victory == null; i++)
            {
                EngineLoop.Frame(0.1f);
            }
        }
        finally
        {
            BattleFieldController.BattleStop -= onStop;
        }

        // Blue's one card fell to the two red ones, which came out hurt but alive.
        Assert.True(victory);
        ArmyManager manager = BattleFieldController.inst.Manager;
        Assert.True(manager.IsAllDead(CardFaction.Blue));
        Assert.False(manager.IsAllDead(CardFaction.Red));
        Assert.InRange(manager.GetSumHealthByFaction(CardFaction.Red), 1, 799);
        EngineLoop.Reset();
    }

    // Red (kind 1, range 3) counters blue (kind 2, range 10); blue's longer range makes it the
    // attacker of the duel estimate, but each side keeps its own counter multiplier.
    [Fact]
    public void DuelEstimateAndTargetRangeSkillOnTheField()
    {
        ArmyManager manager = StartCounterField(out BattleCardModel red, out BattleCardModel blue);
        // Blue deals 30 * 0.5 a hit and red 30 * 1.5, so red wins from equal health.
        Assert.True(manager.IsEasyToSubdue(red, blue));
        // A card with no target yet: a skill on the enemies around its target picks no one.
        GameObject idle = new GameObject("Idle", typeof(BattleCardModel));
        Assert.Empty(manager.GetTargetsByTargetType(idle, new SkillBase { TargetType = TargetType.EnemisInTargetRange, Radius = 100 }));
        EngineLoop.Reset();
    }

    // A combo fire from the pool, as SkillController.DelaySummons issues it, turns its skill's
    // instant affect off on reaching; once back in the pool the skill's next cast has it again.
    [Fact]
    public void ComboFireGivesTheInstantAffectBackWhenPooled()
    {
        ArmyManager manager = StartCounterField(out BattleCardModel red, out BattleCardModel blue);
        red.Target = blue.gameObject;
        SkillModel skill = red.gameObject.AddComponent<SkillModel>();
        skill.skillBase = new SkillBase { Duration = 1 };
        NewSkillAffect instant = new NewSkillAffect { duration = 0 };
        skill.SkillAffects = new List<NewSkillAffect> { instant };
        GameObject fire = ObjectPoolManager.CreatePooled(new GameObject("Fire", typeof(ComboFire)));
        fire.GetComponent<ComboFire>().StartIssue(manager, red.gameObject, skill, new List<GameObject> { blue.gameObject });
        for (int i = 0; i < 60 && fire.activeSelf; i++)
        {
            EngineLoop.Frame(0.1f);
        }
        Assert.False(fire.activeSelf);
        Assert.True(instant.enabled);
        EngineLoop.Reset();
    }

    static ArmyManager StartCounterField(out BattleCardModel red, out BattleCardModel blue)
    {
        EngineLoop.Reset();
        LoadTables();
        ConfigSystem.Reset();
        // Kind 2, made like kind 1; kind 1 counters it by 50%, and it counters no one.
        var kinds = (Dictionary<string, object>)DataService.LocalJson["army_kind.json"];
        kinds["2"] = kinds["1"];
        DataService.LocalJson["army_restrain.json"] = EDJson.Json.Deserialize("""{"1": {"1": "0", "2": "50"}, "2": {"1": "0", "2": "0"}}""");
        LevelModel level = new LevelModel();
        level.battleType = LevelModel.BattleType.LeiTai;
        level.Name = "Test";
        level.cityInfo.city_hp = 1000;
        level.BattleEnv = new BattleEnvModel { Win_Kill = 65535, BattleScene = BattleEnvModel.BattleSceneType.Map_jjc };
        BattleCardInfo blueCard = Card(2, CardFaction.Blue, 2, 400, 30);
        blueCard.ChildArmyKind = 2;
        blueCard.attackRange = 10f;
        level.listCardInfos.Add(Card(1, CardFaction.Red, 2, 400, 30));
        level.listCardInfos.Add(blueCard);
        LevelModel.CurrentLevel = level;
        RoleData.Own().playerBattle = new PlayerBattleModel();
        RoleData.Own().playerBattle.city_hp = 1000;
        FillCardPrefabs();
        LoadBattleScene(level.BattleEnv.BattleScene.ToString());
        ArmyManager manager = BattleFieldController.inst.Manager;
        for (int i = 0; i < 50 && manager.GetAllArmies().Count < 2; i++)
        {
            EngineLoop.Frame(0.1f);
        }
        red = manager.GetArmiesByFacion(CardFaction.Red).Single().GetComponent<BattleCardModel>();
        blue = manager.GetArmiesByFacion(CardFaction.Blue).Single().GetComponent<BattleCardModel>();
        return manager;
    }

    static BattleCardInfo Card(int pcId, CardFaction faction, int column, int hp, int strength)
    {
        return new BattleCardInfo
        {
            pcId = pcId, cardId = 1001, faction = faction, name = "Card" + pcId, level = 1, rarity = 1,
            strength = strength, intelligence = strength, maxHealthPoint = hp, healthPoint = hp,
            agile = 1f, moveSpeed = 5f, normalVeloctiy = 5f, attackRange = 3f, hitRate = 100f,
            critRate = 0f, critPer = 1.5f, coordinary = new Vector2(column, 0), aiType = AiType.BaseAI,
            kindBig = CardKindBig.Foot, ChildArmyKind = 1, faceIcon = "face.jpg", figureImage = "figure.jpg",
            ListPassiveSkills = new List<PassiveSkillModel>(), StyleOfAdmission = AdmissionStyle.Normal,
        };
    }

    static void LoadTables()
    {
        DataService.LocalJson.Clear();
        string config = "";
        foreach (string pair in new[] { "battle_time:90", "FieldMaxX:60", "FieldMinX:-60", "FieldMaxZ:60", "FieldMinZ:-60",
            "RedOriginalPositionZ:-20", "BlueOriginalPositionZ:20", "Hit_change_rate:50", "WidthLimit:40", "CenterOffset:0",
            "isShowVipRelated:0", "card_id_material:0", "army_camp_restrain:0" })
        {
            string[] kv = pair.Split(':');
            config += (config == "" ? "" : ",") + "\"" + kv[0] + "\":{\"param1\":\"" + kv[1] + "\"}";
        }
        DataService.LocalJson["config.json"] = EDJson.Json.Deserialize("{" + config + "}");
        DataService.LocalJson["battle_card.json"] = EDJson.Json.Deserialize(
            """{"1001": ["role", "role_mat", "0", "0", "0", "0", "0", "idle", "run", "attack", "dead", "repel", "victory", "issue", "0"]}""");
        DataService.LocalJson["army_restrain.json"] = EDJson.Json.Deserialize("""{"1": {"1": "100"}}""");
        DataService.LocalJson["army_kind.json"] = EDJson.Json.Deserialize(
            """
            {"1": {"army_kind_parent_": "2", "max_lv_": "10", "army_kind_name_": "Foot", "army_kind_forward_": "0", "grade": "1",
                   "camp": "0", "special_res": "0", "price_soul": "0", "price_yuanbao": "0", "img_": "foot", "begin_p_": "(0,0,0)",
                   "end_p_": "(0,0,0)", "path_model": "ModelPrefabs/foot", "path_mat": "foot_#", "path_mat_horse": "0",
                   "anim_idle": "idle", "anim_run": "run", "anim_atk": "attack", "anim_die": "dead", "anim_rep": "repel",
                   "anim_win": "victory", "sound": "", "need_army_point": "0"}}
            """);
    }

    // What the card prefabs held in the inspector: a 3x3 phalanx, a faction marker and sprite
    // per CardFaction, sounds per army kind, a colour per rarity.
    static void FillCardPrefabs()
    {
        GameObject card = Resources.Load<GameObject>("BattlePrefabs/Phalanx/Card");
        card.GetComponent<BattleCardModel>().Row = card.GetComponent<BattleCardModel>().Column = 3;
        CardView view = card.GetComponent<CardView>();
        view.Indicators = new[] { "None", "Red", "Blue" }.Select(f => Resources.Load<GameObject>("BattlePrefabs/Indicator" + f)).ToArray();
        view.AttackSounds = view.MoveSounds = view.DeadSounds = view.RepelSounds = new AudioClip[3];
        PhalanxPanel2D panel = Resources.Load<GameObject>("BattlePrefabs/Phalanx/PhalanxPanel2D").GetComponent<PhalanxPanel2D>();
        panel.PanelHpFactions = new[] { "", "hp_red", "hp_blue" };
        panel.rarityColors = new List<Color> { Color.white, Color.green, Color.blue, Color.magenta, Color.yellow };
    }

    // As LoadingDialog does once the cards are ready: forward to the level's battle map.
    static void LoadBattleScene(string scene)
    {
        FirstScene.Build();
        Object.DestroyImmediate(GameObject.Find("Init"));
        EngineLoop.LoadScene = FirstScene.Load;
        SoundSystem.GetInstance().IsEnableBackgroundMusic = false;
        App.Forward(scene);
        EngineLoop.Frame(0.1f);
        // The map held the anchor the pawns stand under; its camera plays an intro clip, whose
        // animation events release the armies.
        new GameObject("PawnAnchors").tag = "MarkObject";
        GameObject camera = GameObject.Find("Camera3D");
        camera.AddComponent<Animator>();
        EngineLoop.Frame(0.1f);
        camera.SendMessage("RaiseOnWatchBlueArmies");
        camera.SendMessage("RaiseOnWatchRedArmies");
        camera.SendMessage("RaiseOnCameraReached");
    }
}
