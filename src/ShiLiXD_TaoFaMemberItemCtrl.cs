/*
 * Shows one defender slot at the position held in TaoFaMemberData, in one of four states: hidden,
 * empty, under protection with a countdown, or selectable. A coroutine counts protection down once
 * a second and redraws the slot when it ends, after which a click opens the city view for the
 * slot's ShiliLv.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShiLiXD_TaoFaMemberItemCtrl : MonoBehaviour 
{
	public GameObject QuestionSign;
	public GameObject NoneBg;
	public GameObject ProtectTimePartent;
	public GameObject ShowContent;
	public GameObject XuanZhongEffect;
	public UILabel ProtectTime;
	
	private TaoFaMemberData _data;
	private EffectBtton _effectBtn;
	private int _protectTime;

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public static ShiLiXD_TaoFaMemberItemCtrl Show(Transform anchorTrans , TaoFaMemberData data)
	{
		GameObject obj = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiXD_TaoFaMemberItem")) as GameObject;
		Transform tran = obj.transform;
		tran.parent = anchorTrans;
		tran.localPosition = new Vector3(data.PosX,data.PosY,0);
		tran.localScale = Vector3.one;
		
		
		ShiLiXD_TaoFaMemberItemCtrl obj_Ctrl = obj.GetComponent<ShiLiXD_TaoFaMemberItemCtrl>();
		obj_Ctrl._data = data;
		obj_Ctrl._effectBtn = obj.GetComponent<EffectBtton>();
		obj_Ctrl.InitUI();
		
		return obj_Ctrl;
	}
	
	private void InitUI()
	{
		RefreshUI();
	}
	
	private void RefreshUI()
	{
		// Each call starts from a reset state (no selection effect, no question mark, no
		// countdown), and the branches below turn on only what applies.
		_effectBtn._effect = null;
		QuestionSign.SetActive(false);
		ProtectTimePartent.SetActive(false);
		_protectTime = _data.ProtectTime;
		if(_data.PossState <= 0)
		{
			ShowContent.SetActive(false);
			return;
		}
		
		ShowContent.SetActive(true);
		if(_data.HasMember <= 0)
		{
			NoneBg.SetActive(true);
			return;
		}
		NoneBg.SetActive(false);
		
		if(_protectTime > 0)
		{
			ProtectTimePartent.SetActive(true);
			// Overwritten at once, because StartCoroutine runs the loop up to its first yield,
			// which writes the formatted countdown.
			ProtectTime.text = _protectTime.ToString();
			
			StartCoroutine(ProtectTimeCount());
		}
		else
		{
			QuestionSign.SetActive(true);
			// Only a selectable slot gets the highlight effect on its button.
			_effectBtn._effect = XuanZhongEffect;
		}
		
	}
	
	
	private IEnumerator ProtectTimeCount()
	{
		while(true)
		{
			// Starting at 3 the label shows 3, 2, 1 and 0, then at -1 both the local and the
			// shared data time are zeroed so RefreshUI takes the selectable branch.
			if(_protectTime < 0)
			{
				_protectTime = 0;
				_data.ProtectTime = 0;
				RefreshUI();
				yield break;
			}
			string countDown = TimeSystem.ConvertToCountTime(_protectTime);
			ProtectTime.text = countDown;
			_protectTime --;
			yield return new WaitForSeconds(1);
		}
	}
	
	//点击该将领
	private void OnClickMember()
	{
		// Same conditions as RefreshUI, so clicks on hidden or empty slots do nothing and
		// protected slots only show a message.
		if(_data.PossState <= 0 || _data.HasMember <= 0)
		{
			return;
		}
		
		if(_protectTime > 0)
		{
			AlertManager.ShowMini(Strings._(Strings.InProtectTime));
			return;
		}
		
		ShiliXD_TaoFaCityCtrl.Show(_data.ShiliLv);
		
	}
	
	
	
	
}
public class TaoFaMemberData
{
	public int PlayerId;
	public int ProtectTime;
	public float PosX;
	public float PosY;
	public int HasMember;
	public int PossState;
	public int ShiliLv;
}
