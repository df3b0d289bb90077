/*
 * Drives one chest button on the activity bar. It toggles the chest's jump animation and swaps its
 * sprite and its required-activity label. It shows a gray overlay, switches clicks through this
 * object's collider, and places the chest along the bar.
 */
using UnityEngine;

public class BoxsCtrl : MonoBehaviour {
	public const int BoxAnchor = 490;
	public UIButton boxBtn;
	public UISprite boxSprite;

	public GameObject boxSpriteGray;
	public UILabel boxNeedActiveLable;

	
	void Start () {

	}
	

	void Update () {
	
	}
	/// <summary>
	/// Adds the jump component on first use, since a newly added component starts enabled; when
	/// stopping, it halts the jump before disabling the component.
	/// </summary>
	public void setBoxJumpAnim(bool isJump){
		JumpAnimCtrl jumpCtrl = boxBtn.GetComponent<JumpAnimCtrl>();

		if(isJump){
			if(!jumpCtrl){
				boxBtn.gameObject.AddComponent<JumpAnimCtrl>();
			}else{
				if(!jumpCtrl.enabled){
					jumpCtrl.enabled = true;
				}
			}
		}
		if(!isJump && jumpCtrl){ 
			jumpCtrl.StopJump();
			jumpCtrl.enabled = false;
		}
	}

	public void changeSpriteName(string name){
		boxSprite.spriteName = name;
	}
	public void changeActiveValue(int value){
		boxNeedActiveLable.text = value.ToString ();
	}

	public void setBtnStatue(bool isGray, bool canClk){
		boxSpriteGray.SetActive(isGray);
		var collider = this.GetComponent<Collider>();
		collider.enabled = canClk?true:false;
	}

	public void setBoxLocalPos(int boxValue, int toatalValue){
		// The float casts avoid integer division; for example, 60 of 120 puts x at 245.
		float offSetValue = (float)boxValue/(float)toatalValue;
		gameObject.transform.localPosition = new Vector3(BoxAnchor*offSetValue, 20, 0);
	}
}
