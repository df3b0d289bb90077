/*
 * Builds a card filter panel and turns the filter choices into a filtered, ordered card list. Show
 * instantiates the panel prefab under a parent and calls init, which builds five filter groups and
 * spawns one big button per group, passing this controller and FilterResult as the callback.
 * FilterResult reads its source list from the static onBeforFilterResult delegate. It narrows the
 * list by rarity, kind, job and country, orders it by diffreneValue through CardOrder, and hands
 * the result to the static onFilterResult delegate.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Visual;

/// <summary>
/// One filter group: its id, an integer value and the localized labels of its options.
/// </summary>
public class CardFilter
{
	public int id;
	public int filterValue;
	public List<string> childLabels;
	public CardFilter(int id, int filterValue, List<string> childLabels)
	{
		this.id = id;
		this.filterValue = filterValue;
		this.childLabels = childLabels;
	}
}
public class CardFilterNewCtrl : MonoBehaviour
{
	public Transform btnParent;
	public List<CardFilter> cardFilter;
	/// <summary>
	/// Ordering key, cast to SORTWAY in FilterResult, so its numeric values must line up with that
	/// enum.
	/// </summary>
	public CardFilterSmallFilterDifferentValue diffreneValue = CardFilterSmallFilterDifferentValue.ZhanDouli;
	public CardFilterSmallFilterRarity rarity = CardFilterSmallFilterRarity.None;
	public CardFilterSmallFilterKind kind = CardFilterSmallFilterKind.None;
	public CardFilterSmallFilterJob job = CardFilterSmallFilterJob.None;
	public CardFilterSmallFilterCountry country = CardFilterSmallFilterCountry.None;

	public delegate void OnFilterResult(List<CardModel> resultList);
	/// <summary>
	/// Static delegates are shared by every panel instance, so whichever panel runs FilterResult
	/// reports to the same listener.
	/// </summary>
	public static OnFilterResult onFilterResult;

	public delegate List<CardModel> OnBeforFilterResult();
	public static OnBeforFilterResult onBeforFilterResult;
	void Start()
	{
	}

	void Update()
	{
	}


	/// <summary>
	/// Ids 1 to 5 match the (i + 1) index init passes with each group; labels are resolved through
	/// Strings._ at build time.
	/// </summary>
	void InitFilter()
	{
		cardFilter = new List<CardFilter>();
		cardFilter.Add(new CardFilter(1, 3, new List<string>() { Strings._(Strings.cardFilterDifferentValue[0], true), Strings._(Strings.cardFilterDifferentValue[1], true), Strings._(Strings.cardFilterDifferentValue[2], true), Strings._(Strings.cardFilterDifferentValue[3], true) }));
		cardFilter.Add(new CardFilter(2, 5, new List<string>() { Strings._(Strings.cardFilterRarity[0], true), Strings._(Strings.cardFilterRarity[1], true), Strings._(Strings.cardFilterRarity[2], true), Strings._(Strings.cardFilterRarity[3], true), Strings._(Strings.cardFilterRarity[4], true) }));
		cardFilter.Add(new CardFilter(3, 3, new List<string>() { Strings._(Strings.cardFilterKind[0], true), Strings._(Strings.cardFilterKind[1], true), Strings._(Strings.cardFilterKind[2], true), Strings._(Strings.cardFilterKind[3], true) }));
		cardFilter.Add(new CardFilter(4, 6, new List<string>() { Strings._(Strings.cardFilterJob[0], true), Strings._(Strings.cardFilterJob[1], true), Strings._(Strings.cardFilterJob[2], true), Strings._(Strings.cardFilterJob[3], true), Strings._(Strings.cardFilterJob[4], true), Strings._(Strings.cardFilterJob[5], true), Strings._(Strings.cardFilterJob[6], true) }));
		cardFilter.Add(new CardFilter(5, 4, new List<string>() { Strings._(Strings.cardFilterCountry[0], true), Strings._(Strings.cardFilterCountry[1], true), Strings._(Strings.cardFilterCountry[2], true), Strings._(Strings.cardFilterCountry[3], true), Strings._(Strings.cardFilterCountry[4], true) }));
	}

	public static void Show(Vector3 localPos, Transform parent)
	{
		var fill = Instantiate(Resources.Load("ScenePrefabs/Cardfilter/CardFilterNew")) as GameObject;
		Transform fillTransform = fill.transform;
		// Parent is assigned before the local position and scale, so both are taken relative to
		// the given parent.
		fillTransform.parent = parent;
		fillTransform.localPosition = localPos;
		fillTransform.localScale = Vector3.one;
		fill.GetComponent<CardFilterNewCtrl>().init();
	}

	void init()
	{
		InitFilter();
		for (int i = 0; i < cardFilter.Count; i++)
		{
			// For example i = 2 passes index 3 together with the kind group, whose id is also 3.
			FilterBigBtnCtrl.Show(btnParent, (i + 1), this, cardFilter[i], FilterResult);
		}
	}

	void FilterResult()
	{
		List<CardModel> resultList = new List<CardModel>();
		// With no source delegate the list stays empty, and every stage below then runs on an
		// empty list.
		if (onBeforFilterResult != null)
		{
			resultList = onBeforFilterResult();
		}
		// A None choice leaves the list as it is; any other choice passes the enum's integer value
		// to CardOrder.
		resultList = (rarity == CardFilterSmallFilterRarity.None ? resultList : CardOrder.GetCardListByRarity(resultList, (int)rarity));
		resultList = (kind == CardFilterSmallFilterKind.None ? resultList : CardOrder.GetCardListByKind(resultList, (int)kind));
		resultList = (job == CardFilterSmallFilterJob.None ? resultList : CardOrder.GetCardListByJob(resultList, (int)job));
		resultList = (country == CardFilterSmallFilterCountry.None ? resultList : CardOrder.GetCardListByCountry(resultList, (int)country));
		// Ordering runs on every call, even when no filter narrowed the list.
		resultList = CardOrder.GetCardListByDifferentValue(resultList, (SORTWAY)diffreneValue);
		if (onFilterResult != null)
		{
			onFilterResult(resultList);
		}
	}
}
