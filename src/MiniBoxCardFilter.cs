/*
 * Filters and orders a card list from a single popup of option buttons, with one filter category
 * open at a time. ShowMiniBox fills the option labels and records the category in belongs. A click
 * on an option runs FilterResult, which takes the source list from onBeforFilterResult and, in the
 * card group edit scene, moves new cards of rarity 3 or more into a front group. It then runs
 * resortCardList on each group, reverses them if needed, and sends the joined list to
 * onFilterResult. The chosen value for each category lives in the int fields and filtValue and
 * carries over between calls. belongs and filterCondition are cleared after every FilterResult.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MiniBoxCardFilter : MonoBehaviour
{
	/// <summary>
	/// Static hooks: onBeforFilterResult supplies the cards to filter, and onFilterResult receives
	/// the merged result, the clicked option's text or null, and the category.
	/// </summary>
	public delegate List<CardModel> OnBeforFilterResult();
	public static OnBeforFilterResult onBeforFilterResult;
	public delegate void OnFilterResult(List<CardModel> resultList, string labelName, NowFilter currFilter);
	public static OnFilterResult onFilterResult = null;
	
	/// <summary>
	/// Selects which stored choice exceptFilter reapplies.
	/// </summary>
	private enum ExceptFilter
	{
		Riraty = 0,
		DifferentNum=1,
		ArmyKind=2,
		Job=3,
		Country=4,
		Fujiang=5
	}
	
	/// <summary>
	/// Category the open popup edits; None sends resortCardList to the branch that reapplies every
	/// stored choice.
	/// </summary>
	public enum NowFilter
	{
		None = -1, //缺省情况下的逻辑
		
		Rarity = 0,
		DifferentValue = 1,
		ArmyKind = 2,
		Job = 3,
		Country = 4,
		Fuijang = 5
	}

	public GameObject miniBoxCardFilter;
	public GameObject miniboxBg;

	public List<GameObject> children;
		
	public GameObject BtnResort_Rarity;
	public GameObject BtnResort_DifferentValue;
	public GameObject BtnResort_Kind;
	public GameObject BtnResort_Job;
	public GameObject BtnResort_Country;
	public GameObject BtnFujiang;
	public GameObject btnAsc;
	
	public List<CardModel> _originCards;
	
	/// <summary>
	/// Text of the clicked option's "filtertext" label; resortCardList compares it with the
	/// localized option tables.
	/// </summary>
	string filterCondition;
	public NowFilter belongs = NowFilter.None;
	private static MiniBoxCardFilter _instance;

	public GameObject closeMiniBoxColider;
	
	private ResortCardList _resortUiCtrl;

	/// <summary>
	/// Stored choice per category, where -1 means no filter; _o_asc is 0 for normal order and 1 for
	/// reversed.
	/// </summary>
	int _riraty = -1;
	int _kind = -1;
	int _job = -1;
	int _country = -1;
	int _fujiang = -1;
	int _o_asc = 0;
	
	/// <summary>
	/// Key for the DifferentValue ordering. Because it starts and resets as Power, that ordering
	/// step runs unless it is set to None.
	/// </summary>
	SORTWAY filtValue = SORTWAY.Power;
	
	// 处理特殊的过滤
	List<CardModel> exceptFilter(List<CardModel> originCards, ExceptFilter riratyNum)
	{
		// Reapplies one stored choice and returns the list unchanged when that choice is -1 (or
		// filtValue is None). For _fujiang only 1 and 2 filter, so 0 also passes the list through.
		if (riratyNum == ExceptFilter.Riraty) {
			if (_riraty == -1) {
				
			} else {
				originCards = CardOrder.GetCardListByRarity(originCards, _riraty);
			}
		} else if (riratyNum == ExceptFilter.DifferentNum) {
			if (filtValue == SORTWAY.None) {
				
			} else {
				originCards = CardOrder.GetCardListByDifferentValue(originCards, filtValue);
			}
		} else if (riratyNum == ExceptFilter.ArmyKind) {
			if (_kind == -1) {
				
			} else {
				originCards = CardOrder.GetCardListByKind(originCards, _kind);
			}
		} else if (riratyNum == ExceptFilter.Job) {
			if (_job == -1) {
				
			} else {
				originCards = CardOrder.GetCardListByJob(originCards, _job);
			}
		} else if (riratyNum == ExceptFilter.Country) {
			if (_country == -1) {
				
			} else {
				originCards = CardOrder.GetCardListByCountry(originCards, _country);
			}
		} else if (riratyNum == ExceptFilter.Fujiang) {
			if (_fujiang == -1) {
			} else if (_fujiang == 1) {
				originCards = CardOrder.GetFujiangOrFemaleCards(originCards, 1);
			} else if (_fujiang == 2) {
				originCards = CardOrder.GetFujiangOrFemaleCards(originCards, 2);
			}
		}
		return originCards;
	}
	
	private List<CardModel> CardAscAndDesc(List<CardModel> originCards)
	{
		// Reverse works in place, so the list passed in is changed as well as returned.
		if (_o_asc == 1) {
			originCards.Reverse();
		}
		return originCards;
	}
	
	/// <summary>
	/// Toggles the order and refilters with no clicked option, so resortCardList reapplies all
	/// stored choices. A null goEvent skips the button label update for calls made from code.
	/// </summary>
	public void CardAsc(GameObject goEvent)
	{
		belongs = NowFilter.None;
		_o_asc = (_o_asc == 0) ? 1:0;
		if (goEvent == null) {
			FilterResult(null);
			return;
		}
		
		UILabel ascText = btnAsc.transform.GetComponentInChildren<UILabel>();
		if (_o_asc == 0) {
			ascText.text = Strings._(Strings.cardFilterAsc[0], true);
		} else if (_o_asc == 1) {
			ascText.text = Strings._(Strings.cardFilterAsc[1], true);
		}
		
		FilterResult(null);
	}
	
	/// <summary>
	/// Puts every stored choice back to its default and resets the button captions from
	/// CardFilterTitles, in the index order Country 0, Job 1, Kind 2, Rarity 3, DifferentValue 4,
	/// Fujiang 5 and order button 6. It does not refilter. Each label is null-checked, but the
	/// button objects are not.
	/// </summary>
	public void ResetResort()
	{
		belongs = NowFilter.None;
		_o_asc = 0;
		
		_riraty = -1;
		_kind = -1;
		_job = -1;
		_country = -1;
		_fujiang = -1;
		filtValue = SORTWAY.Power;
		
		UILabel txtZh = BtnResort_Rarity.GetComponentInChildren<UILabel>();
		UILabel txtAs = BtnResort_DifferentValue.GetComponentInChildren<UILabel>();
		UILabel txtBz = BtnResort_Kind.GetComponentInChildren<UILabel>();
		UILabel txtRw = BtnResort_Job.GetComponentInChildren<UILabel>();
		UILabel txtGj = BtnResort_Country.GetComponentInChildren<UILabel>();
		UILabel txtFj = BtnFujiang.GetComponentInChildren<UILabel>();
		UILabel txtAsc = btnAsc.GetComponentInChildren<UILabel>();
		if (txtZh != null) {
			txtZh.text = Strings._(Strings.CardFilterTitles[3], true);
		}
		if (txtAs != null) {
			txtAs.text = Strings._(Strings.CardFilterTitles[4], true);
		}
		if (txtBz != null) {
			txtBz.text = Strings._(Strings.CardFilterTitles[2], true);
		}
		if (txtRw != null) {
			txtRw.text = Strings._(Strings.CardFilterTitles[1], true);
		}
		if (txtGj != null) {
			txtGj.text = Strings._(Strings.CardFilterTitles[0], true);
		}
		if (txtFj != null) {
			txtFj.text = Strings._(Strings.CardFilterTitles[5], true);
		}
		if (txtAsc != null) {
			txtAsc.text = Strings._(Strings.CardFilterTitles[6], true);
		}
	}
	
	private void FilterFujiang(GameObject goEvent)
	{
		belongs = NowFilter.None;
		// Trace: -1 becomes 0, 0 becomes -1, and 1 or 2 becomes 0.
		_fujiang = (_fujiang == 0) ? -1 : 0;
		
		UILabel txtFj = BtnFujiang.GetComponentInChildren<UILabel>();

		if (_fujiang == 0) {
			txtFj.text = Strings._(Strings.cardFilterFujiang[0], true);
		} else if (_fujiang == -1) {
			txtFj.text = Strings._(Strings.cardFilterFujiang[1], true);
		}
		
		FilterResult(null);
	}
	

	// order cards, and new cards are in the front
	public void FilterResult(GameObject goEvent = null)
	{
		// With no hook set the source is empty, and an empty result is still delivered.
		List<CardModel> _originCards = new List<CardModel>();
		if (onBeforFilterResult != null) {
			_originCards = onBeforFilterResult();
		}

		List<CardModel> resultList = new List<CardModel>();
		List<CardModel> thisNewCards = new List<CardModel>();
		List<CardModel> thisOldCards = new List<CardModel>();

		// new cards will be in the front
		if (SceneManager.GetInstance().CurSceneCmd == Scenes.CardGroupEdit) {
			for (int i= 0; i < _originCards.Count; i++) {
				if ((_originCards[i] != null) && _originCards[i].isNewCard && (_originCards[i].rarity >= 3)) {
					thisNewCards.Add(_originCards[i]);
				} else {
					thisOldCards.Add(_originCards[i]);
				}
			}
		} else {
			thisOldCards = _originCards;
		}
		
		// goEvent is the clicked option button. A null goEvent leaves filterCondition as it was,
		// which is null after any completed FilterResult.
		if (goEvent != null) {
			Transform child = goEvent.transform.FindChild("filtertext");
			if (child) {
				filterCondition = child.GetComponent<UILabel>().text;
			} else {
				filterCondition = null;
			}
		}

		// Category matching runs only for a click whose label has text; otherwise the stored
		// choices are reapplied as they are.
		if (!String.IsNullOrEmpty(filterCondition)&&(goEvent!=null)) {
			thisNewCards = resortCardList(thisNewCards, true);//filtered
			thisOldCards = resortCardList(thisOldCards, true);
		} else {
			thisNewCards = resortCardList(thisNewCards, false);//filtered
			thisOldCards = resortCardList(thisOldCards, false);
		}

		// Each group is reversed separately, so new cards stay ahead of old ones in either order.
		thisNewCards = CardAscAndDesc(thisNewCards);
		thisOldCards = CardAscAndDesc(thisOldCards);

		resultList.AddRange(thisNewCards);
		resultList.AddRange(thisOldCards);

		// The popup is hidden before the callbacks run. _resortUiCtrl is found in Start, so calls
		// made before Start skip the button label refresh.
		DisableMiniFilter(gameObject);
		if (_resortUiCtrl != null) {
			_resortUiCtrl.RefreshBtnLabes(filterCondition, belongs);
		}

		if (onFilterResult != null) {
			onFilterResult(resultList, filterCondition, belongs);
		}
		// Cleared so that a later call without a click does not reuse this category or label.
		belongs = NowFilter.None;
		filterCondition = null;
	}
	
	public List<CardModel> resortCardList(List<CardModel> resultList, bool isNeedResortByNewFilter = false)
	{
		if (isNeedResortByNewFilter) {
			if (belongs == NowFilter.Rarity) {
				// Table index and rarity argument run opposite: index 4 gives 0, 3 gives 1 and so
				// on to index 0 giving 4. For example a label equal to cardFilterRarity[1] calls
				// GetCardListByRarity(list, 3) and sets _riraty to 3. Index 5 clears the choice.
				if (filterCondition.Equals(Strings._(Strings.cardFilterRarity[4], true))) {
					resultList = CardOrder.GetCardListByRarity(resultList, 0);
					_riraty = 0;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterRarity[3], true))) {
					resultList = CardOrder.GetCardListByRarity(resultList, 1);
					_riraty = 1;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterRarity[2], true))) {
					resultList = CardOrder.GetCardListByRarity(resultList, 2);
					_riraty = 2;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterRarity[1], true))) {
					resultList = CardOrder.GetCardListByRarity(resultList, 3);
					_riraty = 3;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterRarity[0], true))) {
					resultList = CardOrder.GetCardListByRarity(resultList, 4);
					_riraty = 4;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterRarity[5], true))) {
					_riraty = -1;
				}
			
				resultList = exceptFilter(resultList, ExceptFilter.ArmyKind);
				resultList = exceptFilter(resultList, ExceptFilter.Job);
				resultList = exceptFilter(resultList, ExceptFilter.Country);
				resultList = exceptFilter(resultList, ExceptFilter.Fujiang);
				resultList = exceptFilter(resultList, ExceptFilter.DifferentNum);
				
			} else if (belongs == NowFilter.DifferentValue) {
				// In this branch the other filters come first, and the matched key then orders the
				// result last. With no match filtValue is kept but no ordering is applied.
				resultList = exceptFilter(resultList, ExceptFilter.Riraty);
				resultList = exceptFilter(resultList, ExceptFilter.ArmyKind);
				resultList = exceptFilter(resultList, ExceptFilter.Job);
				resultList = exceptFilter(resultList, ExceptFilter.Country);
				resultList = exceptFilter(resultList, ExceptFilter.Fujiang);
				
				if (filterCondition.Equals(Strings._(Strings.cardFilterDifferentValue[0], true))) {
					// 按照 At
					resultList = CardOrder.GetCardListByDifferentValue(resultList, SORTWAY.At);
					filtValue = SORTWAY.At;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterDifferentValue[1], true))) {
					resultList = CardOrder.GetCardListByDifferentValue(resultList, SORTWAY.It);
					filtValue = SORTWAY.It;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterDifferentValue[2], true))) {
					resultList = CardOrder.GetCardListByDifferentValue(resultList, SORTWAY.Hp);
					filtValue = SORTWAY.Hp;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterDifferentValue[3], true))) {
					resultList = CardOrder.GetCardListByDifferentValue(resultList, SORTWAY.Power);
					filtValue = SORTWAY.Power;
				}
			} else if (belongs == NowFilter.ArmyKind) {
				// Index 3 of cardFilterKind clears the kind choice.
				if (filterCondition.Equals(Strings._(Strings.cardFilterKind[0], true))) {
					resultList = CardOrder.GetCardListByKind(resultList, 0);
					_kind = 0;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterKind[1], true))) {
					resultList = CardOrder.GetCardListByKind(resultList, 1);
					_kind = 1;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterKind[2], true))) {
					resultList = CardOrder.GetCardListByKind(resultList, 2);
					_kind = 2;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterKind[3], true))) {
					_kind = -1;
				}

				resultList = exceptFilter(resultList, ExceptFilter.Riraty);
				resultList = exceptFilter(resultList, ExceptFilter.Job);
				resultList = exceptFilter(resultList, ExceptFilter.Country);
				resultList = exceptFilter(resultList, ExceptFilter.Fujiang);
				resultList = exceptFilter(resultList, ExceptFilter.DifferentNum);
			} else if (belongs == NowFilter.Job) {

				// Index 6 of cardFilterJob clears the job choice.
				if (filterCondition.Equals(Strings._(Strings.cardFilterJob[0], true))) {
					resultList = CardOrder.GetCardListByJob(resultList, 0);
					_job = 0;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterJob[1], true))) {
					resultList = CardOrder.GetCardListByJob(resultList, 1);
					_job = 1;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterJob[2], true))) {
					resultList = CardOrder.GetCardListByJob(resultList, 2);
					_job = 2;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterJob[3], true))) {
					resultList = CardOrder.GetCardListByJob(resultList, 3);
					_job = 3;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterJob[4], true))) {
					resultList = CardOrder.GetCardListByJob(resultList, 4);
					_job = 4;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterJob[5], true))) {
					resultList = CardOrder.GetCardListByJob(resultList, 5);
					_job = 5;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterJob[6], true))) {
					_job = -1;
				}
				
				resultList = exceptFilter(resultList, ExceptFilter.Riraty);
				resultList = exceptFilter(resultList, ExceptFilter.ArmyKind);
				resultList = exceptFilter(resultList, ExceptFilter.Country);
				resultList = exceptFilter(resultList, ExceptFilter.Fujiang);
				resultList = exceptFilter(resultList, ExceptFilter.DifferentNum);
			} else if (belongs == NowFilter.Country) {
				// Index 4 of cardFilterCountry clears the country choice.
				if (filterCondition.Equals(Strings._(Strings.cardFilterCountry[0], true))) {
					resultList = CardOrder.GetCardListByCountry(resultList, 0);
					_country = 0;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterCountry[1], true))) {
					resultList = CardOrder.GetCardListByCountry(resultList, 1);
					_country = 1;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterCountry[2], true))) {
					resultList = CardOrder.GetCardListByCountry(resultList, 2);
					_country = 2;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterCountry[3], true))) {
					resultList = CardOrder.GetCardListByCountry(resultList, 3);
					_country = 3;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterCountry[4], true))) {
					_country = -1;
				}
				
				resultList = exceptFilter(resultList, ExceptFilter.Riraty);
				resultList = exceptFilter(resultList, ExceptFilter.ArmyKind);
				resultList = exceptFilter(resultList, ExceptFilter.Job);
				resultList = exceptFilter(resultList, ExceptFilter.Fujiang);
				resultList = exceptFilter(resultList, ExceptFilter.DifferentNum);
			} else if (belongs == NowFilter.Fuijang) {
				// Option 0 stores 1 and option 1 stores 2, matching the two values exceptFilter
				// acts on; option 2 clears the choice.
				if (filterCondition.Equals(Strings._(Strings.cardFilterFujiangAndSex[0], true))) {
					resultList = CardOrder.GetFujiangOrFemaleCards(resultList, 1);
					_fujiang = 1;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterFujiangAndSex[1], true))) {
					resultList = CardOrder.GetFujiangOrFemaleCards(resultList, 2);
					_fujiang = 2;
				} else if (filterCondition.Equals(Strings._(Strings.cardFilterFujiangAndSex[2], true))) {
					_fujiang = -1;
				}
				
				resultList = exceptFilter(resultList, ExceptFilter.Riraty);
				resultList = exceptFilter(resultList, ExceptFilter.ArmyKind);
				resultList = exceptFilter(resultList, ExceptFilter.Job);
				resultList = exceptFilter(resultList, ExceptFilter.Country);
				resultList = exceptFilter(resultList, ExceptFilter.DifferentNum);
			} else {
				resultList = exceptFilter(resultList, ExceptFilter.Riraty);
				resultList = exceptFilter(resultList, ExceptFilter.ArmyKind);
				resultList = exceptFilter(resultList, ExceptFilter.Job);
				resultList = exceptFilter(resultList, ExceptFilter.Country);
				resultList = exceptFilter(resultList, ExceptFilter.Fujiang);
				resultList = exceptFilter(resultList, ExceptFilter.DifferentNum);
			}
			
		} else {
			resultList = exceptFilter(resultList, ExceptFilter.Riraty);
			resultList = exceptFilter(resultList, ExceptFilter.ArmyKind);
			resultList = exceptFilter(resultList, ExceptFilter.Job);
			resultList = exceptFilter(resultList, ExceptFilter.Country);
			resultList = exceptFilter(resultList, ExceptFilter.Fujiang);
			resultList = exceptFilter(resultList, ExceptFilter.DifferentNum);
		}

		return resultList;
	}
	
	void Awake()
	{
		// Every option button sends itself to FilterResult, and that supplies the label text.
		// btnAsc passes itself to CardAsc, so its label is updated.
		for (int i = 0; i < children.Count; i++) {
			UIEventListener.Get(children[i]).onClick = FilterResult;
		}
		UIEventListener.Get(closeMiniBoxColider).onClick = DisableMiniFilter;

		UIEventListener.Get(btnAsc).onClick = CardAsc;
	}
	
	void Start()
	{
		_resortUiCtrl = GetComponent<ResortCardList>();
	}
	
	void Update()
	{

	}
	
	public static MiniBoxCardFilter GetInstance()
	{
		// Looks up the marked "CardFilter" object on every call and overwrites the cached
		// _instance each time.
		GameObject rootObject = ObjectManage.GetMarkObject("CardFilter");
		_instance = rootObject.GetComponent<MiniBoxCardFilter>();
		return _instance;
	}
	
	public int GetRarityFilterValue {
		get {
			// Rarity argument last used, not the option table index; -1 when no rarity filter is
			// set.
			return _riraty;
		}
	}
	
	public void ShowMiniBox(Vector3 localPos, List<string> labelContent, NowFilter belongs)
	{
		// The parameter shadows the field, so this. is needed to store the category that
		// FilterResult will use.
		this.belongs = belongs;
		miniBoxCardFilter.transform.localPosition = localPos;

		// Fills the first labelContent.Count option buttons; more labels than children throws when
		// indexing children.
		for (int i = 0; i < labelContent.Count; i++) {
			children[i].transform.FindChild("filtertext").GetComponent<UILabel>().text = labelContent[i];
			children[i].SetActive(true);
		}

		children[0].transform.parent.GetComponent<UIGrid>().repositionNow = true;

		for (int i = labelContent.Count; i< children.Count; i++) {
			children[i].SetActive(false);
		}

		Vector3 oldBgScale = miniboxBg.transform.localScale;
		// The background height is 72 per shown option, so 4 options give a height of 288.
		miniboxBg.transform.localScale = new Vector3(oldBgScale.x, 72*labelContent.Count, oldBgScale.z);

		miniBoxCardFilter.SetActive(true);
	}
	
	private void DisableMiniFilter(GameObject goEvent)
	{
		// Only hides the popup; stored choices stay until ResetResort.
		miniBoxCardFilter.SetActive(false);
	}
}
