/*
 * Models the endless-mode ranking dialog. RefreshData turns the server's rank list into one child
 * model per row, each holding name, count, level, morale, vip and rewards. It then passes the
 * rebuilt list to the controller to draw. The same class serves as the dialog model and as the row
 * type, and rows are built through the private constructor. DemoStr and Show forward to the
 * attached view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EndLessRankDialogModel : BaseUIModel
{
    public List<EndLessRankDialogModel> lstEndlessRank;

    private int _rank;

    private string _nick_name;

    private int _endless_count;

    private int _lv;

    private int _vip;

    private int _shiqi;

    private List<AwardData> _reward;

    private int _type;

    private string _demoStr;

    /// <summary>
    /// Reads row positions 0, 1, 3, 4, 5 and 6; position 2 is not read, and position 6 is the
    /// reward string parsed into award previews.
    /// </summary>
    private EndLessRankDialogModel(int rank, List<object> lstRank, int type)
    {
        _rank = rank;
        _nick_name = lstRank[0].ToString();
        _endless_count = int.Parse(lstRank[1].ToString());
        _lv = int.Parse(lstRank[3].ToString());
        _shiqi = int.Parse(lstRank[4].ToString());
        _vip = int.Parse(lstRank[5].ToString());
        Debug.Log("vip" + Vip);
        _type = type;
        Debug.Log("type" + Type);

        _reward = AwardSystem.PreviewAwardsByNetString(lstRank[6].ToString(), false);
    }

    private EndLessRankDialogView View
    {
        get
        {
            return (EndLessRankDialogView)GetView();
        }
    }

    public int Type
    {
        get
        {
            return _type;
        }
    }

    public List<AwardData> ReWard
    {
        get
        {
            return _reward;
        }
    }

    public int Rank
    {
        get
        {
            return _rank;
        }
    }

    public int Level
    {
        get
        {
            return _lv;
        }
    }

    public int ShiQi
    {
        get
        {
            return _shiqi;
        }
    }

    public int Vip
    {
        get
        {
            return _vip;
        }
    }

    public string NickName
    {
        get
        {
            return _nick_name;
        }
    }

    public int EndLessCount
    {
        get
        {
            return _endless_count;
        }
    }

    public string DemoStr
    {
        get
        {
            return _demoStr;
        }
        set
        {
            _demoStr = value;
            View.SetDemoLabel(_demoStr);
        }
    }

    public void Show()
    {
        View.Show();
    }

    /// <summary>
    /// Entry 0 of the rank list is skipped and rows are numbered from 1, so the row at index 3 gets
    /// rank 3. lstEndlessRank must already be non-null, since this method clears it rather than
    /// creating it.
    /// </summary>
    public void RefreshData(Dictionary<string, object> dicRst, int type)
    {
        List<object> lstRst = dicRst["rank"] as List<object>;
        lstEndlessRank.Clear();
        for (int i = 1; i < lstRst.Count; i++)
        {
            List<object> lstRank = lstRst[i] as List<object>;

            EndLessRankDialogModel nedRank = new EndLessRankDialogModel(i, lstRank, type);
            lstEndlessRank.Add(nedRank);
        }

        CreateRank();
    }

    private void CreateRank()
    {
        EndLessRankDialogCtrl.GetInstance().CreateRank(lstEndlessRank);
    }
}
