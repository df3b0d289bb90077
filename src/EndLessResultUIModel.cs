/*
 * Builds the data behind the endless-mode doors. The static Init picks a difficulty tier of 3, 4
 * or 5 from the player level and two configured thresholds. GetEndLessModel then reads the server
 * reply, pairs each reward factor with a card set and a level by position, and creates one child
 * model per door. Each child scales its monster cards and city stats by the player's endless
 * progress and its factor, then names the level. The same class is both the screen model and the
 * per-door type.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndLessResultUIModel : BaseUIModel
{
    private static int _endlessPlayerCount = 0;
    private List<EndLessResultUIModel> _lstEndlessModel;
    private List<CardModel> _lstCardModel;
    private RoleData _enemyPlayer;
    private float[] _f;
    private string _imageName;
    public LevelModel level;
    static int lvYK;
    static int lvKL;

    public static int EndLessPlayerCount
    {
        get
        {
            return _endlessPlayerCount;
        }
        set
        {
            _endlessPlayerCount = value;
        }
    }

    public string ImageName
    {
        get
        {
            return _imageName;
        }
        set
        {
            _imageName = value;
        }
    }

    public float[] F
    {
        get
        {
            return _f;
        }
        set
        {
            _f = value;
        }
    }

    public RoleData EnemyPlayer
    {
        get
        {
            return _enemyPlayer;
        }

        set
        {
            _enemyPlayer = value;
        }
    }

    public List<CardModel> LstCardModel
    {
        get
        {
            return _lstCardModel;
        }

        set
        {
            _lstCardModel = value;
        }
    }

    public List<EndLessResultUIModel> LstEndLessModel
    {
        get
        {
            return _lstEndlessModel;
        }

        set
        {
            _lstEndlessModel = value;
        }
    }

    private EndLessResultUIView View
    {
        get
        {
            return (EndLessResultUIView)GetView();
        }
    }

    private string _demoStr;

    public string DemoStr
    {
        get
        {
            return _demoStr;
        }
        set
        {
            _demoStr = value;
            View.SetDemoLabel(_demoStr);
        }
    }

    /// <summary>
    /// With thresholds of 30 and 50, a level 29 player gets 3, levels 30 to 49 get 4, and level 50
    /// or more gets 5.
    /// </summary>
    public static void Init()
    {
        RoleData player = RoleData.Own();

        lvYK = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endlessModellv").ToString());
        lvKL = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endlessModellv", 1).ToString());

        if (player.Lv < lvYK)
        {
            _endlessPlayerCount = 3;
        }
        else if (player.Lv < lvKL)
        {
            _endlessPlayerCount = 4;
        }
        else
        {
            _endlessPlayerCount = 5;
        }
    }

    public EndLessResultUIModel(float factor, List<object> lsCards, LevelModel level)
    {
        _lstCardModel = CardSystem.GetInstance().GetEndLessCardGroup(lsCards);
        string mCardFaceImage = string.Empty;

        int endless_count = RoleData.Own().endlessLevelCount;
        foreach (CardModel cm in _lstCardModel)
        {
            if (cm == null)
                continue;
            // Bonuses are truncated percentages of the base stats: hp 1000, endless_count 4 and
            // factor 5 give 1000 * 4 * 5 / 100 = 200 extra hp.
            cm.addHpByEndlessForMonster = (int)(cm.hp * endless_count * factor / 100);
            cm.addForceByEndlessForMonster = (int)(cm.force * endless_count * factor / 100);
            cm.addIntellByEndlessForMonster = (int)(cm.intell * endless_count * factor / 100);

            // The active skill level is raised by one and capped at 100.
            int active_skill_lv = cm.active_skill_lv;
            active_skill_lv += 1;
            if (active_skill_lv > 100)
                active_skill_lv = 100;
            cm.active_skill_lv = active_skill_lv;
            // The first non-null card with a non-empty figure image supplies the door's image
            // name; an empty name means the door gets no image.
            if (mCardFaceImage == string.Empty)
            {
                mCardFaceImage = cm.figure_image;
            }
        }
        _imageName = mCardFaceImage;
        SetCityInfo(factor, level, endless_count);
    }

    private void SetCityInfo(float factor, LevelModel level, int endless_count)
    {
        // City hp and attack scale by 1 + endless_count * factor / 100: 2000 hp with count 4 and
        // factor 5 becomes 2000 * 1.2 = 2400. The LevelModel passed in is changed in place.
        level.cityInfo.city_hp = (int)(level.cityInfo.city_hp * (1 + endless_count * factor / 100));
        level.cityInfo.city_attack = (int)(level.cityInfo.city_attack * (1 + endless_count * factor / 100));
        string name = string.Empty;
        switch (_endlessPlayerCount)
        {
            case 3:
                name = Strings._(Strings.YiBan);
                break;
            case 4:
                name = Strings._(Strings.KunNan);
                break;
            case 5:
                name = Strings._(Strings.LianYu);
                break;
        }
        // The name starts with the tier label, which is empty for a tier other than 3 to 5, and
        // shows the next level number, endless_count + 1.
        level.Name = name + Strings._(Strings.TypeDi) + (endless_count + 1) + Strings._(Strings.Guan);
        this.level = level;
    }
    public void GetEndLessModel(Dictionary<string, object> dicRst)
    {

        List<LevelModel> lstLevelsModel = EndLessLevelModel.GetEndLessLevelModel();

        _lstEndlessModel = new List<EndLessResultUIModel>();
        List<object> lstF = new List<object>();
        List<List<object>> lstCardCombination = new List<List<object>>();

        // Each reply entry adds one card combination, built by wrapping the first element of each
        // level_info item in brackets and parsing it as a JSON array. f is overwritten per entry,
        // so only the last entry's factors are used.
        foreach (string s in dicRst.Keys)
        {
            Dictionary<string, object> dicAll = dicRst[s] as Dictionary<string, object>;
            //卡牌
            List<object> lstAll = new List<object>();
            List<object> lstCard = dicAll["level_info"] as List<object>;
            for (int i = 0; i < lstCard.Count; i++)
            {
                List<object> lstObj = lstCard[i] as List<object>;
                List<object> lstObjDes = EDJson.Json.Deserialize("[" + lstObj[0].ToString() + "]") as List<object>;
                lstAll.Add(lstObjDes);
            }
            lstCardCombination.Add(lstAll);
            lstF = dicAll["f"] as List<object>;
        }

        //奖励系数
        _f = new float[lstF.Count];
        // Door i uses factor i, the i-th card combination in key enumeration order and the i-th
        // endless level, so the reply needs at least as many entries and levels as there are
        // factors.
        for (int i = 0; i < lstF.Count; i++)
        {
            List<object> lstRWObj = lstF[i] as List<object>;

            _f[i] = float.Parse(lstRWObj[0].ToString());

            EndLessResultUIModel modelER = new EndLessResultUIModel(_f[i], lstCardCombination[i], lstLevelsModel[i]);
            _lstEndlessModel.Add(modelER);
        }
        View.SetCardFaceImage(_lstEndlessModel);
    }

    /// <summary>
    /// Static so that the view reads it in its Init; Show must set it before calling View.Show.
    /// </summary>
    public static bool _isShowLife;
    public void Show(bool isShowLife)
    {
        _isShowLife = isShowLife;
        View.Show();
    }

    public void RefreshData()
    {
        View.RefreshData();
    }
}
