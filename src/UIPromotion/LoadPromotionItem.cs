/*
 * Sets up a promotion entry's get button by toggling child objects under PromotionItemGetBtn
 * directly. Each of three cases picks the active label, the background sprite and whether the
 * button's collider takes clicks. In the window and received shows GetLabel with
 * promotion_bt_disable and blocks clicks. In the window and not received shows NotGetlLabel with
 * promotion_bt_up and allows clicks. Outside the window shows CanNotGetLabel and blocks clicks.
 * The button then sends GetPromotionFuntion to the scene object named PromotionPrefab(Clone).
 */
using UnityEngine;

namespace UIPromotion
{
public class LoadPromotionItem : MonoBehaviour
{
	public PromotionItemData ItemData;//Data

	private GameObject CanNotGetLabel;
	private GameObject GetLabel;
	private GameObject NotGetlLabel;
	// Use this for initialization
	void Start ()
	{
		load ();
	}
	
	public void load ()
	{
		CanNotGetLabel = transform.FindChild ("PromotionItemGetBtn/CanNotGetLabel").gameObject;
		GetLabel = transform.FindChild ("PromotionItemGetBtn/GetLabel").gameObject;
		if (ItemData.BanusEnabled) {//In time
			if (ItemData.HasReceivedBanus) {//Can not get
				CanNotGetLabel.SetActive (false);
				GetLabel.SetActive (true);
				transform.FindChild ("PromotionItemGetBtn/NotGetlLabel").gameObject.SetActive (false);
				transform.FindChild ("PromotionItemGetBtn/Background").gameObject.GetComponent<UISprite> ().spriteName = "promotion_bt_disable";
				transform.FindChild ("PromotionItemGetBtn").gameObject.GetComponent<BoxCollider> ().enabled = false;
			} else {
				CanNotGetLabel.SetActive (false);
				GetLabel.SetActive (false);
				transform.FindChild ("PromotionItemGetBtn/NotGetlLabel").gameObject.SetActive (true);
				transform.FindChild ("PromotionItemGetBtn/Background").gameObject.GetComponent<UISprite> ().spriteName = "promotion_bt_up";
				transform.FindChild ("PromotionItemGetBtn").gameObject.GetComponent<BoxCollider> ().enabled = true;

			}
		} else {//Not In Time
			CanNotGetLabel.SetActive (true);
			GetLabel.SetActive (false);
			transform.FindChild ("PromotionItemGetBtn/NotGetlLabel").gameObject.SetActive (false);
			transform.FindChild ("PromotionItemGetBtn/Background").gameObject.GetComponent<UISprite> ().spriteName = "promotion_bt_disable";
			transform.FindChild ("PromotionItemGetBtn").gameObject.GetComponent<BoxCollider> ().enabled = false;

		}
		Destroy (transform.GetComponent<UIPanel> ());//Destroy self panel making the movement smooth
		// The target is looked up by name on every load; if no such object exists, the target is
		// null.
		transform.FindChild ("PromotionItemGetBtn").gameObject.GetComponent<UIButtonMessage> ().target = GameObject.Find ("PromotionPrefab(Clone)");
		transform.FindChild ("PromotionItemGetBtn").gameObject.GetComponent<UIButtonMessage> ().functionName = "GetPromotionFuntion";
		// Applied last, so entry 1 always ends with ChecklLabel shown and the button clickable.
		// The other branches never touch ChecklLabel.
		if (ItemData.ID == 1) {  
			CanNotGetLabel.SetActive (false);
			GetLabel.SetActive (false);
			transform.FindChild ("PromotionItemGetBtn/NotGetlLabel").gameObject.SetActive (false);
			transform.FindChild ("PromotionItemGetBtn/ChecklLabel").gameObject.SetActive (true);
			transform.FindChild ("PromotionItemGetBtn/Background").gameObject.GetComponent<UISprite> ().spriteName = "promotion_bt_up";
			transform.FindChild ("PromotionItemGetBtn").gameObject.GetComponent<BoxCollider> ().enabled = true;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    void OnDestroy()
    {
        // Destroys the texture on the img child, then clears the reference to it.
        Destroy(transform.FindChild("img").GetComponent<UITexture>().mainTexture);
        transform.FindChild("img").GetComponent<UITexture>().mainTexture = null;
    }
}
}
