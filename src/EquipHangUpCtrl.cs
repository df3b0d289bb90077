/*
 * Shows the equipment hang-up dialog, with mask clicks unable to close it. Init requests every
 * task from the server, and the all_task map in the response, keyed by numeric id strings, becomes
 * one title item per task in titleGrid. Clicking a title clears contentAnchor and requests that
 * task's details, which EquipHangUpDescCtrl renders there. The title with the lowest id is then
 * ticked. On the unlock level, guide 35 steps 2, 3 and 4 are chained through finish callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipHangUpCtrl : MonoBehaviour
{
    public UILabel titleLabel;
    public UnityEngine.Transform contentAnchor;
    public UIGrid titleGrid;

    private CommonDialogFrameCtrl _frameCtrl;
    /// <summary>
    /// Maps task id to its title item. It is rebuilt on every response and used to tick the first
    /// task.
    /// </summary>
    private Dictionary<int, EquipHangUpTitleItemCtrl> _existTitleItem;


    void Awake()
    {
        titleLabel.text = Strings._(Strings.TaskListHangUp);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }



    public static EquipHangUpCtrl Show()
    {
        CommonDialogFrameCtrl commonDialogFrame = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/Fengdi/" + "EquipHangUp");
        EquipHangUpCtrl equipHangUpCtrl = commonDialogFrame.GetComponentInChildren<EquipHangUpCtrl>();
        commonDialogFrame.canClickMaskClose = false;
        equipHangUpCtrl._frameCtrl = commonDialogFrame;
        equipHangUpCtrl.Init();
        return equipHangUpCtrl;
    }

    private void Init()
    {
        this.requestAllTask();
    }

    /// <summary>
    /// 请求所有任务
    /// </summary>
    private void requestAllTask()
    {
        // The reply arrives in a callback, so the guide check below runs as soon as the request is
        // sent, not after the list is built.
        DataHelper.GetInstance().RequestCommon(CommonReqType.RequestAllEquipHangUpTask, false, string.Empty, (m, s, rst) =>
        {
            // A null reply builds nothing and leaves the list empty.
            if (rst != null)
            {

                this._existTitleItem = new Dictionary<int, EquipHangUpTitleItemCtrl>();
                List<EquipHangUpTitleData> titleDataList = new List<EquipHangUpTitleData>();
                {
                    Dictionary<string, object> all_task = rst["all_task"] as Dictionary<string, object>;
                    if (all_task != null)
                    {
                        // Tracks the smallest id, since the map's order is not relied on. For keys
                        // "7", "3", "9" it ends as 3.
                        int firstTaskId = 0;//第一个任务
                        int count = 0;
                        foreach (var kv in all_task)
                        {
                            // int.Parse throws on a key that is not numeric.
                            int id = int.Parse(kv.Key);

                            if (count == 0)
                            {
                                firstTaskId = id;
                            }
                            else
                            {
                                if (id < firstTaskId)
                                {
                                    firstTaskId = id;
                                }
                            }
                            count++;
                            Dictionary<string, object> one_task = kv.Value as Dictionary<string, object>;

                            // Every task entry must carry these fields. redpoint counts as set
                            // only when its text is exactly "1", and the others must parse as
                            // integers.
                            string name = one_task["name"].ToString();
                            bool redPoint = one_task["redpoint"].ToString() == "1";
                            int isLock = int.Parse(one_task["is_lock"].ToString());
                            int canBegin = int.Parse(one_task["can_begin"].ToString());
                            int canGetAwards = int.Parse(one_task["can_get_awards"].ToString());
                            int taskRemaintTime = int.Parse(one_task["task_remain_time"].ToString());

                            EquipHangUpTitleData td = new EquipHangUpTitleData(id, name, redPoint, isLock, canBegin, canGetAwards, taskRemaintTime);
                            titleDataList.Add(td);
                        }
                        Transform titleAnchor = this.titleGrid.transform;
                        for (int j = 0; j < titleDataList.Count; j++)
                        {
                            // Each click sends its own clickedId, so the detail request and the
                            // description panel match the title that was pressed.
                            EquipHangUpTitleItemCtrl td = EquipHangUpTitleItemCtrl.Show(titleDataList[j], titleAnchor, 200, (titleCtrl, clickedId) =>
                            {
                                Common.ClearAllOldContents(this.contentAnchor);
                                DataHelper.GetInstance().RequestCommon(CommonReqType.RequestEquipHangUpTaskInfo, false, clickedId +
                                    string.Empty, (m2, n2, rst2) =>
                                    {
                                        EquipHangUpDescCtrl.Show(rst2, clickedId, titleCtrl, this.contentAnchor, 200);
                                    });

                            });
                            _existTitleItem[titleDataList[j].id] = td;
                        }
                        this.titleGrid.Reposition();

                        // With no tasks, firstTaskId stays 0 and no item matches, so nothing is
                        // ticked.
                        if (_existTitleItem.ContainsKey(firstTaskId))
                        {
                            _existTitleItem[firstTaskId].checkBox.isChecked = true;
                        }
                        
                        
                    }
                }

            }
        });

        if (RoleData.Own().Lv == LevelOpenSystem.openLv((int)LevelOpenSystem.LevelOpenKey.EquipHangUp))
        {
            // Step 2 runs only on the exact unlock level. Its finish callback starts step 3, and
            // step 3 in turn leads to step 4.
            StoryGuideDialogCtrl.JudgeAndShowNext(35, 2, this.gameObject, null, false, false, 0, 0, OnFinishGuideStep1);
        }
    }

    private void OnFinishGuideStep1()
    {
        if (RoleData.Own().Lv == LevelOpenSystem.openLv((int)LevelOpenSystem.LevelOpenKey.EquipHangUp))
        {
            StoryGuideDialogCtrl.JudgeAndShowNext(35, 3, this.gameObject, null, false, false, 0, 0, OnFinishGuideStep2);
        }
    }
    private void OnFinishGuideStep2()
    {
        // Step 4 points at the head frame's return button. If there is no head frame, the guide is
        // interrupted instead.
        var headFrame = HeadFrameBehaviour.GetInstance();
        if (headFrame != null)
        {
            StoryGuideDialogCtrl.JudgeAndShowNextWithSide(35, 4, headFrame.goReturn, UIAnchor.Side.BottomRight);
        }
        else
        {
            StoryGuideDialogCtrl.JudgeAndInterruptGuide();
        }
    }

    void OnClickReturn()
    {
        this._frameCtrl.OnClickClose();
    }

    /// <summary>
    /// 挂机帮助开启
    /// </summary>
    void OnClickHelp()
    {
        // Opens the help for hang-up using the Anim_7 help type.
        HelpCtrl.GetInstance(false, string.Empty, (int)HelpType.Anim_7, 1, true);
    }

}
