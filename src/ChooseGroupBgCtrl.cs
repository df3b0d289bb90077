/*
 * Builds a modal group picker. Show instantiates the background, then initUI adds one
 * GroupLabelCtrl per card group to the grid. Choosing a label calls the caller's callback and
 * destroys the whole picker, and clicking the background collider also destroys it. Labels call
 * RmAllCheckSprite back to clear every checkbox before a click is handled.
 */
using UnityEngine;
using System.Collections.Generic;
public class GroupData
{
    public string title;
    public int groupNum;
    public GroupData(string title,int groupNum)
    {
        this.title = title;
        this.groupNum = groupNum;
    }
}
public class ChooseGroupBgCtrl : MonoBehaviour {

    public UIGrid itemGrid;
    List<GameObject> itemGos;
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {

    }

    public static void Show(List<CardGroupModel> datas, Transform parent, int addDepth, GroupLabelCtrl.OnChoosedGroup onChooseSuccess, string layer = "3DUI")
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/cardEdit/ChooseGroupBg")) as GameObject;
        Transform trans = go.transform;
        Common.ChangeLayerTo(trans, layer);
        trans.parent = parent;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        Common.AddDepthOfChilds(go, addDepth);

        ChooseGroupBgCtrl script = go.GetComponent<ChooseGroupBgCtrl>();
        script.initUI(datas, onChooseSuccess, layer);
    }

    void initUI(List<CardGroupModel> datas, GroupLabelCtrl.OnChoosedGroup onChooseSuccess, string layer = "3DUI")
    {
        // Read before any label is added, so each label is raised above the background's deepest
        // widget.
        int maxLen = Common.GetMaxDepthOfChilds(gameObject);
        Transform transParent = itemGrid.transform;
        if (datas == null)
        {
            Debug.LogError("err: 没有获取到卡组");
            // With no group list there is nothing to pick, so the empty picker is removed at once.
            Destroy(gameObject);
            return;
        }
        itemGos = new List<GameObject>();
        for (int i = 0; i < datas.Count; i++)
        {
            GameObject go = GroupLabelCtrl.Show(datas[i], transParent, maxLen, (CardGroupModel data) =>
            {
                // The picker is destroyed after this even when no callback was given.
                if (onChooseSuccess != null)
                {
                    onChooseSuccess(data);
                }
                //销毁自己
                Destroy(gameObject);

            },this, layer);
            itemGos.Add(go);
            // Setting the flag on every iteration leaves the grid to lay out all added labels on
            // its next reposition.
            itemGrid.repositionNow = true;
        }
    }

    //child callback
    public void RmAllCheckSprite()
    {
        if (itemGos != null && itemGos.Count>0)
        {
            for (int i = 0; i < itemGos.Count; i++)
            {
                UICheckbox checkbox = itemGos[i].GetComponent<UICheckbox>();
                if (checkbox != null)
                {
                    checkbox.isChecked = false;
                }
            }
        }
        
    }
    void OnClickBgCollider()
    {
        Destroy(gameObject);
    }
}
