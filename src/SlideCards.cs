/*
 * Shows a long card list as a draggable strip that holds at most nine card objects, reusing them
 * as the strip scrolls. The list must be set through allCards before Start, whose coroutine
 * creates the first cards one per frame. Each child is named "card" plus a four-digit index into
 * _allCards, and every step parses or rewrites these names to find a card's data. Update runs, in
 * order of priority, a pending add animation, a pending remove animation, or the ring recycling
 * while dragging is enabled. Add and remove each run a Prepare step once, then move a little each
 * frame, then an End step that restores parents and trims extra cards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SlideCards : MonoBehaviour
{
	/// <summary>
	/// Upper bound on live card objects; ProcessCardRing's +9 and -9 jumps match this value.
	/// </summary>
	private const int COUNT_SHOW_CARD = 9;
	public float rotationX;
	public float scaleY;
	public float yScaleDistance;
	/// <summary>
	/// 设置卡片摆动的时间
	/// </summary>
	public float timeAutoMoveCard;
	/// <summary>
	/// 设置靠近底端卡片角度接近摄像机时 与摄像机的 z轴偏移值
	/// </summary>
	public float movingOffsetZ;
	private Camera _camera3d;
	//起牌、收牌边界参数
	private float LeftOffsetBorder;
	/// <summary>
	/// Both borders are measured in grid cell widths, not in local units.
	/// </summary>
	private float RightOffsetBorder;
	private List<CardModel> _allCards = null;
	/// <summary>
	/// Maps each model to the transform currently showing it; kept in step with _allCards by every
	/// add and remove path.
	/// </summary>
	public Dictionary<CardModel, Transform> allCardsAndCardTransDic
	{
		get
		{
			return _allCardsAndCardTransDic;
		}
	}

	public List<CardModel> allCards
	{
		get
		{
			return _allCards;
		}
		// The setter copies the elements into a new list, so later changes to the caller's list do
		// not reach the strip; null gives an empty list.
		set
		{
			_allCards = new List<CardModel>();
			if (value != null)
			{
				for (int i = 0; i < value.Count; i++)
				{
					_allCards.Add(value[i]);
				}
			}
		}
	}
	private UIGrid grid;

	//循环列表用到的记录
	List<string> cardIndexNamesToReuse;
	List<GameObject> emptyObjectToRemove;
	private int _lastRightIndexOfDragItem;

	/// <summary>
	/// Invoked only for the cards created by LoadCardsThread, with the card's list index and its
	/// object.
	/// </summary>
	public delegate void OnFinishedCreateOneCard(int index, GameObject go);
	public OnFinishedCreateOneCard onFinishedCreateOneCard;
	void Start()
	{
		//不启用多点触摸
		Input.multiTouchEnabled = false;
		//获取3dcamera             

		_camera3d = ObjectManage.GetMarkObject("Camera3D").GetComponent<Camera>();
		//初始化左右边界值
		LeftOffsetBorder = -3;
		// With these borders a card is recycled once it sits more than 3 cells left or 7 cells
		// right of the panel origin.
		RightOffsetBorder = 7;
		
		cardIndexNamesToReuse = new List<string>();
		emptyObjectToRemove = new List<GameObject>();
		grid = GetComponent(typeof(UIGrid)) as UIGrid;
		this.transform.localPosition = Vector3.zero;
		this.transform.localScale = new Vector3(1, 1, 1);

		// Fields used by the coroutine and by Update are set before it starts.
		StartCoroutine(LoadCardsThread());
	}
	/// <summary>
	/// 判断并更新卡片详细信息列表
	/// </summary>
	public static void JudgeAndRefreshCardsInfoList()
	{
		RefreshCardsInfoList("CardsSlideBar");
		RefreshCardsInfoList("MeltSlideBar");
	}

	/// <summary>
	/// The same models list is passed to every card while it is still being filled, so at call time
	/// card i's list holds cards 0 through i.
	/// </summary>
	static void RefreshCardsInfoList(string slideGoName)
	{
		var slideBarGo = ObjectManage.GetMarkObject(slideGoName);
		if (slideBarGo != null)
		{
			var slideBar = slideBarGo.GetComponent<SlideCards>();
			var cards = slideBarGo.GetComponentsInChildren<LoadCardBase>();
			var models = new List<LoadCardBase>();
			for (int i = 0; i < cards.Length; i++)
			{
				models.Add(cards[i]);
				var click = cards[i].GetComponent<ClickCardBehaviour>();
				click.willShowInfoWithCardModels(slideBar.allCards, models);
			}

		}
	}


	/// <summary>
	/// 切换语言时，重载卡片
	/// </summary>
	public static void ReloadAll(Dictionary<int, string> dicDevelopCardDetail = null, float delayEffect = 0f)
	{
		Debug.Log("SlideCards: ReloadAll!");
		var slideBarGo = ObjectManage.GetMarkObject("CardsSlideBar");
		if (slideBarGo != null)
		{
			var cards = slideBarGo.GetComponentsInChildren<LoadCardBase>();
			// Counts only cards that play the effect, so their delays are staggered by 0.2 s each;
			// for example with delayEffect 0.5 the third matching card waits 0.5 + 2 * 0.2 = 0.9
			// s, while non-matching cards keep the base delay and play no effect.
			int currIndex_Effected = 0;
			for (int i = 0; i < cards.Length; i++)
			{
				bool willOpenShowFromBack = false;
				var currCm = cards[i].cm;
				float currDelayEffect = delayEffect;
				if (currCm != null && dicDevelopCardDetail != null && dicDevelopCardDetail.ContainsKey(currCm.pcId))
				{
					willOpenShowFromBack = true;
					currDelayEffect += (currIndex_Effected++) * 0.2f;
				}
				cards[i].ReLoad(playEffect: willOpenShowFromBack, delayPlay: currDelayEffect);
			}
		}
	}
	void OnDestroy()
	{

	}

	void OnEnable()
	{
		//无法设定为不允许多点，只能在进入页面时再次设定
		Input.multiTouchEnabled = false;
		// Subscribing here and unsubscribing in OnDisable keeps one handler attached per enable
		// cycle.
		GetComponent<UICenterOnChild>().onFinished += CardSpringFinished;
	}
	void OnDisable()
	{
		GetComponent<UICenterOnChild>().onFinished -= CardSpringFinished;
		//恢复允许多点触摸
		Input.multiTouchEnabled = true;
	}

	/// <summary>
	/// 检查是否已暂停滑动功能
	/// </summary>
	public bool HasPause
	{
		// This and isEnableRing read the same flag, so pausing also stops the ring recycling in
		// Update.
		get
		{
			return !transform.GetComponent<UIDraggablePanel>().enabled;
		}
	}

	/// <summary>
	/// 暂停滑动功能
	/// </summary>
	public void PauseSlideCards()
	{
		transform.GetComponent<UIDraggablePanel>().enabled = false;
	}

	/// <summary>
	/// 恢复滑动功能
	/// </summary>
	public void RestoreSlideCards()
	{
		transform.GetComponent<UIDraggablePanel>().enabled = true;
	}

	bool isEnableRing
	{
		get
		{
			return transform.GetComponent<UIDraggablePanel>().enabled;
		}
	}

	/// <summary>
	/// Waits one frame before each card, so the loading indicator stays up while at most nine cards
	/// are created over as many frames.
	/// </summary>
	IEnumerator LoadCardsThread()
	{
		AlertManager.ShowLoading(true);
		UIGrid gridCtrl = GetComponent(typeof(UIGrid)) as UIGrid;
		for (int i = 0; i < COUNT_SHOW_CARD; i++)
		{
			if (i >= _allCards.Count)
			{
				break;
			}
			yield return 0;
			if (_allCards == null || _allCards.Count < i - 1 || _allCards[i] == null)
			{
			}
			else
			{
				CardModel cm = _allCards[i];
				GameObject card = Instantiate(CardPrefab) as GameObject;
				Transform cardTrans = card.transform;
				card.AddComponent<CardDragBehaviour>();
				cardTrans.parent = this.transform;
				// Placed far off screen until the grid repositions it on its next update.
				cardTrans.localPosition = new Vector3(10000, 10000, 0);
				cardTrans.localScale = new Vector3(1, this.scaleY, 1);
				cardTrans.localRotation = Quaternion.Euler(new Vector3(rotationX, 0, 0));
				card.GetComponent<LoadCard>().cm = cm;
				// The "#0000" format pads to four digits, so index 7 becomes card0007; the parsing
				// code elsewhere relies on this.
				card.name = "card" + i.ToString("#0000");
				gridCtrl.repositionNow = true;
				_allCardsAndCardTransDic[_allCards[i]] = cardTrans;
				if (onFinishedCreateOneCard != null)
				{
					onFinishedCreateOneCard(i, card);
				}
			}
		}
		AlertManager.ShowLoading(false);
	}

	public bool isSpringEnabled
	{
		get
		{
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp == null)
			{
				return false;
			}
			return sp.enabled;
		}
	}
	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp == null)
		{
			return;
		}
		sp.enabled = false;
	}

	//卡片滑动远动归位的回调方法
	public void CardSpringFinished()
	{
		// Called by UICenterOnChild when centering finishes; the body does no work.
		if (this != null)
		{
		}
	}

	private AddCardAnimCtrlInfo _addCardCtrlInfo = new AddCardAnimCtrlInfo();
	/// <summary>
	/// 设置添加新牌，插入到tagCard之后
	/// </summary>
	/// <param name="insertCard"></param>
	/// <param name="tagCard"></param>
	/// <param name="shouldMoveSlideBar"></param>
	public void SetAddCardAnimCtrl(GameObject insertCard, GameObject tagCard, bool shouldMoveSlideBar)
	{
		// Only records the request; Update picks it up, and an add takes priority over a pending
		// remove.
		_addCardCtrlInfo.isUpdate = true;
		_addCardCtrlInfo.insertCard = insertCard;
		_addCardCtrlInfo.tagCard = tagCard;
		_addCardCtrlInfo.shouldMoveSlideBar = shouldMoveSlideBar;
	}

	private RemoveCardAnimCtrlInfo _removeCardCtrlInfo = new RemoveCardAnimCtrlInfo();
	/// <summary>
	/// 设置移除指定的牌
	/// </summary>
	public void SetRemoveCardAnimCtrl(GameObject tagCard, bool destroy = false)
	{
		_removeCardCtrlInfo.isUpdate = true;
		_removeCardCtrlInfo.tagCard = tagCard;
		_removeCardCtrlInfo.destroy = destroy;
		// With destroy the card is hidden at once and only destroyed in EndAutoMoveForRemoveCard.
		if (destroy)
		{
			_removeCardCtrlInfo.tagCard.SetActive(false);
		}
	}

	/// <summary>
	/// 更新_allCards的卡片信息
	/// </summary>
	/// <param name="removeCardTrans">Remove card trans.</param>
	/// <param name="insertCardTrans">Insert card trans.</param>
	public void ChangeCard(Transform removeCardTrans, Transform insertCardTrans)
	{
		// With no card to remove the index stays 0, so the inserted model goes to the front of the
		// list.
		int index = 0;
		if (removeCardTrans != null)
		{
			CardModel cm = removeCardTrans.GetComponent<LoadCard>().cm;
			//保留被移除的位置
			index = _allCards.IndexOf(cm);
			//将被移除的卡从_allCards中移除
			_allCards.Remove(cm);
			if (_allCardsAndCardTransDic.ContainsKey(cm))
			{
				_allCardsAndCardTransDic.Remove(cm);
			}
		}

		// Example: [A, B, C] with B removed and D inserted gives [A, D, C].
		if (insertCardTrans != null)
		{
			CardModel cm = insertCardTrans.GetComponent<LoadCard>().cm;
			//将追加的实卡信息插入到此处
			_allCards.Insert(index, cm);
			_allCardsAndCardTransDic[cm] = insertCardTrans;
		}
	}

	private MoveAnimStateInfo _moveAnimStateInfo = new MoveAnimStateInfo();
	private Dictionary<CardModel, Transform> _allCardsAndCardTransDic = new Dictionary<CardModel, Transform>();

	/// <summary>
	/// Used when the strip should not scroll: the new model is appended at the position equal to
	/// the current child count. The cleared lists leave End nothing to reattach.
	/// </summary>
	private void PrepareAddCardWhenExistLittleCard()
	{
		_moveAnimStateInfo.isDragAnimationBegin = true;
		_moveAnimStateInfo.cardsToAutoResetParent.Clear();
		_moveAnimStateInfo.cardsToAutoMove.Clear();

		var cm = _addCardCtrlInfo.insertCard.GetComponent<LoadCard>().cm;
		// GetChildCount also counts inactive placeholders, so the slot index can differ from the
		// number of visible cards.
		_allCards.Insert(transform.GetChildCount(), cm);
		_allCardsAndCardTransDic[cm] = _addCardCtrlInfo.insertCard.transform;
	}

	/// <summary>
	/// Scrolls the panel one cell left and moves cards after the target out of the grid so they
	/// keep their world position, which opens a gap for the new card.
	/// </summary>
	private void PrepareAutoMoveLeftSlideForAddCard()
	{
		_moveAnimStateInfo.isDragAnimationBegin = true;
		_moveAnimStateInfo.cardsToAutoResetParent.Clear();
		_moveAnimStateInfo.cardsToAutoMove.Clear();

		int index = 0;
		if (_addCardCtrlInfo.tagCard != null)
		{
			_moveAnimStateInfo.moveVector = new Vector3(-transform.GetComponent<UIGrid>().cellWidth, 0, 0);
			_moveAnimStateInfo.targetLocalPos = transform.localPosition + _moveAnimStateInfo.moveVector;
			// The new card goes right after the target; for example tag card0003 gives index 4.
			index = 1 + int.Parse(_addCardCtrlInfo.tagCard.name.Substring("card".Length));
			int childCount = transform.GetChildCount();
			// Counting down means FindChild still finds each original name before it is changed;
			// with nine children card0008 through card0004 become card0009 through card0005.
			for (int i = childCount - 1; i >= index; i--)
			{
				Transform need2Modify = transform.FindChild("card" + i.ToString("#0000"));
				need2Modify.name = "card" + (i + 1).ToString("#0000");
				// Unity's parent setter keeps world position, so these cards stay still while the
				// panel moves under them.
				need2Modify.parent = transform.parent;
				_moveAnimStateInfo.cardsToAutoResetParent.Add(need2Modify.gameObject);
			}
		}
		else
		{
			// Without a target the movement is zero, so the per-frame step ends the animation on
			// its first call.
			index = 0;
			_moveAnimStateInfo.moveVector = Vector3.zero;
			_moveAnimStateInfo.targetLocalPos = transform.localPosition;
		}

		var cm = _addCardCtrlInfo.insertCard.GetComponent<LoadCard>().cm;
		_allCards.Insert(index, cm);
		_allCardsAndCardTransDic[cm] = _addCardCtrlInfo.insertCard.transform;
	}

	/// <summary>
	/// Chosen when the first named card is removed: the cards to its right are renamed one lower
	/// and slid left themselves, while the panel stays put.
	/// </summary>
	private void PrepareAutoMoveRightSideForRemoveFirstCard()
	{
		_moveAnimStateInfo.isDragAnimationBegin = true;
		_moveAnimStateInfo.cardsToAutoResetParent.Clear();
		_moveAnimStateInfo.cardsToAutoMove.Clear();

		_moveAnimStateInfo.moveVector = new Vector3(-transform.GetComponent<UIGrid>().cellWidth, 0, 0);
		// This is the target for the first card that slides, so it ends at the panel origin.
		_moveAnimStateInfo.targetLocalPos = Vector3.zero;
		int removeIndex = int.Parse(_removeCardCtrlInfo.tagCard.name.Substring("card".Length));

		int childCount = transform.GetChildCount();
		for (int i = removeIndex + 1; i < childCount; i++)
		{
			Transform need2Modify = transform.FindChild("card" + i.ToString("#0000"));
			need2Modify.name = "card" + (i - 1).ToString("#0000");
			_moveAnimStateInfo.cardsToAutoMove.Add(need2Modify.gameObject);
		}

		// Keeps nine cards when more data exists: before the removal, model 9 becomes model 8
		// after it, hence the name card0008.
		if (_allCards.Count > COUNT_SHOW_CARD)
		{
			GameObject card = Instantiate(CardPrefab) as GameObject;
			card.AddComponent<CardDragBehaviour>();
			card.transform.parent = transform;
			card.transform.localScale = new Vector3(1, this.scaleY, 1);
			card.transform.localRotation = Quaternion.Euler(new Vector3(rotationX, 0, 0));
			CardModel cm = _allCards[COUNT_SHOW_CARD];
			card.GetComponent<LoadCard>().cm = cm;
			card.transform.localPosition = new Vector3(10000, 10000, 0);
			card.name = "card" + ((COUNT_SHOW_CARD - 1).ToString("#0000"));
		}
		// Detaching the removed card lets the grid close the gap on its next reposition.
		_removeCardCtrlInfo.tagCard.transform.parent = transform.parent;
		//从_allCards中移除被删除的卡片对象
		CardModel removeCm = _removeCardCtrlInfo.tagCard.GetComponent<LoadCard>().cm;
		_allCards.Remove(removeCm);
		if (_allCardsAndCardTransDic.ContainsKey(removeCm))
		{
			_allCardsAndCardTransDic.Remove(removeCm);
		}
	}

	/// <summary>
	/// For any card other than the first, scrolls the panel one cell right while the cards after
	/// the removed one are detached and renamed one lower, so they close the gap visually.
	/// </summary>
	private void PrepareAutoMoveLeftSideForRemoveCard()
	{
		_moveAnimStateInfo.isDragAnimationBegin = true;
		_moveAnimStateInfo.cardsToAutoResetParent.Clear();
		_moveAnimStateInfo.cardsToAutoMove.Clear();

		_moveAnimStateInfo.moveVector = new Vector3(transform.GetComponent<UIGrid>().cellWidth, 0, 0);
		_moveAnimStateInfo.targetLocalPos = transform.localPosition + _moveAnimStateInfo.moveVector;
		int removeIndex = int.Parse(_removeCardCtrlInfo.tagCard.name.Substring("card".Length));

		int childCount = transform.GetChildCount();
		for (int i = removeIndex + 1; i < childCount; i++)
		{
			Transform need2Modify = transform.FindChild("card" + i.ToString("#0000"));
			need2Modify.name = "card" + (i - 1).ToString("#0000");
			need2Modify.parent = transform.parent;
			_moveAnimStateInfo.cardsToAutoResetParent.Add(need2Modify.gameObject);
		}

		// When more data exists, a new card fills the slot just left of the first real card,
		// keeping nine live cards.
		if (_allCards.Count > COUNT_SHOW_CARD)
		{
			//获取第几张卡片
			int getPosCardIndex = 0;
			//第一个激活卡片的位置
			int countCard = 0;
			//顺序查找第一个激活对象
			for (; countCard < childCount; countCard++)
			{
				Transform need2Modify = transform.FindChild("card" + countCard.ToString("#0000"));
				// Inactive placeholders are skipped; the removed card counts as real even though
				// it may already be hidden.
				if (need2Modify.gameObject.activeSelf || need2Modify.gameObject == _removeCardCtrlInfo.tagCard)
				{
					//计算真实卡数据位置
					if (countCard == 0)
					{
						// No placeholder on the left: the card loads model 9, which becomes index
						// 8 after the removal below, and is named to match.
						getPosCardIndex = COUNT_SHOW_CARD;
					}
					else
					{
						// Example: placeholders card0000 to card0002 and first real card0003 give
						// model 2, which takes over placeholder card0002's position and name.
						getPosCardIndex = countCard - 1;
					}

					break;
				}
			}

			//生成新的卡片
			GameObject card = Instantiate(CardPrefab) as GameObject;
			card.AddComponent<CardDragBehaviour>();
			Transform cardTrans = card.transform;
			cardTrans.parent = transform;
			cardTrans.localScale = new Vector3(1, this.scaleY, 1);
			cardTrans.localRotation = Quaternion.Euler(new Vector3(rotationX, 0, 0));
			//获取实际卡牌数据
			CardModel cm = _allCards[getPosCardIndex];
			card.GetComponent<LoadCard>().cm = cm;
			//如果是插到最前面，将位置复位到初始位置，添加的值
			if (countCard == 0)//第一张卡片即为激活状态
			{
				cardTrans.localPosition = new Vector3(10000, 10000, 0);
				card.name = "card" + (getPosCardIndex - 1).ToString("#0000");
			}
			else
			{
				//获取插入的卡片对象的位置
				Transform cardInsert = transform.FindChild("card" + getPosCardIndex.ToString("#0000"));
				//保留卡片位置信息
				cardTrans.localPosition = cardInsert.localPosition;
				//将卡片名称替换为插入卡的名称
				card.name = cardInsert.name;
				//把之前有位置信息的卡片对象销毁
				Destroy(cardInsert.gameObject);
			}
		}

		// The model is removed only after the index lookups above, which read _allCards as it was
		// before the removal.
		_removeCardCtrlInfo.tagCard.transform.parent = transform.parent;
		//从_allCards中移除被删除的卡片对象
		CardModel removeCm = _removeCardCtrlInfo.tagCard.GetComponent<LoadCard>().cm;
		_allCards.Remove(removeCm);
		if (_allCardsAndCardTransDic.ContainsKey(removeCm))
		{
			_allCardsAndCardTransDic.Remove(removeCm);
		}
	}

	/// <summary>
	/// Reattaches cards detached during Prepare and, if the list outgrew nine, drops one card so
	/// only nine stay live.
	/// </summary>
	private void EndAutoMoveForAddCard()
	{
		_addCardCtrlInfo.isUpdate = false;
		_moveAnimStateInfo.isDragAnimationBegin = false;
		GameObject lastCard = null;
		// Tracks the reattached card with the highest index, the one dropped at the right end.
		int lastCardMaxIndex = int.MinValue;
		//从非active的卡片名称还原成正常编号名称
		for (int i = 0; i < _moveAnimStateInfo.cardsToAutoResetParent.Count; i++)
		{
			GameObject tag = _moveAnimStateInfo.cardsToAutoResetParent[i];
			tag.transform.parent = transform;
			int cardIndex = int.Parse(tag.name.Substring("card".Length));
			if (cardIndex > lastCardMaxIndex)
			{
				lastCardMaxIndex = cardIndex;
				lastCard = tag;
			}
		}
		//移除超出 COUNT_SHOW_CARD 的卡片
		if (_allCards.Count > COUNT_SHOW_CARD)
		{
			// Finds the first active card, skipping placeholders left by ring recycling.
			Transform firstCard = null;
			for (int i = 0; i < transform.GetChildCount(); i++)
			{
				Transform trans = transform.FindChild("card" + i.ToString("#0000"));
				if (trans != null && trans.gameObject.activeSelf)
				{
					firstCard = trans;
					break;
				}
			}

			// Uses the card's right edge, so the test below passes only when the whole card is
			// left of the screen.
			float firstCardPosX = firstCard.position.x + firstCard.collider.bounds.extents.x;
			var firstPos = new Vector3(firstCardPosX, firstCard.position.y, firstCard.position.z);
			var screenPos = _camera3d.WorldToScreenPoint(firstPos);

			// A fully off-screen first card becomes a placeholder so its slot keeps its name;
			// otherwise the rightmost card goes.
			if (screenPos.x < 0)
			{
				if (firstCard == null)
				{
					Debug.LogError("error! firstCard card == null");
				}
				CreateEmptyObject(firstCard.name);
				Destroy(firstCard.gameObject);
			}
			else
			{
				if (lastCard == null)
				{
					Debug.LogError("error! last card == null");
				}
				Destroy(lastCard);
			}
		}
	}

	private void EndAutoMoveForRemoveCard()
	{
		_removeCardCtrlInfo.isUpdate = false;
		_moveAnimStateInfo.isDragAnimationBegin = false;
		//从非active的卡片名称还原成正常编号名称
		for (int i = 0; i < _moveAnimStateInfo.cardsToAutoResetParent.Count; i++)
		{
			GameObject tag = _moveAnimStateInfo.cardsToAutoResetParent[i];
			tag.transform.parent = transform;
		}

		// Without destroy, the removed card stays attached to the panel's parent.
		if (_removeCardCtrlInfo.destroy)
		{
			Destroy(_removeCardCtrlInfo.tagCard);
		}

	}

	void Update()
	{
		// Only one branch runs per frame, and ring recycling waits until no add or remove is
		// pending.
		if (_addCardCtrlInfo.isUpdate)
		{
			ProcessAddCardAnimation();
		}
		else if (_removeCardCtrlInfo.isUpdate)
		{
			ProcessRemoveCardAnimation();
		}
		else if (isEnableRing)
		{
			ProcessCardRing();
		}
	}

	/// <summary>
	/// 处理添加卡片的动画
	/// </summary>
	private void ProcessAddCardAnimation()
	{
		// The non-scrolling path prepares and ends in the same frame, with no animation.
		if (_addCardCtrlInfo.shouldMoveSlideBar == false)
		{
			if (_moveAnimStateInfo.isDragAnimationBegin == false)
			{
				PrepareAddCardWhenExistLittleCard();
			}

			EndAutoMoveForAddCard();
		}
		else
		{
			if (_moveAnimStateInfo.isDragAnimationBegin == false)
			{
				PrepareAutoMoveLeftSlideForAddCard();
			}

			// Covers one cell in timeAutoMoveCard seconds; for example a 200-wide cell, 0.5 s and
			// a 0.02 s frame give an 8-unit step.
			var stepMoveVector = _moveAnimStateInfo.moveVector * Time.deltaTime / timeAutoMoveCard;
			var remainingDis = Vector3.Distance(transform.localPosition, _moveAnimStateInfo.targetLocalPos);
			var stepMoveMagnitude = Vector3.Distance(Vector3.zero, stepMoveVector);
			// When the step would overshoot, the panel moves exactly the remaining offset and the
			// animation ends.
			if (stepMoveMagnitude >= remainingDis)
			{
				transform.GetComponent<UIDraggablePanel>().MoveRelative(_moveAnimStateInfo.targetLocalPos - transform.localPosition);
				EndAutoMoveForAddCard();
			}
			else
			{
				transform.GetComponent<UIDraggablePanel>().MoveRelative(stepMoveVector);
			}
		}
	}

	/// <summary>
	/// 处理移除卡片的动画
	/// </summary>
	private void ProcessRemoveCardAnimation()
	{
		// The name decides the branch; card0000 here is the first slot by name, not necessarily
		// the first visible card.
		if (_removeCardCtrlInfo.tagCard.name.Equals("card0000"))
		{
			if (_moveAnimStateInfo.isDragAnimationBegin == false)
			{
				PrepareAutoMoveRightSideForRemoveFirstCard();
			}

			//自动移动右侧的卡片
			if (_moveAnimStateInfo.cardsToAutoMove.Count == 0)
			{
				EndAutoMoveForRemoveCard();
				return;
			}

			var stepMoveVector = _moveAnimStateInfo.moveVector * Time.deltaTime / timeAutoMoveCard;
			// Remaining distance is measured on the first sliding card only, and the same step is
			// applied to every card.
			var remainingDis = Vector3.Distance(_moveAnimStateInfo.cardsToAutoMove[0].transform.localPosition, _moveAnimStateInfo.targetLocalPos);
			var stepMoveMagnitude = Vector3.Distance(Vector3.zero, stepMoveVector);

			for (int i = 0; i < _moveAnimStateInfo.cardsToAutoMove.Count; i++)
			{
				var cardGo = _moveAnimStateInfo.cardsToAutoMove[i];
				if (stepMoveMagnitude >= remainingDis)
				{
					// Once the step reaches the target, the card is placed at the target plus i
					// cell widths and the animation ends in the same call.
					cardGo.transform.localPosition = _moveAnimStateInfo.targetLocalPos + new Vector3(Mathf.Abs(i * _moveAnimStateInfo.moveVector.x), 0, 0);
					EndAutoMoveForRemoveCard();
					return;
				}
				else
				{
					cardGo.transform.localPosition += stepMoveVector;
				}
			}
		}
		else
		{
			if (_moveAnimStateInfo.isDragAnimationBegin == false)
			{
				PrepareAutoMoveLeftSideForRemoveCard();
			}

			// Same stepping as the add animation, but the panel moves one cell right.
			var stepMoveVector = _moveAnimStateInfo.moveVector * Time.deltaTime / timeAutoMoveCard;
			var remainingDis = Vector3.Distance(transform.localPosition, _moveAnimStateInfo.targetLocalPos);
			var stepMoveMagnitude = Vector3.Distance(Vector3.zero, stepMoveVector);
			if (stepMoveMagnitude >= remainingDis)
			{
				transform.GetComponent<UIDraggablePanel>().MoveRelative(_moveAnimStateInfo.targetLocalPos - transform.localPosition);
				EndAutoMoveForRemoveCard();
			}
			else
			{
				transform.GetComponent<UIDraggablePanel>().MoveRelative(stepMoveVector);
			}
		}
	}

	/// <summary>
	/// 处理循环左右滑动的动画
	/// </summary>
	private void ProcessCardRing()
	{
		// Both lists are rebuilt every frame, because the recycling decisions hold for this pass
		// only.
		if (cardIndexNamesToReuse == null)
		{
			cardIndexNamesToReuse = new List<string>();
		}
		cardIndexNamesToReuse.Clear();
		if (emptyObjectToRemove == null)
		{
			emptyObjectToRemove = new List<GameObject>();
		}

		emptyObjectToRemove.Clear();

		// Expects children named card0000 to card(count-1) without gaps; a missing name logs an
		// error and stops the pass.
		var childCount = this.transform.GetChildCount();
		for (int i = 0; i < childCount; i++)
		{
			Transform trans = this.transform.FindChild("card" + i.ToString("#0000"));
			if (trans == null)
			{
				Debug.LogError("##card" + childCount + "## " + i.ToString("#0000"));
				return;
			}

			// Converts to cells: a card at local x 100 on a panel at -900 with 200-wide cells
			// gives posX -4, past the left border.
			float posX = (trans.localPosition.x + this.transform.localPosition.x) / grid.cellWidth;

			if (trans.gameObject.activeSelf)
			{
				if (posX < LeftOffsetBorder)
				{
					//加载下一张卡片数据
					int num = int.Parse(trans.name.Substring("card".Length));
					// Jumping nine ahead reuses the leftmost card as the next card on the right;
					// for example card0002 becomes card0011 showing _allCards[11], if that many
					// models exist.
					int addIndex = num + 9;
					if (addIndex <= _allCards.Count - 1)
					{
						// The old name gets an inactive placeholder after the loop, so the grid
						// keeps that cell and later names stay contiguous.
						cardIndexNamesToReuse.Add(trans.name);
						//走到底部,需要显示下个实际卡
						trans.GetComponent<LoadCard>().cm = _allCards[addIndex];//卡片数据替换
						trans.GetComponent<LoadCard>().SetCardBackImgWithBackUp();
						trans.name = "card" + addIndex.ToString("#0000");
						trans.GetComponent<LoadCard>().ReLoad();
					}
				}
				if (posX > RightOffsetBorder)
				{
					int num = int.Parse(trans.name.Substring("card".Length));
					int addIndex = num - 9;
					if (addIndex >= 0)
					{
						// Going back nine, the placeholder already holding that name is destroyed,
						// because this card now takes its name and cell.
						emptyObjectToRemove.Add(this.transform.FindChild("card" + addIndex.ToString("#0000")).gameObject);
						trans.GetComponent<LoadCard>().cm = _allCards[addIndex];
						trans.GetComponent<LoadCard>().SetCardBackImgWithBackUp();
						trans.name = "card" + addIndex.ToString("#0000");
						trans.GetComponent<LoadCard>().ReLoad();
					}
				}
			}
		}

		foreach (var cardName in cardIndexNamesToReuse)
		{
			CreateEmptyObject(cardName);
		}

		foreach (var go in emptyObjectToRemove)
		{
			Destroy(go);
		}

		// Placeholders must take up cells and children must sort by name, or the reused cards
		// would land in the wrong positions.
		grid.hideInactive = false;
		grid.sorted = true;
		grid.repositionNow = true;
	}

	/// <summary>
	/// Inactive placeholder that keeps a named slot in the grid without showing a card.
	/// </summary>
	private void CreateEmptyObject(string name)
	{
		var emptyObj = new GameObject("emptyGameObject");
		emptyObj.name = name;
		emptyObj.SetActive(false);
		emptyObj.transform.parent = transform;
		emptyObj.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Prefab cloned for every card; each clone needs a LoadCard component for the code above.
	/// </summary>
	public GameObject CardPrefab;
}
