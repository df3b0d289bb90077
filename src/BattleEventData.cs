/*
 * Holds one battle event as a trigger with its parameter, an event with its parameter, and a list
 * of dialogue entries that the constructor parses from a story string. Each entry is spoken either
 * by the player's own role or by a monster found among the current level's environment cards.
 * Building one therefore needs RoleData.Own() and LevelModel.CurrentLevel to be usable at that
 * moment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleEventData
{
    public int id;
    public BattleEventTrigger mTrigger;
    public string mTriggerParam;

    public BattleEvent mEvent;
    public string mEventParam;

    public List<StoryBattleData> listStories = new List<StoryBattleData>();

    public BattleEventData(int id, BattleEventTrigger trigger_, string triggerParam, BattleEvent event_, string eventParam, string storyParam)
    {
        Debug.Log("此战斗事件基本数据： " + id + "," + trigger_ + "," + triggerParam + "," + event_ + "," + eventParam + "," + storyParam);

        this.id = id;
        this.mTrigger = trigger_;
        this.mTriggerParam = triggerParam;

        this.mEvent = event_;
        this.mEventParam = eventParam;

        listStories.Clear();
        // A null, empty or "0" story string leaves listStories empty. Otherwise entries are split
        // on ';' and each is 'monster:info' or 'monster:storyId:info'. For example,
        // "0:hi;1002:s1:go" gives a self line with no story id, plus an enemy line with story id
        // "s1" if a card with monsterId 1002 exists. A non-numeric monster part makes int.Parse
        // throw out of the constructor.
        if (!string.IsNullOrEmpty(storyParam) && storyParam != "0")
        {
            string[] storyNodes = storyParam.Split(new char[] { ';' });
            for (int i = 0; i < storyNodes.Length; i++)
            {
                storyNodes[i] = storyNodes[i].Trim();
                // Blank pieces, such as the one after a trailing ';', are skipped.
                if (string.IsNullOrEmpty(storyNodes[i]))
                    continue;
                int mstId = 0;
                string storyId = string.Empty;
                string storyInfo = string.Empty;
                string[] storyInfos = storyNodes[i].Split(new char[] { ':' });
                if (storyInfos.Length == 2)
                {
                    mstId = int.Parse(storyInfos[0]);
                    storyInfo = storyInfos[1];
                }
                else if (storyInfos.Length == 3)
                {
                    mstId = int.Parse(storyInfos[0]);
                    storyId = storyInfos[1];
                    storyInfo = storyInfos[2];
                }
                else
                {
                    // Any other count of ':' parts is logged, and because storyInfo stays empty it
                    // produces no entry.
                    Debug.LogError("err:" + storyNodes[i]);
                }
                StoryBattleData storyInfoTemp = null;
                if (!string.IsNullOrEmpty(storyInfo))
                {
                    // Monster id 0 marks a line spoken by the player, using the own role's face id
                    // and nickname.
                    if (mstId == 0)
                    {
                        storyInfoTemp = StoryBattleData.CreateStoryDataForSelf(storyInfo, RoleData.Own().FaceId, RoleData.Own().NickName, StoryBattleData.BattleTime.BattleEvent,storyId);
                    }
                    else
                    {
                        CardModel enemyModel = null;
                        LevelModel levelModel = LevelModel.CurrentLevel;
                        List<CardModel> models = levelModel.BattleEnv.allEnvironmentCard;
                        // The first environment card whose monsterId matches supplies the
                        // speaker's face image and name. An id with no match is logged and its
                        // line dropped.
                        for (int j = 0; j < models.Count; j++)
                        {
                            if (models[j].monsterId == mstId)
                            {
                                enemyModel = models[j];
                                break;
                            }
                        }
                        if (enemyModel != null)
                        {
                            storyInfoTemp = StoryBattleData.CreateStoryDataForEnemy(storyInfo, enemyModel.face_image, enemyModel.name, StoryBattleData.BattleTime.BattleEvent,storyId);
                        }
                        else
                        {
                            Debug.LogError("ERROR! 没找到敌方此怪物ID，忽略此对话！怪物ID：" + mstId);
                        }
                    }
                }
                if (storyInfoTemp != null)
                {
                    listStories.Add(storyInfoTemp);
                }
            }
            Debug.Log("此战斗事件对话个数：" + listStories.Count);
        }
    }
}
