/*
 * Sets a promotion entry's get button from ItemData and forwards its clicks. In the window and
 * already received passes "Get", false and the gray sprite. In the window and not received passes
 * "NotGet", true and the green sprite. Outside the window passes "CanNotGet" with false and gray.
 * A click is sent on to the object marked "PromotionNew(Clone)".
 */
using UnityEngine;
using UIPromotion;

public class PromotionItem : MonoBehaviour {
	

    public PromotionItemData ItemData;//Data
    public GameObject btnGet;

    void Awake()
    {
        UIEventListener.Get(btnGet).onClick = OnClickBtnGet;
    }
    // Use this for initialization
    void Start () {
        load();
	}
	
    public void load()
    {
        if (ItemData.BanusEnabled)
        {//In time
            if (ItemData.HasReceivedBanus)
            {//Can not get
                UIHelper.SetBtnState(btnGet, "Get", false, "botton_gray_u");
            }
            else
            {
                UIHelper.SetBtnState(btnGet, "NotGet", true, "botton_green_u");
            }
        }
        else
        {//Not In Time
            UIHelper.SetBtnState(btnGet, "CanNotGet", false, "botton_gray_u");
        }
        // This runs after the branches above, so entry 1 always ends in the Check state whatever
        // its flags.
        if (ItemData.ID == 1)
        {
            UIHelper.SetBtnState(btnGet, "Check", true, "botton_green_u");
        }

        Destroy(transform.GetComponent<UIPanel>());//Destroy self panel making the movement smooth
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDestroy()
    {
        Destroy(transform.FindChild("Content/Ico/Img").GetComponent<UITexture>().mainTexture);
        transform.FindChild("Content/Ico/Img").GetComponent<UITexture>().mainTexture = null;
    }

    void OnClickBtnGet(GameObject goEvent)
    {
        GameObject goPromotionNew = ObjectManage.GetMarkObject("PromotionNew(Clone)");
        if (goPromotionNew != null)
        {
            // RequireReceiver makes Unity log an error if that object has no matching method; when
            // no object is found, nothing is sent.
            goPromotionNew.SendMessage("OnClickPromotionItem_BtnGet", gameObject, SendMessageOptions.RequireReceiver);
        }
    }
}
