/*
 * Holds one filter's state: its id, the chosen key of filterValueAndDesc, the title, and the
 * EquipFilterCtrl method name that applies it. Buttons and the filter controller share the same
 * object.
 */
using System.Collections.Generic;

public class EquipFilterData {
	public int id;
	public int currfilterValue;
	public Dictionary<int,string> filterValueAndDesc;
	public string title;
	public string filterMethodName;
	public EquipFilterData(int id,int currfilterValue,string title,Dictionary<int,string> filterValueAndDesc,string filterMethodName){
		this.id = id;
		this.currfilterValue = currfilterValue;
		this.title = title;
		this.filterValueAndDesc = filterValueAndDesc;
		this.filterMethodName = filterMethodName;
	}
}
