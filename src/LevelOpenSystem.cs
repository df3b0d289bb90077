/*
 * Provides static lookups into t_lv_open.json, which loadDic reads lazily once and rereads only
 * after Reset. needOpenByLv decides whether a keyed feature is usable at the current role level
 * and can show a mini alert when it is not. openLv returns the required level, and
 * GetBattleOpenData parses a row's battle field into a chapter and level pair, which OpenSystem
 * uses for its unlock message and guide checks.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Datas;

public class LevelOpenSystem
{
    #region 属性
    private static Dictionary<string, object> _dicLvOpen; // 所有等级开放的系统和数据
    public static Dictionary<string, object> dicLvOpen
    {
        get
        {
            return _dicLvOpen;
        }
    }
    #endregion 属性

    // t_lv_open.json keys of the systems that callers name here rather than by number.
    public const int guanka_card_develop = 10;
    public const int guanka_card_assistant = 13;

    public static class LOpenType
    {
        public const int ninbeiI = 7;
    }

    public enum LevelOpenKey
    {
        EquipHangUp = 43,
    }

    /// <summary>
    /// The flag is cleared before the load. A null result is therefore not retried until Reset, and
    /// in the meantime callers treat every key as open.
    /// </summary>
    static bool firstLoadDic = true;
    private static void loadDic()
    {
        if (firstLoadDic)
        {
            firstLoadDic = false;
            _dicLvOpen = DataService.GetData("t_lv_open.json") as Dictionary<string, object>; // 所有等级开放的系统和数据
        }
    }
    public static void Reset()
    {
        firstLoadDic = true;
    }

    public static bool needOpenByLv(int type, bool showTip = true, string tips = null, bool isShowNoOpenTip = true)
    {
        // The "not open" tip shows only when both isShowNoOpenTip and showTip are true.
        if(isShowNoOpenTip)
            isShowNoOpenTip = showTip;

        // Checks run in this order: the ignoreLvOpen bypass, a missing table, a missing key (all
        // three return true), lv 0 (never open), the IsShowVipRelated bypass, and finally the
        // level comparison.
        if (App.GetInstance() == null || App.GetInstance().ignoreLvOpen)
        {
            return true;
        }

        loadDic();
        if (null == _dicLvOpen)
        {
            return true;
        }

        String key = type.ToString();
        if (_dicLvOpen.ContainsKey(key))
        {
			Debug.Log("levelopen key:"+key);
            Dictionary<string, object> dic = _dicLvOpen[key] as Dictionary<string, object>;
            int lv = int.Parse(dic["lv"].ToString());
            // A level of 0 in the table marks the feature as closed at any level.
            if (lv == 0)
            {
                if (isShowNoOpenTip)
                {
                    AlertManager.ShowMini(Strings._(Strings.NoOpen));
                }

                return false;
            }

            if (!Common.IsShowVipRelated()) return true;
            if (RoleData.Own().Lv < lv)
            {
                string tipText = tips != null ? tips : Strings._(Strings.OpenNeedLv);
                if (showTip)
                {
                    // '#' in the tip is replaced by the required level. For example, lv 20 turns
                    // "Lv #" into "Lv 20".
                    AlertManager.ShowMini(tipText.Replace("#", lv.ToString()));
                }
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Returns -1 when the table or key is missing, and also when lv &gt; 0 while IsShowVipRelated
    /// is false. Otherwise it returns the table level, including 0.
    /// </summary>
    public static int openLv(int type)
    {
        loadDic();
        if (null == _dicLvOpen)
        {
            return -1;
        }

        String key = type.ToString();
        if (_dicLvOpen.ContainsKey(key))
        {
            Dictionary<string, object> dic = _dicLvOpen[key] as Dictionary<string, object>;
            int lv = int.Parse(dic["lv"].ToString());
            if (lv > 0)
            {
                if (!Common.IsShowVipRelated()) return -1;
            }
            return lv;
        }
        return -1;
    }

    public static BattleOpenData GetBattleOpenData(int type)
    {
        loadDic();
        if (null == _dicLvOpen)
        {
            return null;
        }

        String key = type.ToString();
        if (_dicLvOpen.ContainsKey(key))
        {
            Dictionary<string, object> dic = _dicLvOpen[key] as Dictionary<string, object>;
            // The battle field has the form "chapter;level", so "3;305" yields chapter 3 and level
            // 305. An empty value, or one without exactly one ';', returns null. Non-numeric parts
            // make int.Parse throw.
            string battle = dic["battle"].ToString();
            if (string.IsNullOrEmpty(battle))
            {
                return null;
            }

            string[] coms = battle.Split(';');
            if (coms.Length != 2)
            {
                return null;
            }
            int chapter = int.Parse(coms[0]);
            int level = int.Parse(coms[1]);

            return new BattleOpenData(chapter, level);
        }
        return null;
    }
}

public class BattleOpenData
{
    public int chapterId;
    public int levelId;

    public BattleOpenData(int chapterId, int levelId)
    {
        this.chapterId = chapterId;
        this.levelId = levelId;
    }
}
