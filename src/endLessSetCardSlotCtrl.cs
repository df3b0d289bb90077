/*
 * Manages one lineup slot whose card is the child object named cardCanZhan. SetSlotState toggles
 * the lock and its opening-level text. Update redraws the hp bar and dead overlay every frame from
 * the lineup entry whose cardId matches the child card's pcId. ShakeAnim runs a wobble coroutine.
 */
using UnityEngine;
using System.Collections;

public class endLessSetCardSlotCtrl : MonoBehaviour {
	public UISprite lockedSprite;
	public UILabel openLvReminder;
	private bool _isLocked = false;

	public EndLessSetCardCanZhanList canZhanListCtrl;
	public UISlider progressPress;//长按进度条
	public UISlider bloodSlider;//血量窗口
	public UILabel fuhuoReminder;//复活报告内容
	public UISprite deadSprite;//阵亡图片
	public UISprite guangQuanSprite;//卡牌能被上阵的光圈
	private Transform _currTrans;
	private Vector3 _oldPos;

	public float ShakeDura = 0.05f;

	private bool _hasShake = false;
	private bool _isShake = false;

	public bool IsLocked
	{
		get{return _isLocked;}
	}

	void Awake () {
		lockedSprite.gameObject.SetActive(false);
		openLvReminder.gameObject.SetActive(false);
		progressPress.sliderValue =0f;
		progressPress.gameObject.SetActive(false);
		bloodSlider.gameObject.SetActive(false);
		fuhuoReminder.text = Strings._(Strings.EndLessDiedCaoZuoReminder);
		fuhuoReminder.gameObject.SetActive(false);
		deadSprite.gameObject.SetActive(false);
		guangQuanSprite.gameObject.SetActive(false);
	}

	void Start(){
		_currTrans = transform;
		_oldPos = _currTrans.localPosition;
	}

	/// <summary>
	/// 设置卡槽状态
	/// </summary>
	/// <param name="isLocked"></param>
	/// <param name="OpenLv"></param>
	public void SetSlotState(bool isLocked,int OpenLv = 0){
		lockedSprite.gameObject.SetActive(isLocked);
		openLvReminder.gameObject.SetActive(isLocked);
		if(isLocked){
			_isLocked = true;
			openLvReminder.text = Strings._(Strings.CardGroupOpenLv).Replace("#",OpenLv.ToString());
		}else{
			_isLocked = false;
		}
	}
	/// <summary>
	/// 是否有子卡牌
	/// </summary>
	/// <value><c>true</c> if this instance is null slot; otherwise, <c>false</c>.</value>
	public bool IsNullSlot{
		get{
			if(transform.FindChild("cardCanZhan") != null){
				return false;
			}else{
				return true;
			}
		}
	}
	/// <summary>
	/// 获取子Gameobject
	/// </summary>
	/// <value>The child card gameobject.</value>
	public GameObject ChildCardGameobject{
		// checkBlood and getCardDataState test IsNullSlot before reaching this getter.
		get{
			Transform childTrans = transform.FindChild("cardCanZhan");
			return childTrans.gameObject;
		}
	}

	public CardModel cm
	{
		get{
			if(ChildCardGameobject!=null){
				return ChildCardGameobject.GetComponent<LoadCard>().cm;
			}else{
				return null;
			}
		}
	}

	void Update(){
		checkBlood();
	}

	/// <summary>
	/// 闪动动画
	/// </summary>
	/// <param name="isShake"></param>
	/// <returns></returns>
	 public IEnumerator ShakeAnim(bool isShake)
	{
		_isShake = isShake;
		if(isShake){
			//无卡牌
			if(_isLocked || IsNullSlot || getCardDataState() == EndLessCardState.dead){
				revertTweenPos();
				guangQuanSprite.gameObject.SetActive(false);
				yield break;
			}

			if(cm ==  canZhanListCtrl.cmPress){
				revertTweenPos();
				guangQuanSprite.gameObject.SetActive(true);
				//拖动
				ChildCardGameobject.transform.localScale = new Vector3(0.9f,0.9f,0f);
				yield break;
			}else{
				guangQuanSprite.gameObject.SetActive(false);
				if(_hasShake){
					yield break;
				}
				bool _isRevert = false;
				while (_isShake)
				{
					_hasShake = true;
					int height = UnityEngine.Random.Range(1, 4);
					height = 2;
					Vector3 desRotate = _isRevert ? Vector3.zero : new Vector3(0, 0, height);
					TweenRotation.Begin(gameObject, ShakeDura, Quaternion.Euler(desRotate));
					_isRevert = !_isRevert;
					yield return new WaitForSeconds(ShakeDura);
				}
			}

		}else{
			revertTweenPos();
			guangQuanSprite.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Clearing _isShake ends any running loop at its next wake-up, and the zero-duration tween
	/// snaps the rotation back to zero.
	/// </summary>
	private void revertTweenPos(){
		_isShake = false;
		_hasShake = false;
		TweenRotation.Begin(gameObject, 0 , Quaternion.Euler(Vector3.zero));
	}


	/// <summary>
	/// 设置血条和复活报告内容
	/// </summary>
	private void checkBlood()
	{
		if(!this.IsNullSlot){
			// While the child card is being dragged, the hp bar is hidden and the dead overlay is
			// left as it was.
			if(ChildCardGameobject.GetComponent<ClickCardBehaviour>().HasDrag){
				bloodSlider.gameObject.SetActive(false);
				return;
			}
			foreach(EndLessCardData cardDataModel in canZhanListCtrl.canZhanCardDatalist){
				if(cardDataModel.cardId == cm.pcId){
					if(cardDataModel.cardState == EndLessCardState.dead){
						bloodSlider.gameObject.SetActive(true);
						bloodSlider.sliderValue = 0;
						fuhuoReminder.gameObject.SetActive(true);
						deadSprite.gameObject.SetActive(true);
					}else{
						bloodSlider.gameObject.SetActive(true);
						// Bar fill is current hp over the card's model hp, so 300 of 600 gives
						// 0.5.
						bloodSlider.sliderValue = (float)cardDataModel.cardHp/(float)cm.hp;
						fuhuoReminder.gameObject.SetActive(false);
						deadSprite.gameObject.SetActive(false);
					}
					break;
				}
			}
		}else{
			bloodSlider.gameObject.SetActive(false);
			fuhuoReminder.gameObject.SetActive(false);
			deadSprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 当前卡牌（slot中）
	/// </summary>
	/// <returns>The card data state.</returns>
	public EndLessCardState getCardDataState(){
		if(!this.IsNullSlot){
			foreach(EndLessCardData cardDataModel in canZhanListCtrl.canZhanCardDatalist){
				if(cardDataModel.cardId == cm.pcId){
					return cardDataModel.cardState;
				}
			}
		}
		return EndLessCardState.none;
	}
}
