/*
 * Pops up a list of id-and-description choices under a parent and reports the picked one through a
 * callback. Show instantiates the frame prefab and applies depth and layer. init then stores them
 * for later item creation and calls Refresh. Refresh reuses item controls already built, creates
 * new ones for extra entries and hides leftovers. Clicking any item calls the callback and then
 * hides the frame, which the next Refresh shows again.
 */
using UnityEngine;
using System.Collections.Generic;

public class IdAndDescItemData
{
	public int id;
	public string desc;
	
	public IdAndDescItemData(int id, string desc)
	{
		this.id = id;
		this.desc = desc;
	}
}

public class CommonChooseItemFrameCtrl : MonoBehaviour {
	
	private List<IdAndDescItemData> items;
	
	public UIGrid itemsAnchor;
	
	public Transform bgSprite;
	private Vector3 _bgLocalScale;
	
	private CallBackIntAndDesc _onClickCallBack;
	
	private List<CommonChooseItemCtrl> _existItem = null;
	
	private int _addDepth;
	private string _layer;
	
	//==========================================
	void Awake()
	{
		// Caches the prefab's background scale so Refresh can change only its height.
		_bgLocalScale = bgSprite.localScale;	
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public static CommonChooseItemFrameCtrl Show(Transform parent, Vector3 localPos,
									List<IdAndDescItemData> items, 
									int addDepth, string layer, 
									CallBackIntAndDesc  chooseSuccess)
	{
		GameObject frameObj    = Instantiate(Resources.Load ("ScenePrefabs/Common/CommonChooseItemFrame")) as GameObject;
		Common.AddDepthOfChilds(frameObj, addDepth);
        Common.ChangeLayerTo(frameObj.transform, layer);
		
		Transform trans        = frameObj.transform;
		trans.parent = parent;
		trans.localPosition = localPos;
		trans.localScale    = Vector3.one;
		
		CommonChooseItemFrameCtrl ctrl = frameObj.GetComponent<CommonChooseItemFrameCtrl>();
		ctrl.init(items, addDepth, layer, chooseSuccess);
		
		return ctrl;
	}
	
	private void init(List<IdAndDescItemData> items,
										int addDepth, string layer,
										CallBackIntAndDesc  chooseSuccess)
	{
		_addDepth = addDepth;
		_layer = layer;
		_onClickCallBack = chooseSuccess;
		
		Refresh(items);
	}
	
	public void Refresh(List<IdAndDescItemData>	items)
	{
		if(_existItem == null)
		{
			_existItem = new List<CommonChooseItemCtrl>();
		}
				
		gameObject.SetActive(true);
				
		// Height grows by 45 per item plus 30, so 3 items give 165.
		bgSprite.localScale = new Vector3(_bgLocalScale.x, (45 * items.Count) + 30, _bgLocalScale.z);
				
        Transform anchor = itemsAnchor.transform;
        for (int i = 0; i < items.Count; i ++)
        {
            // Existing controls are updated in place rather than recreated.
            if (_existItem.Count > i)
            {
                _existItem[i].Refresh(items[i]);
            }
            else
            {
            	CommonChooseItemCtrl itemCtrl = CommonChooseItemCtrl.Show(anchor, items[i], _addDepth, _layer,
                            new CallBackIntAndDesc((data)=>{
                            	// The callback may be null; the frame hides either way.
                            	if(_onClickCallBack != null)
                            	{
                                	_onClickCallBack(data);
                            	}
                            	HideThis();
                }));
                _existItem.Add(itemCtrl);
            }
        }
        // When the list shrinks, say from 5 items to 3, controls 3 and 4 are deactivated but kept
        // for reuse.
        for (int i = items.Count; i < _existItem.Count; i ++)
        {
            _existItem[i].gameObject.SetActive(false);
        }
	}
	
	private void HideThis()
	{
		gameObject.SetActive(false);
	}
}
