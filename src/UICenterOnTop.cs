using UnityEngine;
/// <summary>
/// 置顶控件
/// </summary>
public class UICenterOnTop : MonoBehaviour
{
	/// <summary>
	/// This is used as the distance from the top edge.
	/// </summary>
	public float centerFirstCellOffsetY;//距离顶端的距离
	public Vector3 realCenterOffset;//距离真实的位置
	// Callback to be triggered when the centering operation completes
	public static SpringPanel.OnFinished onFinished;
	UIDraggablePanel mDrag;
	GameObject    mCenteredObject = null;

	Vector3 cppoint;
	public GameObject pressObject;
	

	public delegate void onDragEvent(GameObject Centercard); // Our new event type 
	public static event onDragEvent DragEventRec; // The event variable  

	/// <summary>
	/// Currently centered object.
	/// </summary>

	public GameObject centeredObject {
		get { return mCenteredObject; }
	}

	// Use this for initialization
	void Start ()
	{
		if (this.transform.GetChildCount() != 0) {
				mCenteredObject = this.transform.GetChild(0).gameObject; 
		} else {
			mCenteredObject = null;
		}
				
		
	}
	
	void OnEnable ()
	{
		Recenter();
	}
	void OnDragFinished ()
	{
		if (enabled)
		{
	      Recenter();
		}
	}
	
	/// <summary>
	/// Recenter the draggable list on the center-most child.
	/// </summary>

	public void Recenter (Transform transCenter = null)
	{
		if (mDrag == null)
		{
			mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			if (mDrag == null)
			{
				Debug.LogWarning(GetType() + " requires " + typeof(UIDraggablePanel) + " on a parent object in order to work", this);
				enabled = false;
				return;
			}
			else
			{
				mDrag.onDragFinished = OnDragFinished;

				if (mDrag.horizontalScrollBar != null) mDrag.horizontalScrollBar.onDragFinished = OnDragFinished;
				if (mDrag.verticalScrollBar != null) mDrag.verticalScrollBar.onDragFinished = OnDragFinished;              
			}
		}
		if (mDrag.panel == null) return;
		
		// Calculate the panel's center in world coordinates
		Vector4 clip = mDrag.panel.clipRange;
		Transform dpt = mDrag.panel.cachedTransform;
		// realCenterOffset moves the snap point away from the true clip centre, which is how items
		// snap to the top instead of the middle.
		Vector3 center = dpt.localPosition + realCenterOffset;
		center.x += clip.x;
		center.y += clip.y;
		
		if (dpt.parent != null) center = dpt.parent.TransformPoint(center);
		
		// Offset this value by the momentum
		Vector3 offset = center - mDrag.currentMomentum *  (mDrag.momentumAmount * 0.1f);
		mDrag.currentMomentum = Vector3.zero;
		
		// Determine the closest child
		float min = float.MaxValue;
		Transform closest = null;
		Transform trans = transform;
		
		if (transCenter != null) {
			closest = transCenter;
		} else {
       		for (int i = 0, imax = trans.childCount; i < imax; ++i) 
		    {
				Transform child = trans.GetChild(i);
				UIDragPanelContents dictance = child.GetComponent<UIDragPanelContents>();
				// Only children with UIDragPanelContents can be snapped to.
				if (dictance == null) continue;
				float sqrDist = Vector3.SqrMagnitude(child.position - offset);
				
				if (sqrDist < min)
				{
					min = sqrDist;
					closest = child;
				}
			}
		}

		if (closest != null)
		{
			mCenteredObject = closest.gameObject;	 
			// Listeners are told about the new item before the panel starts moving.
			if (DragEventRec != null)
			{		  
			    DragEventRec(mCenteredObject);
			}
			// Figure out the difference between the chosen child and the panel's center in local coordinates
			Vector3 cp = dpt.InverseTransformPoint(closest.position);
			Vector3 cc = dpt.InverseTransformPoint(center);
			Vector3 moveV = cp - cc;
			
			// Do not move along axes the panel cannot scroll
			if (mDrag.scale.x == 0f) moveV.x = 0f;
			if (mDrag.scale.y == 0f) moveV.y = 0f;
			if (mDrag.scale.z == 0f) moveV.z = 0f;
			
			// Move the panel to center on the child
			Vector3 pos = dpt.localPosition - moveV;
			
			
			UIGrid grid = gameObject.GetComponent<UIGrid>();
			if(grid == null)
			{
				grid = gameObject.GetComponentInChildren<UIGrid>();
			}
			if(grid == null)
			{
				Debug.LogError("NULL");
				return;
			}
			
			Vector3 wh = new Vector3(grid.cellWidth , grid.cellHeight , 0);
			
			Vector4 clipR = NGUITools.FindInParents<UIPanel>(gameObject).clipRange;
			
			//  如果拖动的方向是水平的
			if(mDrag.scale.x != 0)
			{
				// Horizontal position is limited to the left edge: with a clip width of 600 and a
				// cell of 100, pos.x is at most -250.
				float minX = -(clipR.z -wh.x)/2;
				if(pos.x > minX)
				{
					pos.x = minX;
				}
			}

			//  如果拖动的方向是垂直的
			if(mDrag.scale.y != 0)
			{
				// Vertical position is limited so the first cell stays at the top: with a clip
				// height of 400 and a cell of 80, pos.y is at least 160.
				float minY = (clipR.w - wh.y)/2f;
				if(pos.y < minY)
				{
					pos.y = minY;
				}
			}
			
			SpringPanel.Begin(mDrag.gameObject, pos, 8f).onFinished = onFinished;
		}
		else mCenteredObject = null;
	}
}
