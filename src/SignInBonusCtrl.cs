/*
 * Builds the sign-in bonus list. Start loads the portrait and the tip, then InitData asks the
 * server for the sign-in state. In the reply, it turns each level's awards into a
 * SetSignInBonusData, sorts them by level, creates one SignInBonusItemCtrl row per entry and
 * scrolls the list toward the first unclaimed row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SignInBonusCtrl : MonoBehaviour {
    public GameObject people;
    public GameObject itemAnchor;
    public UIDraggablePanel dragCtrl;

    public UILabel sign_tip;

    // Use this for initialization
    void Start() {
        TextureLoader.BeginLoad(people, "Persons/person_1.png", rst => {
            if (rst.gameObject != null) {
                // The zero-length tween sets alpha to 0 at once, then the second tween fades it in
                // to 1 over 0.2 seconds.
                TweenAlpha.Begin(rst.gameObject, 0, 0);
                TweenAlpha.Begin(rst.gameObject, 0.2f, 1);
            }
        });
        sign_tip.text = Strings.@_(Strings.SignTip);
        InitData();
    }

    private static int SortByThis(SetSignInBonusData a, SetSignInBonusData b) {
        if (a.level > b.level) {
            return 1;
        }
        else if (a.level < b.level) {
            return -1;
        }
        else {
            return 0;
        }
    }

    private void InitData() {
        DataHelper.GetInstance().RequestCommon(CommonReqType.SearchSign, false, string.Empty, delegate(ushort m, ushort s, Dictionary<string, object> rst) {
            UIGrid templateGrid = itemAnchor.GetComponent<UIGrid>();
            // A sorted grid orders its children by name on Reposition. Row names zero-pad the
            // level to eight digits, so name order matches level order.
            templateGrid.sorted = true;

            List<SetSignInBonusData> dataList = new List<SetSignInBonusData>();

            int has_receive_today = int.Parse(rst["has_receive_today"].ToString());
            int today_index = int.Parse(rst["today_index"].ToString());

            // out_s_awards maps each level, as a string key, to a list whose first element is that
            // level's award dictionary; any other elements are ignored.
            Dictionary<string, object> dicRst = rst["out_s_awards"] as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> kv in dicRst) {
                SetSignInBonusData data = new SetSignInBonusData();
                int level = int.Parse(kv.Key.ToString());
                var items = kv.Value as List<object>;
                var item = items[0] as Dictionary<string, object>;
                List<AwardData> awards = AwardSystem.PreviewAwardsByNetRst(item, false, "s_awards_yl");

                bool isCanReceive;
                // With today_index 3 and has_receive_today 0, levels 1 and 2 count as received,
                // level 3 is open, and level 4 and later cannot be received yet. With
                // has_receive_today 1, level 3 is received too.
                if (level == today_index) {
                    isCanReceive = true;
                    if (has_receive_today == 0) {
                        data.hasRecevied = false;
                    }
                    else {
                        data.hasRecevied = true;
                    }
                }
                else if (level < today_index) {
                    isCanReceive = true;
                    data.hasRecevied = true;
                }
                else {
                    isCanReceive = false;
                    data.hasRecevied = false;
                }

                data.level = level;
                data.awards = awards;
                data.isCanReceive = isCanReceive;

                dataList.Add(data);
            }

            // Dictionary order is not guaranteed, so the rows are sorted by level before the
            // scroll index is worked out.
            dataList.Sort(SortByThis);

            // The index of the first unclaimed row after sorting, or -1 when every row is claimed.
            int hasReceivedCount = -1;
            for (int i = 0; i < dataList.Count; i++) {
                if (hasReceivedCount == -1 && dataList[i].hasRecevied == false) {
                    hasReceivedCount = i;
                }

                SignInBonusItemCtrl.ShowSignInBounsItem(itemAnchor.transform, dataList[i]);
            }

            templateGrid.Reposition();

            // Scrolls up by one row less than the index, so the last claimed row stays in view:
            // cellHeight 100 and index 4 move the list 300 up. Indexes 0, 1 and -1 do not move it.
            if (hasReceivedCount >= 2) { //should move the draggable; 0 1 has received
                float itemHeight = itemAnchor.GetComponent<UIGrid>().cellHeight;
                float moveLength = itemHeight * (hasReceivedCount - 1);
                Vector3 movePos = dragCtrl.transform.localPosition + new Vector3(0, moveLength, 0);
                SpringPanel.Begin(dragCtrl.gameObject, movePos, 2);
            }
        });
    }
}

public class SetSignInBonusData {
    public int level;
    public List<AwardData> awards;
    public bool hasRecevied;
    public bool isCanReceive;
}
