/*
 * Shows a stat popup for a team bonus. showTeamInfoItem keeps one shared instance: the first call
 * instantiates the prefab and raises its child depths, later calls reparent and reset it, and both
 * paths rebuild the text via Init. Init turns each non-zero army attribute and team stat into a
 * localised line, adds a passive-skill block when a skill id is set, and then resizes the
 * background from the line count. OnDestroy clears the shared instance so the next call builds a
 * fresh one.
 */
using UnityEngine;

public class BonusInfoItemCtrl : MonoBehaviour
{
    #region 单例
    /// <summary>
    /// Shared across all callers; together with goTrans it describes the one live popup.
    /// </summary>
    private static BonusInfoItemCtrl _instance = null;


    public UILabel nature;
    public GameObject bg;

    public GameObject passSkill;
    public UILabel passiveSkillName;
    public UILabel passiveSkillDesc;
    public GameObject img;

    #endregion

    void start()
    {
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Transform of the shared popup, reused when an existing instance is moved to a new parent.
    /// </summary>
    private static Transform goTrans;
    void Init(TeamBonusItemData data)
    {
        ArmyAttriModel m = data.armyAddition;

        string value = string.Empty;

        // Counts the stat lines added below; reSetGameObjectheight uses it to size the background.
        int i = 0;
        if (m.atk_speed != 0)
        {
            value += Strings._(Strings.GongSu).Replace("#", "+" + m.atk_speed + "%") + "\r\n";
            i++;
        }
        if (m.move_speed != 0)
        {
            value += Strings._(Strings.YiDong).Replace("#", "+" + m.move_speed + "%") + "\r\n";
            i++;
        }
        if (m.hit_rate != 0)
        {
            value += Strings._(Strings.MingZhong).Replace("#", "+" + m.hit_rate) + "\r\n";
            i++;
        }
        if (m.critical_rate != 0)
        {
            value += Strings._(Strings.BaoJi).Replace("#", "+" + m.critical_rate) + "\r\n";
            i++;
        }
        if (m.critical_per != 0)
        {
            // critical_per is multiplied by 100 for display, so 0.15 shows as +15%.
            value += Strings._(Strings.BaoJiPer).Replace("#", "+" + (m.critical_per * 100) + "%") + "\r\n";
            i++;
        }
        if (m.hide_rate != 0)
        {
            value += Strings._(Strings.ShanBi).Replace("#", "+" + m.hide_rate) + "\r\n";
            i++;
        }
        if (m.tenacity != 0)
        {
            value += Strings._(Strings.RenXing).Replace("#", "+" + m.tenacity) + "\r\n";
            i++;
        }
        if (m.armor != 0)
        {
            value += Strings._(Strings.HuJia).Replace("#", "+" + m.armor) + "\r\n";
            i++;
        }
        if (m.skill_armor != 0)
        {
            value += Strings._(Strings.SkillHuJia).Replace("#", "+" + m.skill_armor) + "\r\n";
            i++;
        }
        if (m.atk_distance != 0)
        {
            value += Strings._(Strings.GongJiFanWei).Replace("#", "+" + m.atk_distance + "%") + "\r\n";
            i++;
        }
        
        if (data.force != 0)
        {
            // These four team stats are wrapped in NGUI colour tags, and the line break sits
            // inside the replacement text.
            value += Strings._(Strings.Force).Replace("#", "[FFF592]+" + data.force + "%[-]\r\n");
            i++;
        }
        if (data.intell != 0)
        {
            value += Strings._(Strings.Intell).Replace("#", "[FFF592]+" + data.intell + "%[-]\r\n");
            i++;
        }
        if (data.hp != 0)
        {
            value += Strings._(Strings.Hp).Replace("#", "[FFF592]+" + data.hp + "%[-]\r\n");
            i++;
        }
        if (data.subCd != 0)
        {
            // Cooldown reduction is shown with a minus sign rather than a plus.
            value += Strings._(Strings.subCd).Replace("#", "[FFF592]-" + data.subCd + "%[-]\r\n");
            i++;
        }

        if (m.armor_chuantou != 0)
        {
            value += Strings._(Strings.ArmorChuantou).Replace("#", "[FFF592]+" + m.armor_chuantou + "[-]\r\n");
            i++;
        }
        if (m.skill_chuantou != 0)
        {
            value += Strings._(Strings.SkillChuantou).Replace("#", "[FFF592]+" + m.skill_chuantou + "[-]\r\n");
            i++;
        }

		// The last stat line's trailing break is dropped so the label does not end in a blank
		// line.
		if (value.EndsWith ("\r\n"))
		{
			value = value.Substring(0, value.LastIndexOf("\r\n"));
		}

        int count = 0;
        if (m.psid != 0)
        {
            count++;
            // With a passive skill, two breaks are appended after the stats and count becomes 1
            // for the height calculation.
            value += "\r\n\r\n";
            PassiveSkillModel psm = new PassiveSkillModel(m.psid, m.pslv);
            passiveSkillName.text = psm.BaseModel.Name;
            passiveSkillDesc.text = psm.Describe;
            TextureLoader.BeginLoad(img, "SkillIcons/" + psm.BaseModel.sIcon + ".jpg", null);

            passSkill.SetActive(true);
        }
        else
        {
            passSkill.SetActive(false);
        }

        this.nature.text = value;
        reSetGameObjectheight(i, count);
    }

    private void reSetGameObjectheight(int i, int count)
    {
        // Height in scale units: with no skill it is (i - 1) * 22 + 35, so 3 lines give 79; with a
        // skill it is i * 22 + count * 55, so 3 lines give 121.
        if (count == 0)
        {
            bg.transform.localScale = new Vector3(bg.transform.localScale.x, (i - 1) * 22 + 35, 1);
        }
        else
        {
            bg.transform.localScale = new Vector3(bg.transform.localScale.x, (i) * 22 + count * 55, 1);
        }
    }

    void OnCloseInfo()
    {
        Destroy(gameObject);
    }

    public static BonusInfoItemCtrl showTeamInfoItem(TeamBonusItemData data, Transform parent,int addDepth)
    {

        if (_instance == null)
        {
            GameObject prefab = Instantiate(Resources.Load("BattlePrefabs/TeamBonusPre/BonusInfoItem")) as GameObject;
            goTrans = prefab.transform;
            goTrans.parent = parent;
            Common.AddDepthOfChilds(prefab, addDepth);
            goTrans.localPosition = Vector3.zero;
            goTrans.localScale = Vector3.one;
            _instance = prefab.GetComponent<BonusInfoItemCtrl>();
            _instance.Init(data);
        }
        else
        {
            goTrans.parent = parent;
            goTrans.localPosition = Vector3.zero;
            goTrans.localScale = Vector3.one;
            _instance.Init(data);
        }

        

        return _instance;
    }
}
