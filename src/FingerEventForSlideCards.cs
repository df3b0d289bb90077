/*
 * Turns FingerGestures drag events into card-sliding callbacks. Register subscribes to the global
 * drag-begin and drag-move events, and UnRegister removes them, so the two calls must be paired.
 * Each drag begin resets the stored position and flags. The first move of a drag decides whether
 * moving starts. Once moving, every move reports the finger position and the translation since the
 * previous event.
 */
using UnityEngine;

//点击面板左右滑动时，响应touch时间而不是drag事件，这时候需要扩大可视面板外的滑动区域
public class FingerEventForSlideCards 
{
    const bool _showDebugInfo = false;

    public delegate void OnFingerEventStartMovingCard(Vector2 fingerPos);
    public OnFingerEventStartMovingCard onFingerEventStartMovingCard;

    public delegate void OnFingerEventMovingCard(Vector2 screenFingerPos, Vector2 translate);
    public OnFingerEventMovingCard onFingerEventMovingCard;
	
	private bool _needJudgeDragDirection = true;//某些时候（扫荡时）滚轴卡牌要把直接小于touch距离的触控滑动也算作filter（从而使滑动方向移动到滚轴上居中的卡）

	private bool _isFirstMove = true;//这一次draginput有效，已经产生了移动后，要把为了飘动而产生的多一次delta清除掉。

    public bool IsMoving { get { return _isMoving; } }
    /// <summary>
    /// Reset by each drag begin and by UnRegister, and set only through StartMoving.
    /// </summary>
    bool _isMoving = false;

    Vector2 _lastPos;

    public Vector2 LastMovingPosition { get { return _lastPos; } }

    /// <summary>
    /// Passing false makes the first move of any drag start moving, whatever its direction.
    /// </summary>
    public void Register( bool needJudgeDragDirection)
    {
        FingerGestures.OnFingerDragBegin += OnFingerDragBegin;
        FingerGestures.OnFingerDragMove += OnFingerDragMove;
		_needJudgeDragDirection = needJudgeDragDirection;
    }
    public void UnRegister()
    {
        FingerGestures.OnFingerDragBegin -= OnFingerDragBegin;
        FingerGestures.OnFingerDragMove -= OnFingerDragMove;
        _isMoving = false;
    }

    void OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {
        _lastPos = startPos;
		_isFirstMove = true;
        _isMoving = false;
    }
    void OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        // Translation is measured against the last stored position, not the library's delta. For
        // example, a start at (100,200) followed by a move to (110,240) gives (10,40).
        Vector2 translate = fingerPos - _lastPos;
        _lastPos = fingerPos;

        // 对锁定向左右移动的情形做处理
        // (注: 当向左右方向移动的距离比向上下方向移动的距离小时, 不进行左右移动功能)
        if (!_isMoving && _isFirstMove)
        {
			// Only the first move of a drag can start moving. With direction checking on, it
			// starts only when the vertical part outweighs the horizontal one: (10,40) starts, but
			// (40,10) leaves the whole drag ignored until the next drag begin.
			if (!_needJudgeDragDirection) {
				StartMoving (fingerPos);
			}
			else if (Mathf.Abs (translate.y) > Mathf.Abs (translate.x)) {
				StartMoving (fingerPos);
			}
        }

        if (_isMoving && onFingerEventMovingCard != null)
        {
            onFingerEventMovingCard.Invoke(fingerPos, translate);
        }

		_isFirstMove = false;
    }

    void StartMoving(Vector2 fingerPos)
    {
        if (onFingerEventStartMovingCard != null)
        {
            onFingerEventStartMovingCard.Invoke(fingerPos);
        }

        _isMoving = true;
    }

}
