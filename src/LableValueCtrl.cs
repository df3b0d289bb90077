/*
 * Eases a number label or a slider toward a target value that other code sets. Each frame it
 * re-reads what is currently shown and moves it one step closer.
 */
using UnityEngine;

public class LableValueCtrl : MonoBehaviour {

	public int minVector=3;//步进速度
	public int ratioVector=4;//缩放比例

	[HideInInspector]
	public int oldTextLable;
	[HideInInspector]
	public int newTextLable;

	[HideInInspector]
	public float oldTextProcess;
	[HideInInspector]
	public float newTextProcess;

	public lableType type;
	public UILabel lable;
	public UISlider process;

	/// <summary>
	/// The label text must parse as an integer, or int.Parse throws.
	/// </summary>
	private void getOleText(){
		switch(type){
			case lableType.lable:
				if(lable){
					oldTextLable = int.Parse (lable.text);
				}
			break;
			case lableType.process:
				if(process){
					oldTextProcess = process.sliderValue;
				}
			break;
			case lableType.none:
			break;
		}
	}

	void OnEnable()
	{
		getOleText();
	}

	void Update () {
		getOleText ();
		switch(type){
			case lableType.lable:
				updateLable(newTextLable, oldTextLable);
			break;

			case lableType.process:
				updateProcess(newTextProcess, oldTextProcess);
			break;

			case lableType.none:
			break;
		}
	}

	private void updateLable(int newLableText, int oldLableText){
		if(oldLableText!=newLableText){
			int addValue = newLableText - oldLableText;
			// The step is the sign of the gap times max(gap/ratioVector, minVector), and it snaps
			// to the target once a step would overshoot. Going from 0 to 100 with 4 and 3, the
			// label shows 25, then 43, and so on.
			int changeValue = addValue / Mathf.Abs (addValue) * Mathf.Max(Mathf.Abs(addValue)/ratioVector, minVector);

			lable.text = (Mathf.Abs(changeValue) > Mathf.Abs(addValue)?newLableText:oldLableText+changeValue).ToString ();

		}
	}
	private void updateProcess(float newProcessValue, float oldProcessValue){
		// The slider only moves upward past a 0.01 gap, and with minVector at 3 any slider gap
		// under 3 is covered in one step.
		if(newProcessValue-oldProcessValue > 0.01f){
			float addValue = newProcessValue - oldProcessValue;
			float changeValue = addValue / Mathf.Abs (addValue) * Mathf.Max(Mathf.Abs(addValue)/ratioVector, minVector);
			process.sliderValue = (Mathf.Abs(changeValue) > Mathf.Abs(addValue)?newProcessValue:oldProcessValue+changeValue);
		}
	}
}
