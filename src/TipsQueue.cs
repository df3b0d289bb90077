/*
 * Keeps a separate queue of numeric battle tips for each target and releases at most one tip per
 * target every _interval seconds. The instance publishes itself in Start for GetInstance and warms
 * the object pool with tip objects there. CreateTip places each pooled tip above its target with a
 * height offset that depends on faction and on whether the target is a card.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BattleLogic;

public class TipsQueue : MonoBehaviour
{
    #region initializing

	/// <summary>
	/// Set in Start and cleared in OnDestroy, so GetInstance returns null before Start runs.
	/// </summary>
	private static TipsQueue _instance;

	const float _interval = 0.2f;

	public GameObject DigitTipsPrefab;
	public int CountPreloadTips;


    Dictionary<GameObject, Queue<TipModel>> _dicTargetQueue = new Dictionary<GameObject, Queue<TipModel>>();

    float _intervalTimer = _interval;

	public static TipsQueue GetInstance()
	{
		return _instance;
	}

	void Start()
	{
		_instance = GetComponent<TipsQueue>();

		PreloadTips();
	}

	void OnDestroy()
	{
		_instance.ClearAll();
		_instance = null;
	}

	public void Enqueue(BattleTipType tipType, GameObject target, int val, CardFaction faction)
	{
        if (!BattleOption.NeedShowTips)
            return;
        TipModel tipModel;
        tipModel.tipType = tipType;
        tipModel.val = val;
        tipModel.faction = faction;
        // A queue is created on a target's first tip. Queues are removed only by ClearAll, so
        // QueueCount counts targets seen, not pending tips.
        if (!_dicTargetQueue.ContainsKey(target))
        {
            Queue<TipModel> tmpQueue = new Queue<TipModel>();
            _dicTargetQueue.Add(target, tmpQueue);
        }
        _dicTargetQueue[target].Enqueue(tipModel);
	}
    

	public void ClearAll()
	{
        _dicTargetQueue.Clear();
	}
    #endregion
    
    public int QueueCount
    {
        get
        {
            return _dicTargetQueue.Count;
        }
    }

    #region FixedUpdate
    void FixedUpdate()
    {
        if (!BattleOption.NeedShowTips)
            return;
        if (_intervalTimer >= _interval)
        {
            _intervalTimer = 0f;
            // Each target with something queued gets one tip per interval, and all targets advance
            // together.
            foreach (GameObject target in _dicTargetQueue.Keys)
            {

                Queue<TipModel> theQueue = _dicTargetQueue[target];
                if (theQueue.Count > 0)
                {
                    TipModel tipModel = theQueue.Dequeue();
                    CreateTip(target, tipModel);
                }
            }
        }
        else
            _intervalTimer += Time.fixedDeltaTime;
    }
    #endregion

    #region Create Tips
    void PreloadTips()
    {
        Debug.Log("preload tips count: " + CountPreloadTips);
        // The tips are created and then returned to the pool straight away, which fills the pool
        // before battle.
        GameObject[] objs = new GameObject[CountPreloadTips];
        for (int i = 0; i < CountPreloadTips; i++)
        {
            objs[i] = ObjectPoolManager.CreatePooled(DigitTipsPrefab);
            objs[i].GetComponent<DigitContent>().DigitString = "000000";
        }
        for (int i = 0; i < CountPreloadTips; i++)
        {
            ObjectPoolManager.DestroyPooled(objs[i]);
        }
    }

	void CreateTip(GameObject target, TipModel tm)
	{ 
		
		// Tips for a destroyed target are dropped.
		if (target == null)
			return;
		GameObject tipObject = ObjectPoolManager.CreatePooled(DigitTipsPrefab, Vector3.one, Quaternion.Euler(new Vector3(0, 0, 0)));
		DamageTips digitTips = tipObject.GetComponent<DamageTips>();
		// Tips rise by the target's scale.y / 1.5 (scale 3 gives +2). Cards add 2 more, and other
		// targets add 5 more, plus 5 on z when the faction is not red.
		Vector3 position = target.transform.position + new Vector3(0f, target.transform.localScale.y / 1.5f, 0f);
        BattleCardModel bcm = target.GetComponent<BattleCardModel>();
        if (tm.faction == CardFaction.FS_A_RED)
        {
            if (bcm == null)
                position += new Vector3(0f, 5f, 0f);
            else
                position += new Vector3(0f, 2f, 0f);
        }
        else
        {
            if (bcm == null)
                position += new Vector3(0f, 5f, 5f);
            else
                position += new Vector3(0f, 2f, 0f);
        }

		digitTips.InitDigitTips(position, tm.val, tm.tipType, tm.faction);

	}

    #endregion
}
