/*
 * Drives the gift-code redemption panel: a static call instantiates the prefab under a parent,
 * Start localises the two labels and fades in a character image, and the receive handler validates
 * the typed code and sends it to the server. A single flag blocks repeat submissions from the
 * first click until either validation fails or the server replies.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 兑换礼包
/// </summary>
public class ActivateGiftCtrl : MonoBehaviour
{
    public GameObject people;
    public UIInput input;
    public UILabel cashGiftBag;
    public UILabel inputGiftBagCode;

	/// <summary>
	/// Cleared when a request starts and set again on validation failure or in the reply callback,
	/// so only one redemption request is in flight at a time.
	/// </summary>
	private bool isCanClick = true;
    // Use this for initialization
    void Start()
    {
        cashGiftBag.text = Strings._(Strings.CashGiftBag);
        inputGiftBagCode.text = Strings._(Strings.InputGiftBagCode);
        TextureLoader.BeginLoad(people, "Persons/person_8.png",
                (StTxtResponse rst) =>
                {
                    if (rst.gameObject != null)
                    {
                        // Alpha is snapped to 0 and then tweened to 1 over 0.2 seconds, so the
                        // loaded image fades in.
                        TweenAlpha.Begin(rst.gameObject, 0, 0);
                        TweenAlpha.Begin(rst.gameObject, 0.2f, 1);
                    }
                });
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static ActivateGiftCtrl
        ShowActivateGift(GameObject parent, ActivityScene activityCtrl)
    {
        GameObject prefab = Instantiate(Resources.Load("ScenePrefabs/Promotion/ActivateGift")) as GameObject;
        Transform goTrans = prefab.transform;
        goTrans.parent = parent.transform;
        goTrans.localScale = Vector3.one;
        goTrans.localPosition = Vector3.zero;
        ActivateGiftCtrl ctrl = prefab.GetComponent<ActivateGiftCtrl>();
        ctrl.InitUI();
        return ctrl;
    }

    private void InitUI()
    {
        

    }

    private void OnBtnClickReceive(GameObject go)
    {
		if (isCanClick) {
			isCanClick = false;
		} else {
			return;
		}
       // Codes with anything but letters and digits are rejected locally with a short alert, and
       // the click guard is released so the user can retry.
       if (!Common.JudgeNumberAndChar(input.text))
       {
	       AlertManager.ShowMini(Strings._(Strings.InputOnlyNumberOrChar));
		   isCanClick = true;
           return;
        }

		NetLoading.needShowAwardsDialog = true;
        DataHelper.GetInstance().RequestCommon(CommonReqType.GetBonusNewServer, 
               false,input.text, 
               (ushort m, ushort s, Dictionary<string, object> rst) =>
               {
				NetLoading.needShowAwardsDialog = false;
				isCanClick = true;
                   string resultMsg =  rst["resultMsg"].ToString();
                   // An empty result message clears the input for the next code; any other text is
                   // shown as is in a mini alert.
                   if(string.IsNullOrEmpty(resultMsg))
                   {
                       input.text = string.Empty;
                   } else
                   {
                        AlertManager.ShowMini(resultMsg);
                   }
               });
    }

    
}
