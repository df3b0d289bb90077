/*
 * Keeps the server-reported open state of each feature id in a lazily created singleton.
 * RefreshData parses a comma list into OpenData entries. HasOpen answers queries with two global
 * bypasses, and when showMsg is set it uses LevelOpenSystem battle data to tell the player which
 * chapter and level unlocks a closed feature. needGuide and ForceOpenByGuide let a guide mark a
 * feature guideOpen while the player is at its unlocking battle, leaving hasOpen untouched.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Datas;

public class OpenData
{
	public int id;
	public bool hasOpen;
	public bool guideOpen;

	public OpenData(int id,bool hasOpen,bool guideOpen)
	{
		this.id = id;
		this.hasOpen = hasOpen;
		this.guideOpen = guideOpen;
	}
}

public class OpenSystem
{
    private static OpenSystem _inst;
    private Dictionary<int, OpenData> _datas = new Dictionary<int, OpenData>();

    public static OpenSystem inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new OpenSystem();
            }
            return _inst;
        }
    }

    /// <summary>
    /// The input is read as "id,flag,id,flag", so "7,1,13,0" marks 7 open and 13 closed. Only flag
    /// 1 counts as open. Clearing first drops any guideOpen set earlier. An odd count logs an error
    /// and leaves the table empty. A duplicate id is logged, and its later pair wins.
    /// </summary>
    public void RefreshData(string paramOpen)
    {
        _datas.Clear();
        if (string.IsNullOrEmpty(paramOpen)) return;

        string[] coms = paramOpen.Split(',');
        if (coms.Length % 2 == 0)
        {
            for (int i = 0; i < coms.Length; i += 2)
            {
                int id = int.Parse(coms[i]);
                bool hasOpen = int.Parse(coms[i+1]) == 1;
                OpenData data = new OpenData(id, hasOpen, false);
				if(_datas.ContainsKey(id))
				{
					Debug.LogError ("err! _datas.ContainsKey(id)");
				}
                _datas[id] = data;
            }
        }
        else
        {
            Debug.LogError("err! coms.Length%3 == 0");
        }
    }

    /// <summary>
    /// Ids not in the table count as closed. With withGuideOpen false, a guide-forced opening is
    /// ignored.
    /// </summary>
    public bool HasOpen(int id, bool showMsg, bool withGuideOpen = true)
    {
        if (App.GetInstance().ignoreLvOpen) return true;
        if (!Common.IsShowVipRelated()) return true;

        bool result = false;
        if (_datas.ContainsKey(id))
        {
            if (withGuideOpen)
            {
                result = _datas[id].hasOpen || _datas[id].guideOpen;
            }
            else
            {
                result = _datas[id].hasOpen;
            }

        }

        if (!result && showMsg)
        {
            BattleOpenData battleData = LevelOpenSystem.GetBattleOpenData(id);
            if (battleData != null)
            {
                // Only the last two digits of levelId are shown. For example, chapter 3 and
                // levelId 305 put 3 in place of '#' and 5 in place of '@'.
                int open = battleData.levelId % 100;
                string msg = Strings._(Strings.OpenWithChapterLevel).Replace("#", "" + battleData.chapterId);
                msg = msg.Replace("@", "" + open);
                AlertManager.ShowMini(msg);
            }
        }

        return result;
    }

    /// <summary>
    /// True only when the feature is not server-open (guideOpen is ignored here) and the given
    /// chapter and level both equal the feature's battle data.
    /// </summary>
    public bool needGuide(int id, int chapterId, int levelId)
    {
        if (!Common.IsShowVipRelated()) return false;

        BattleOpenData battleData = LevelOpenSystem.GetBattleOpenData(id);
        if (battleData == null) return false;

        bool result = false;
        if (false == HasOpen(id, false, false)
            && chapterId == battleData.chapterId
            && levelId == battleData.levelId)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// The entry is created when absent. Its guideOpen lasts until the next RefreshData clears the
    /// table.
    /// </summary>
    public void ForceOpenByGuide(int id, int chapterId, int levelId)
    {
        if (needGuide(id, chapterId, levelId))
        {
            if (_datas.ContainsKey(id))
            {
                _datas[id].guideOpen = true;
            }
            else
            {
                _datas[id] = new OpenData(id, false, true);
            }
        }
    }
}
