/*
 * Static helpers that narrow or reorder a list of CardModel. Each filter walks the input in order
 * and returns a new list of the matching cards, leaving the input as it was.
 * GetCardListByDifferentValue instead sorts the given list in place and returns that same
 * instance. Its four comparers order cards by one stat, highest first, and break ties by ascending
 * cardId.
 */
using System;
using System.Collections.Generic;

public class CardOrder
{
	public static List<CardModel> GetCardListByRarity(List<CardModel> originCards, int ririty)
	{
		List<CardModel> list = new List<CardModel>();
		for (int i = 0; i < originCards.Count; i++)
		{
			CardModel cardModel = originCards[i];
			// Exact match only; if no card has this rarity, the result is an empty list.
			if (cardModel.rarity == ririty)
			{
				list.Add(cardModel);
			}
		}
		return list;
	}

	public static List<CardModel> GetCardListByCountry(List<CardModel> originCards, int country)
	{
		List<CardModel> list = new List<CardModel>();
		for (int i = 0; i < originCards.Count; i++)
		{
			CardModel cardModel = originCards[i];
			// camp is an enum, so it is cast to int before being compared with the numeric country
			// code.
			if ((int)cardModel.camp == country)
			{
				list.Add(cardModel);
			}
		}
		return list;
	}

	public static List<CardModel> GetFujiangOrFemaleCards(List<CardModel> originCards, int filter)
	{
		// The group depends on the current scene and stays null in any other scene; only filter 1
		// reads it.
		CardGroupModel groupModel = null;
		if (SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiCardGroupEdit)
		{
			ShiliGroupModel groupByNum = ShiLiCardSystem.inst.GetGroupByNum(ShiLiCardGroupEditCtrl.inst.curGroupNum);
			// In the ShiLi editor, isYuanjunView selects groupYuanjun; otherwise groupNormal is
			// used.
			groupModel = ((!ShiLiCardGroupEditCtrl.inst.isYuanjunView) ? groupByNum.groupNormal : groupByNum.groupYuanjun);
		}
		else if (SceneManager.GetInstance().CurSceneCmd == Scenes.CardGroupEdit)
		{
			groupModel = CardSystem.GetInstance().CurrentCardList;
		}
		else if (SceneManager.GetInstance().CurSceneCmd == Scenes.KuaFuCardGroupEdit)
		{
			groupModel = KuaFuCardSystem.inst.GetGroupByNum(KuaFucardGroupEditCtrl.inst.curGroupNum);
		}
		List<CardModel> list = new List<CardModel>();
		// Filter 1 keeps cards that are keys in the group's dicFujiangs, filter 2 keeps female
		// cards, and any other value returns an empty list.
		if (filter == 1)
		{
			for (int i = 0; i < originCards.Count; i++)
			{
				CardModel cardModel = originCards[i];
				if (groupModel.dicFujiangs.ContainsKey(cardModel))
				{
					list.Add(cardModel);
				}
			}
		}
		else if (filter == 2)
		{
			for (int j = 0; j < originCards.Count; j++)
			{
				CardModel cardModel2 = originCards[j];
				if (cardModel2.sex == CardSex.Woman)
				{
					list.Add(cardModel2);
				}
			}
		}
		return list;
	}

	public static List<CardModel> GetCardListByJob(List<CardModel> originCards, int job)
	{
		List<CardModel> list = new List<CardModel>();
		for (int i = 0; i < originCards.Count; i++)
		{
			CardModel cardModel = originCards[i];
			if ((int)cardModel.job == job)
			{
				list.Add(cardModel);
			}
		}
		return list;
	}

	public static List<CardModel> GetCardListByKind(List<CardModel> originCards, int kind)
	{
		List<CardModel> list = new List<CardModel>();
		for (int i = 0; i < originCards.Count; i++)
		{
			CardModel cardModel = originCards[i];
			// Matches on the broad kind from GetKindBig, cast to int.
			if ((int)cardModel.GetKindBig() == kind)
			{
				list.Add(cardModel);
			}
		}
		return list;
	}

	public static List<CardModel> GetCardListByDifferentValue(List<CardModel> originCards, SORTWAY sortway)
	{
		// Sorting mutates the caller's list; an unlisted SORTWAY returns it unchanged.
		switch (sortway)
		{
		case SORTWAY.Hp:
			originCards.Sort(SortByHP);
			break;
		case SORTWAY.At:
			originCards.Sort(SortByAT);
			break;
		case SORTWAY.It:
			originCards.Sort(SortByIT);
			break;
		case SORTWAY.Power:
			originCards.Sort(SortByPower);
			break;
		}
		return originCards;
	}

	/// <summary>
	/// A negative result puts a first. Example: (hp 50, id 3), (hp 50, id 1), (hp 80, id 2) sorts
	/// to ids 2, 1, 3.
	/// </summary>
	public static int SortByHP(CardModel a, CardModel b)
	{
		if (a.hp > b.hp)
		{
			return -1;
		}
		if (a.hp < b.hp)
		{
			return 1;
		}
		if (a.cardId > b.cardId)
		{
			return 1;
		}
		if (a.cardId < b.cardId)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Same scheme as SortByHP, keyed on intell.
	/// </summary>
	public static int SortByIT(CardModel a, CardModel b)
	{
		if (a.intell > b.intell)
		{
			return -1;
		}
		if (a.intell < b.intell)
		{
			return 1;
		}
		if (a.cardId > b.cardId)
		{
			return 1;
		}
		if (a.cardId < b.cardId)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Same scheme, keyed on force.
	/// </summary>
	public static int SortByAT(CardModel a, CardModel b)
	{
		if (a.force > b.force)
		{
			return -1;
		}
		if (a.force < b.force)
		{
			return 1;
		}
		if (a.cardId > b.cardId)
		{
			return 1;
		}
		if (a.cardId < b.cardId)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Same scheme, keyed on fightWithoutGroup.
	/// </summary>
	public static int SortByPower(CardModel a, CardModel b)
	{
		if (a.fightWithoutGroup > b.fightWithoutGroup)
		{
			return -1;
		}
		if (a.fightWithoutGroup < b.fightWithoutGroup)
		{
			return 1;
		}
		if (a.cardId > b.cardId)
		{
			return 1;
		}
		if (a.cardId < b.cardId)
		{
			return -1;
		}
		return 0;
	}
}
