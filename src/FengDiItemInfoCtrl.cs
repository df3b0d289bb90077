/*
 * Info panel over a manor building. Awake records each button's design position. Show opens the
 * panel and bounces the buttons from the centre back to those positions over 0.6 seconds.
 * OnClickClose hides the panel and puts every button back, so btns must keep the same order and
 * length as the list recorded in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
public class FengDiItemInfoCtrl : MonoBehaviour 
{
	public Transform btnsAnchor;
	public UILabel name;
	public UILabel lv;
	public GameObject[] btns;

	public GameObject infoGO;
	public GameObject cityNameGo;

	private List<Vector3> _oldBtnsPos;

	void Awake()
	{
		_oldBtnsPos = new List<Vector3>();
		for(int i=0;i<btns.Length;i++)
		{
			Transform tran_btn = btns[i].transform;
			_oldBtnsPos.Add(tran_btn.localPosition);
		}
		infoGO.SetActive(false);
		cityNameGo.SetActive(false);
	}
	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Show()
	{
		infoGO.SetActive(true);
		btnsAnim();
	}

	public void InitUI(int level,int maxlv,string name)
	{
		this.name.text = name;
		// The level is shown after a leading space.
		lv.text = " " + level.ToString();
		cityNameGo.SetActive(true);
	}

	void OnClickClose()
	{
		infoGO.SetActive(false);
		for(int i=0;i<btns.Length;i++)
		{
			btns[i].transform.localPosition  = _oldBtnsPos[i];
		}
	}

	void btnsAnim()
	{
		TweenPosition tweenPos;
		for(int i=0;i<btns.Length;i++)
		{
			btns[i].transform.localPosition  = Vector3.zero;
			tweenPos = TweenPosition.Begin(btns[i],0.6f,_oldBtnsPos[i]);
			tweenPos.method = UITweener.Method.BounceIn;
			tweenPos.style = UITweener.Style.Once;
		}
	}
}
