/*
 * Base card component holding the model, the group and an isNull flag. ReLoad stores a new group
 * and can spawn a delayed level-up effect over the card, and RequireComponent makes Unity add a
 * ClickCardBehaviour beside it.
 */
using System.Collections;
using UnityEngine;


[RequireComponent(typeof(ClickCardBehaviour))]
public class LoadCardBase : MonoBehaviour
{
	public bool isNull;

	public CardModel cm;

	public CardGroupModel group;

	public virtual void ReLoad(CardGroupModel group = null, bool playEffect = false, float delayPlay = 0)
	{
		this.group = group;

		if (playEffect)
		{
			StartCoroutine(playEffectDelay(delayPlay));
		}
	}

	/// <summary>
	/// Waits delayPlay seconds, then places the effect under the Panel base object at the card's
	/// world position, scaled 20 by 20 on the 3dEffect layer.
	/// </summary>
	IEnumerator playEffectDelay(float delayPlay)
	{
		yield return new WaitForSeconds(delayPlay);

		var t_effect = Instantiate(Resources.Load("Art/languageEffects/shengji")) as GameObject;
		Common.ChangeLayerTo(t_effect.transform, "3dEffect");
		var t_effectTrans = t_effect.transform;
		t_effectTrans.parent = ObjectManage.GetBaseObject("Panel").transform;
		t_effectTrans.localScale = new Vector3(20, 20, 1);
		t_effectTrans.position = transform.position;
	}
}
