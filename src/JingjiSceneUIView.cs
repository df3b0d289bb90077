/*
 * Fills the scene's texts: localized tab titles and refresh time in Start, and the settlement time
 * and remaining attempts when the controller calls the setters. SetDemoLabel only logs.
 */
using UnityEngine;

public class JingjiSceneUIView : BaseUIView
{
	public GameObject rankTip;
	public UILabel rank_Time;
	public UILabel rank_LeftCount;
	public UILabel rank_NextTime;

	public UILabel currentShengwang;

	public UILabel[] checkBtnLabels;

    void Awake()
    {
       base.Awake();
    }

	void Start()
	{
		rank_NextTime.text = Strings._(Strings.telvarelJirefreshTime);
		for (int i = 0; i < checkBtnLabels.Length; i++)
		{
			// checkBtnLabels must not be longer than Strings.TelvarelJiTitle, or this indexes past its
			// end.
			checkBtnLabels[i].text = Strings._(Strings.TelvarelJiTitle[i]);
		}
	}

	void Update()
	{
	}

    public void SetDemoLabel(string s)
    {
        Debug.Log(s);
    }

    public void ActiveTip(bool activeRankTip, bool isGuard = false)
    {
		this.rankTip.SetActive(activeRankTip);
				if(isGuard)
				{
				}
    }

	public void SetRankTip(string timeToAccount, string nextTime)
	{
		// The localized template's # is replaced by the given time, for example 23:00 from the
		// controller.
		this.rank_Time.text = Strings._(Strings.TimeToSettlement).Replace("#", timeToAccount);
	}

	public void SetLeftCount(string leftCount)
	{
		// Likewise fills # with a count text such as 0/5.
		rank_LeftCount.text = Strings._(Strings.LeftCount).Replace("#", leftCount);
	}

	public void SetExchange(string shengwang)
	{

		this.currentShengwang.text = shengwang;
	}
}
