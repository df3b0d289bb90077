/*
 * Keeps the rewards, story and debris data parsed from the level-info reply and leaves display to
 * CityInfoDialogView. The controller calls Show to open the view and then SetCityInfo, which fills
 * every field from the reply and finally asks the view to render. The getters return defaults
 * until SetCityInfo has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CityInfoDialogModel : BaseUIModel
{
    private string _explore_explain;
    private string _level_story;
    private string _level_tip;

    //道具奖励
    private int _gain_tongqian;
    private int _gain_soul;
    private int _gain_yuanbao;
    private int _gain_exp;
    private string _event_image;
    //卡牌奖励
    private int _gain_card_id;
    private int _gain_baoshi;
    private int _gain_debris_id;
    private int _gain_debris_num;
    private int _gain_jinnang_id;
    private int _gain_jinnang_num;

    /// <summary>
    /// Parallel lists in which lsDebris[i] pairs with lsDebrisNum[i]. Each SetCityInfo call builds
    /// them anew.
    /// </summary>
    public List<int> lsDebris;
    public List<int> lsDebrisNum;

    /// <summary>
    /// Preview awards built from random_awards and replaced on each SetCityInfo call.
    /// </summary>
    public List<AwardData> awards = new List<AwardData>();

    /// <summary>
    /// The attached view must be a CityInfoDialogView, or the cast throws.
    /// </summary>
    private CityInfoDialogView View
    {
        get { return  (CityInfoDialogView)GetView() ; }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public int GainJinnangId
    {
        get { return _gain_jinnang_id; }
    }
    public int GainJingnangNum
    {
        get { return _gain_jinnang_num; }
    }

    public int GainDebrisNum
    {
        get { return _gain_debris_num; }
    }
    public int GainDebrisId
    {
        get { return _gain_debris_id; }
    }

    public string ExploreExplain
    {
        get { return _explore_explain; }
    }
    
    public int GainCardId
    {
        get { return _gain_card_id; }
    }

    public int GainBaoShi
    {
        get { return _gain_baoshi; }
    }

    public int GainTongqian
    {
        get { return _gain_tongqian; }
    }

    public int GainSoul
    {
        get { return _gain_soul; }
    }

    public int GainExp
    {
        get { return _gain_exp; }
    }
    
    public int GainYuanbao
    {
        get { return _gain_yuanbao; }
    }

    public string LevelStory
    {
        get { return _level_story; }
    }

    public string LevelTip
    {
        get { return _level_tip; }
    }

    public string EventImage
    {
        get { return _event_image; }
    }

    //第一部展示给后台请求数据
    public void Show()
    {
        View.Show();
    }

    public void SetCityInfo(Dictionary<string, object> dic)
    {
        lsDebris = new List<int>();
        lsDebrisNum = new List<int>();
        if (dic["debris_num_var"]!=string.Empty)
        {
            string[] str_varID = dic["debris_id_var"].ToString().Split(',');
            string[] str_varNum = dic["debris_num_var"].ToString().Split(',');

            // The last split piece is skipped, so "3,7," yields ids 3 and 7. The num string needs
            // at least as many pieces as the id string.
            for (int i = 0; i < str_varID.Length - 1; i++)
            {
                lsDebris.Add(int.Parse(str_varID[i].ToString()));
                lsDebrisNum.Add(int.Parse(str_varNum[i].ToString()));
            }
        }

        // Every key read below must exist, and the numeric ones must parse as ints, or the method
        // throws before the view updates.
        _gain_card_id = int.Parse(dic["card_id"].ToString());
        _explore_explain = dic["explore_des"].ToString();
        string story = dic["level_story"].ToString();
        // The story is split as "story#tip", so "A#B" gives story A and tip B. Pieces after a
        // second '#' are ignored. Without a '#', the tip is empty.
        if (story.IndexOf("#") > -1)
        {
            string[] time = story.Split('#');
            _level_story = time[0];
            _level_tip = time[1];

        }
        else
        {
            _level_story = dic["level_story"].ToString();
            _level_tip = string.Empty;
        }
        _event_image = dic["event_image"].ToString();
        _gain_tongqian = int.Parse(dic["tongqian"].ToString());
        _gain_exp = int.Parse(dic["exp"].ToString());
        _gain_yuanbao = int.Parse(dic["yuanbao"].ToString());
        _gain_soul = int.Parse(dic["soul"].ToString());
        _gain_baoshi = int.Parse(dic["baoshi"].ToString());
        _gain_debris_id = int.Parse(dic["debris_id"].ToString());
        _gain_debris_num = int.Parse(dic["debris_num"].ToString());
        _gain_jinnang_id = int.Parse(dic["jinnang_id"].ToString());
        _gain_jinnang_num = int.Parse(dic["jinnang_num"].ToString());

        //vip掉落
        Dictionary<string, object> jsRst = dic;
        // random_awards is read as a nested dictionary and turned into preview awards under the
        // s_awards_yl key.
        Dictionary<string, object> jsData = (jsRst["random_awards"]) as Dictionary<string, object>;
		awards=AwardSystem.PreviewAwardsByNetRst(jsData, true,"s_awards_yl");

        // Rendering runs last, so the view reads fully updated fields.
        View.ShowCityInfo();
    }
}
