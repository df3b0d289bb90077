/*
 * Builds a sorted list of arena season-award tiers from previewAwards and shows one item per tier
 * under the anchor grid. Start sets the three header labels and then runs init as a coroutine.
 * That coroutine parses every entry, sorts the entries by numeric key and spawns one item per
 * frame. After each item a second coroutine repositions the grid one frame later. previewAwards
 * must be assigned before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// One parsed award tier: rankNum comes from the dictionary key and every other field from the
/// nested value dictionary.
/// </summary>
public class ArenaAwardPreviewData {
    public int rankNum = 0;
    public int lv_max = 0;
    public int lv_min = 0;
    public int rankLv = 0;
    public string rankName;
    public string rankImg;
    public string awards;
    public string bgColor;
}

public class ArenaAwardPreviewCtrl : MonoBehaviour {
    private List<ArenaAwardPreviewData> _arena = new List<ArenaAwardPreviewData>();
    public Dictionary<string, object> previewAwards;
	public GameObject anchor;

    public UILabel rank;
    public UILabel rankNum;
    public UILabel awards;

    void Start()
    {
        rank.text = Strings._(Strings.ArenadT1);
        rankNum.text = Strings._(Strings.ArenadT2);
        awards.text = Strings._(Strings.ArenadT3);
        init();
        StartCoroutine(init());
	}
	
	void Update () {
	}

    IEnumerator init()
    {
        _arena.Clear();
        foreach (var data in previewAwards)
        {
            ArenaAwardPreviewData awardData = new ArenaAwardPreviewData();
            // Each key must parse as an int, and each value must be a Dictionary<string, object>
            // holding all seven fields; otherwise an exception ends the coroutine.
            awardData.rankNum = int.Parse(data.Key);
            var dic = data.Value as Dictionary<string, object>;
            awardData.lv_max = int.Parse(dic["lv_max"].ToString());
            awardData.lv_min = int.Parse(dic["lv_min"].ToString());
            awardData.rankLv = int.Parse(dic["rank_lv"].ToString());
            awardData.rankName = dic["lv_name"].ToString();
            awardData.rankImg = dic["lv_img"].ToString();
            awardData.awards = dic["season_awards"].ToString();
            awardData.bgColor = dic["awards_bgcolor"].ToString();
            _arena.Add(awardData);
        }

        //按照军衔排序
        _arena.Sort(sortByRankLv);

        // Yielding after each item spreads item creation over frames.
        for (int i = 0; i < _arena.Count; i++)
        {
            var ctrl = ArenaAwardPreviewItemCtrl.ShowItem(anchor.transform, _arena[i] ,20);
            // The reposition coroutine waits one frame before UIGrid lays out its children.
            StartCoroutine(reposition());
            yield return 0;
        }
    }

    IEnumerator reposition()
    {
        yield return 0;
        anchor.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Sorts ascending by rankNum, not rankLv; keys 3, 1, 2 end up as 1, 2, 3.
    /// </summary>
    int sortByRankLv(ArenaAwardPreviewData a, ArenaAwardPreviewData b)
    {
        return a.rankNum < b.rankNum ? -1 : a.rankNum > b.rankNum ? 1 : 0;
    }
}
