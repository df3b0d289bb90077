/*
 * Fetches the list of announcements and shows them as a dialog with titles on the left and one
 * entry's title and content on the right. ShowAnnouncementNew connects to the logon server, sends
 * ANNOUNCEMENT_NEW, parses rst["notice"] into AnnounceTitleItemData entries, opens the frame and
 * passes the list to showItem, which creates one AnnounceTitleItemCtrl per entry after a short
 * delay. A checked entry calls Init on this controller to replace the displayed text.
 * cbInitSuccess runs on both the reply and failure paths; cbClose runs on failure, on an entry
 * with empty content, or when the dialog is closed.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;



public class AnnouncementNewCtrl : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel descLabel;
    public UIGrid itemGrid;
    public CommonDialogFrameCtrl frameCtrl;
    CallBackVoid _cbClose;

    public UILabel titleLeft;

    void Start()
    {
        titleLeft.text = Strings._(Strings.ANounceTitle);
    }

    void Update()
    {
    }

    void OnClickClose()
    {
        // Closes the frame before running the stored callback.
        frameCtrl.OnClickClose();
        if (_cbClose != null)
        {
            _cbClose();
        }
    }

    public static void ShowAnnouncementNew(bool canMaskClose, CallBackVoid cbInitSuccess, CallBackVoid cbClose)
    {
        DataHelper.GetInstance().JudgeConnectLogonSvr(()=>{

            Dictionary<string, object> ht = new Dictionary<string, object>();
            DataHelper.GetInstance().SendDataAsync((ushort)1, (ushort)SocketCommand.ANNOUNCEMENT_NEW, ht, true, (m, s, rst) =>
            {
                if (cbInitSuccess != null)
                {
                    cbInitSuccess();
                }
                List<AnnounceTitleItemData> datas = new List<AnnounceTitleItemData>();
                // A null or empty reply only logs an error; no dialog opens and cbClose is not
                // called.
                if (rst != null && rst.Count > 0)
                {
                    Dictionary<string, object> dicNotice = rst["notice"] as Dictionary<string, object>;
                    foreach (KeyValuePair<string, object> kvp in dicNotice)
                    {
                        // Each key must be a numeric id string and each value a list of title then
                        // content; int.Parse throws on a non-numeric key, and lists of any other
                        // length are skipped.
                        int key = int.Parse(kvp.Key);
                        List<object> v = kvp.Value as List<object>;
                        if (v.Count == 2)
                        {
                            string title = v[0].ToString();
                            string content = v[1].ToString();
                            AnnounceTitleItemData itemData = new AnnounceTitleItemData(key, title, content);

                            // One entry with empty content ends the whole handler: cbClose runs
                            // and no dialog is opened, even if earlier entries were valid.
                            if (string.IsNullOrEmpty(content))
                            {
                                if (cbClose != null)
                                {
                                    cbClose();
                                }

                                return;
                            }
                            else
                            {
                                datas.Add(itemData);
                            }
                        }
                    }

                    CommonDialogFrameCtrl frameCtrl;
                    frameCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/Common/AnnouncementNew", 0.9f, 200);
                    AnnouncementNewCtrl cs = frameCtrl.GetComponentInChildren<AnnouncementNewCtrl>();
                    frameCtrl.canClickMaskClose = canMaskClose;
                    frameCtrl.playShowGradual(ShowGradual.enumDir.Vertical_TopBegin, 0.3f);
                    cs.frameCtrl = frameCtrl;
                    // The close callback is stored directly so OnClickClose can call it.
                    cs._cbClose = cbClose;

                    
                    cs.showItem(datas);

                    // The first entry in the notice dictionary's enumeration order fills the
                    // content panel; with no entries the labels keep their prefab text.
                    if (datas.Count > 0)
                    {
                        cs.descLabel.text = datas[0].content;
                        cs.titleLabel.text = datas[0].title;
                    }
                   
                }
                else
                {
                    Debug.LogError("没有配置公告！");
                }
            }, () =>
            {
                if (cbInitSuccess != null)
                {
                    cbInitSuccess();
                }

                if (cbClose != null)
                {
                    cbClose();
                }
            });
        });
    }
    void showItem(List<AnnounceTitleItemData> datas)
    {
        StartCoroutine(delayShowItems(datas));
    }

    IEnumerator delayShowItems(List<AnnounceTitleItemData> datas)
    {
        // Items are created 0.3 s after the frame starts its 0.3 s show animation; Reposition runs
        // once after all are parented so the grid lays them out together.
        yield return new WaitForSeconds(0.3f);
        for (int i = 0; i < datas.Count;i++)
        {
            // Each item's depth is raised by 200, the same value passed to
            // ShowFrameWithoutCommonBg.
            AnnounceTitleItemCtrl.Show(this, itemGrid.transform, datas[i], 200);
        }
        itemGrid.Reposition();
    }
    /// <summary>
    /// Called by title entries when checked; it also replaces the stored close callback with the
    /// one passed in.
    /// </summary>
    public void Init(string title, string content, CallBackVoid cbClose)
    {
        this._cbClose = cbClose;
        titleLabel.text = title;
        descLabel.text = content;
    }

}
