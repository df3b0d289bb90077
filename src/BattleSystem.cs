/*
 * Holds battle display settings as static properties persisted through Cookie. Each getter reads
 * its stored string and falls back to a default when nothing is stored.
 */
using UnityEngine;
using BattleLogic;

/// <summary>
/// 作为战斗管理者，全局的业务服务，也可以把一些UI的展示逻辑添加在里面
/// 战斗相关的设置参数也保存在这里，一并保存
/// </summary>
public class BattleSystem : MonoBehaviour
{
    #region 设置项目

    // 视角情况
    public enum ViewPoint // 视角情况
    {
        FuShi, // 旧版，玩家为AI的后方视觉
        CeShi, // 新版，玩家为AI的侧向视角
    }
    /// <summary>
    /// Stored as the enum's integer value. With nothing stored, the side view CeShi is used.
    /// </summary>
    public static ViewPoint viewPoint
    {
        get
        {
            if (Cookie.Exist("ViewPoint", true))
            {
                string strViewPoint = Cookie.Get("ViewPoint", true);
                // A stored value that is not an integer makes int.Parse throw.
                return (ViewPoint)int.Parse(strViewPoint);
            }
            return ViewPoint.CeShi;
        }
        set
        {
            int vp = (int)value;
            Cookie.Set("ViewPoint", vp.ToString(), true);
        }
    }

    public static bool GameEffectCtrl
    {
        get
        {
            if (Cookie.Exist("GameEffectCtrl", true))
            {
                string strGameEffectCtrl = Cookie.Get("GameEffectCtrl", true);
                return bool.Parse(strGameEffectCtrl);
            }
            // Defaults to true until a value has been saved. The stored form is bool.ToString,
            // which bool.Parse reads back.
            return true;
        }
        set
        {
            bool gameEffectCtrl = value;
            Cookie.Set("GameEffectCtrl", gameEffectCtrl.ToString(), true);
        }
    }

    public static bool SkillPause
    {
        get
        {
            if (Cookie.Exist("SkillPause", true))
            {
                string strSkillPause = Cookie.Get("SkillPause", true);
                return bool.Parse(strSkillPause);
            }
            // Defaults to false when nothing is stored.
            return false;
        }
        set
        {
            bool skillPause = value;
            Cookie.Set("SkillPause", skillPause.ToString(), true);
        }
    }
    #endregion
}
