/*
 * Builds the list of expedition targets on Start from the session entry shiliXD_taoFaData, which
 * carries the level, the name and an enemy_info map. One item is created per enemy. When the
 * session flag IsTaofaBattle is true, a coroutine waits for full-screen loading to finish and then
 * opens the city view at that level. Without the session entry only the explanation label is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShiLiXD_ChooseTaoFaMemberCtrl : MonoBehaviour 
{
    public UILabel ShiLiName;
    public UILabel ShiLiLv;
    public UILabel Explation;
    public Transform AnchorTrans;
    private List<TaoFaMemberData> _curMemberDataList = new List<TaoFaMemberData>();
    private int _shiLiLv;

    void Start()
    {
        InitUI();
    }

    private void InitUI()
    {
        ShowLabelContent();
        GetSessionAndInit();
    }

    private void GetSessionAndInit()
    {
        if (App.Session["shiliXD_taoFaData"] != null)
        {
            Dictionary<string, object> shiliData = App.Session["shiliXD_taoFaData"] as Dictionary<string, object>;
            // The level must be parsed before GetTaoFaMemberData, which copies it into each
            // member.
            _shiLiLv = int.Parse(shiliData["groups_level"].ToString());
            ShiLiName.text = shiliData["shili_name"].ToString() + " LV" + _shiLiLv;
            _curMemberDataList.Clear();
            Dictionary<string, object> memberInfoDic = shiliData["enemy_info"] as Dictionary<string, object>;
            _curMemberDataList.AddRange(GetTaoFaMemberData(memberInfoDic));
            ShowMemberInfos();

            // bool.Parse needs the text True or False, in any case; other text throws.
            bool fromBattle = bool.Parse(App.Session["IsTaofaBattle"].ToString());
            if (fromBattle)
            {
                StartCoroutine(OpenTaofaCityFromBattle());
            }
        }
    }

    private void ShowLabelContent()
    {
        Explation.text = Strings._(Strings.ChooseTaoFaMemberExplation, true);
    }

    private void ShowMemberInfos()
    {
        for (int i = 0; i < _curMemberDataList.Count; i++)
        {
            ShiLiXD_TaoFaMemberItemCtrl item = ShiLiXD_TaoFaMemberItemCtrl.Show(AnchorTrans, _curMemberDataList[i]);
            item.gameObject.name = "item_" + i;
        }
    }

    private List<TaoFaMemberData> GetTaoFaMemberData(Dictionary<string,object> memberDatas)
    {
        List<TaoFaMemberData> rstData = new List<TaoFaMemberData>();
        // Keys are ignored; each value is a list of six fields in fixed order, e.g.
        // [12,0,3.5,4,1,2] gives PlayerId 12, ProtectTime 0, PosX 3.5, PosY 4, HasMember 1,
        // PossState 2.
        foreach (KeyValuePair<string, object> inData in memberDatas)
        {
            List<object> data = inData.Value as List<object>;
            int index = 0;
            TaoFaMemberData member = new TaoFaMemberData();
            member.PlayerId = int.Parse(data[index++].ToString());
            member.ProtectTime = int.Parse(data[index++].ToString());
            member.PosX = float.Parse(data[index++].ToString());
            member.PosY = float.Parse(data[index++].ToString());
            member.HasMember = int.Parse(data[index++].ToString());
            member.PossState = int.Parse(data[index++].ToString());
            member.ShiliLv = _shiLiLv;
            rstData.Add(member);
        }
        return rstData;
    }

    /// <summary>
    /// Opens the taofa city from battle.
    /// 讨伐战斗中转直接开启
    /// </summary>
    private IEnumerator OpenTaofaCityFromBattle()
    {
        // Polls every 0.1s, so the city opens at least 0.1s after Start and no sooner than loading
        // ends.
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            if (!FullLoadingCtrl.isLoading)
            {
                ShiliXD_TaoFaCityCtrl.Show(_shiLiLv);
                yield break;
            }
        }
    }
}
