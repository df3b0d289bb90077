/*
 * Shows a sign-in dialog inside a common frame. Show creates the frame, turns off its canClose,
 * finds this controller and calls InitData. InitData requests the sign-in data, builds shared
 * state plus one entry per day award, and sorts the entries by day. initItemByDatas creates an
 * item for each entry and scrolls the panel toward the current day. The return button destroys the
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShiLiSignCtrl : MonoBehaviour
{
	public GameObject people;

	public GameObject itemAnchor;
	public UIDraggablePanel dragCtrl;

	public UILabel sign_tip;

	private CommonDialogFrameCtrl _frameCtrl;

	private void Awake()
	{
		// Runs on instantiation, before Show assigns _frameCtrl and calls InitData.
		initAwake();

	}

	void Start()
	{

	}

	void initAwake()
	{
		TextureLoader.BeginLoad(people, "Persons/person_1.png", rst =>
		{
			if (rst.gameObject != null)
			{
				TweenAlpha.Begin(rst.gameObject, 0f, 0f);
				TweenAlpha.Begin(rst.gameObject, 0.2f, 1f);
			}
		}, false, false, string.Empty);


		sign_tip.text = Strings._(Strings.ShiLiSignTip);
	}

	void Update()
	{

	}

	public static ShiLiSignCtrl Show()
	{


		CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/ShiLi/ShiLiSign", 1f, 200);
		// With the frame's canClose off, this class closes the dialog itself in OnClickReturn.
		frameCtrl.canClose = false;

		ShiLiSignCtrl ctrl = frameCtrl.GetComponentInChildren<ShiLiSignCtrl>();
		ctrl._frameCtrl = frameCtrl;
		ctrl.InitData();

		return ctrl;
	}

	/// <summary>
	/// Orders entries by ascending dayIndex, with equal days returning 0.
	/// </summary>
	private static int SortByThis(ShiLiSignItemDta a, ShiLiSignItemDta b)
	{
		if (a.dayIndex < b.dayIndex)
		{
			return -1;
		}
		else if (a.dayIndex > b.dayIndex)
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}

	void InitData()
	{
		DataHelper.GetInstance().RequestCommon(CommonReqType.RequestShiliSignData, false, string.Empty, (m, s, rst) =>
		{
			int result_out = int.Parse(rst["result_out"].ToString());
			if (result_out == 0)
			{
				List<ShiLiSignItemDta> itemDatas = new List<ShiLiSignItemDta>();

				int dayIndex = int.Parse(rst["DayIndex"].ToString());
				// Only the string "1" counts as true; any other value is false.
				bool hasSign = rst["HasSign"].ToString() == "1";
				int todaySignCount = int.Parse(rst["TodaySignCount"].ToString());
				bool getBonus = rst["GetBonus"].ToString() == "1";


				ShiLiSignCommonData commonData = new ShiLiSignCommonData(dayIndex, hasSign, todaySignCount, getBonus);

				Dictionary<string, object> detailData = rst["award"] as Dictionary<string, object>;

				foreach (var item in detailData)
				{
					int day_in_index = int.Parse(item.Key);

					List<object> delLst = item.Value as List<object>;

					// Each award value must be a two-item list of a day count and an award string.
					// Entries of any other length are logged and skipped.
					if (delLst.Count == 2)
					{
						int dayCount = int.Parse(delLst[0].ToString());
						List<AwardData> awardData = AwardSystem.PreviewAwardsByNetString(delLst[1].ToString(),false);

						ShiLiSignItemDta itemData = new ShiLiSignItemDta(day_in_index, dayCount, awardData);

						itemDatas.Add(itemData);
					}
					else
					{
						Debug.LogError("err : List Count Err " + delLst.Count);
					}
				}

				// The award dictionary's order is not relied on; sorting fixes the display order
				// by day.
				itemDatas.Sort(SortByThis);

				initItemByDatas(commonData, itemDatas);
			}
            else if (result_out == 1001)
            {
                AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailed8));
            }
		}, null, true);
	}

	void initItemByDatas(ShiLiSignCommonData commonData, List<ShiLiSignItemDta> itemDatas)
	{
		UIGrid grid = itemAnchor.GetComponent<UIGrid>();
		Transform trans = itemAnchor.transform;

		//index start 0
		int curDayIndex = -1;
		for (int i = 0; i < itemDatas.Count; i++)
		{
			ShiLiSignItemDta itemData = itemDatas[i];
			// Only the first entry matching the current day is recorded.
			if (curDayIndex == -1 && itemData.dayIndex == commonData.currdayIndex)
			{
				curDayIndex = i;
			}
			ShiliSignItemCtrl.Show(trans, commonData, itemData, 200);
		}

		grid.Reposition();

		//init location
		if (curDayIndex >= 2)
		{
			float cellH = grid.cellHeight;
			float posDistance = cellH * (curDayIndex - 1);

			Vector3 targetP = dragCtrl.transform.localPosition + new Vector3(0, posDistance, 0);

			SpringPanel.Begin(dragCtrl.gameObject, targetP, 2);
		}
	}

	void OnClickReturn()
	{
		_frameCtrl.DestoryDialog();
	}

}
