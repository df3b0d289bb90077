/*
 * Creates one large filter button for a card filter category and keeps its label in step with the
 * chosen option. Show loads the prefab under the given parent and Init builds a FilterBigBtnData
 * from the CardFilter's id, value and option labels. A click opens a MiniboxCtrl popup with those
 * options. The chosen index comes back to OnChooseSuccess, which stores it and lets refresh write
 * it into the matching field of the parent CardFilterNewCtrl before the shared callback runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class FilterBigBtnData
{
	public string title;
	public int currentFilter;
	public List<string> childLabels;

	public FilterBigBtnData(string title, int currentFilter, List<string> children)
	{
		this.title = title;
		this.currentFilter = currentFilter;
		this.childLabels = children;
	}
}

public class FilterBigBtnCtrl: MonoBehaviour {
	public UILabel title;
	
	private FilterBigBtnData _data;
	public delegate void OnFilter();
	
	/// <summary>
	/// Static, so all buttons share one callback; each Show call replaces it with the one passed
	/// last.
	/// </summary>
	static OnFilter _onFilter;
	
	Transform _parentTrans;
	CardFilterNewCtrl _parentCtrl;
	CardFilter _filter;
	void Start () {
	
	}

	void Update () {
	
	}
	
	public static void Show(Transform parent, int pos, CardFilterNewCtrl parentCtrl, CardFilter filter, OnFilter onFilter)
	{
		_onFilter = onFilter;
		GameObject obj = Instantiate(Resources.Load("ScenePrefabs/Cardfilter/FilterBigBtn")) as GameObject;
		Transform field = obj.transform;
		field.parent = parent;
		// Buttons step leftward by 120 units from x = 500, so pos 0 sits at 500 and pos 2 at 260.
		field.localPosition = new Vector3(500-pos*120, 0,0);
		field.localScale = Vector3.one;
		
		obj.GetComponent<FilterBigBtnCtrl>().Init(parent, parentCtrl, filter);
	}
	
	void Init(Transform parent, CardFilterNewCtrl parentCtrl, CardFilter filter)
	{
		this._parentTrans = parent;
		this._parentCtrl = parentCtrl;
		
		this._filter = filter;
		// filter.id is 1-based, so id-1 indexes the caption table; refresh then replaces this
		// caption with the chosen option's name when the id is 1 to 5.
		FilterBigBtnData data = new FilterBigBtnData(Strings._(Strings.CardFilterBigFilter[filter.id-1], true), filter.filterValue, filter.childLabels);
		_data = data;
		refresh();
	}
	
	void refresh()
	{
		// currentFilter is used twice: cast to the category's enum for the parent controller, and
		// as an index into that category's label table. For an id outside 1 to 5 nothing is
		// written and the caption from Init stays.
		switch (_filter.id) {
		case 1:
			_parentCtrl.diffreneValue = (CardFilterSmallFilterDifferentValue)_data.currentFilter;
			_data.title = Strings._(Strings.cardFilterDifferentValue[_data.currentFilter], true);
			break;
		case 2:
			_parentCtrl.rarity = (CardFilterSmallFilterRarity)_data.currentFilter;
			_data.title = Strings._(Strings.cardFilterRarity[_data.currentFilter], true);
			break;
		case 3:
			_parentCtrl.kind = (CardFilterSmallFilterKind)_data.currentFilter;
			_data.title = Strings._(Strings.cardFilterKind[_data.currentFilter], true);
			break;
		case 4:
			_parentCtrl.job = (CardFilterSmallFilterJob)_data.currentFilter;
			_data.title = Strings._(Strings.cardFilterJob[_data.currentFilter], true);
			break;
		case 5:
			_parentCtrl.country = (CardFilterSmallFilterCountry)_data.currentFilter;
			_data.title = Strings._(Strings.cardFilterCountry[_data.currentFilter], true);
			break;
		}
		
		title.text = _data.title;
	}
	
	void OnClickBtn()
	{
		// The popup opens 50 units above this button under the same parent and lists
		// _data.childLabels.
		MiniboxCtrl.Show(_parentTrans, new Vector3(transform.localPosition.x, transform.localPosition.y+50, transform.localPosition.z), _data, OnChooseSuccess );
	}
	
	void OnChooseSuccess(int filterValue)
	{
		// filterValue is the index of the clicked entry in childLabels, as sent by
		// MiniBoxItemCtrl.
		_data.currentFilter = filterValue;
		refresh();
		
		if (_onFilter != null) {
			_onFilter();
		}
	}
}
