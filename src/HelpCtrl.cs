/*
 * Shows one reusable help popup that holds either an instantiated prefab or text looked up by id
 * in help.json. GetInstance creates the frame under the Panel base object only when no instance
 * exists. It then resets all content, fills it and activates it on the Effect layer. Escape hides
 * the popup without destroying it, so the next call reuses it. Destroying it clears the static
 * instance, so a new frame is built.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpCtrl : MonoBehaviour {
	public UILabel describe;
	public Transform contentAnchor;
	public Transform frameContent;
	public GameObject descGo;
	
	public GameObject dragContentBig;
	public GameObject cantDragContentSmall;
	public UILabel dragDesc;
	
	public UIDraggablePanel dragPanel;
	
	public Transform contentGo;
	
	/// <summary>
	/// The one live popup, shared by all callers until the object is destroyed.
	/// </summary>
	private static HelpCtrl _instance = null;

	// help.json ids of the screens that name their help here, and the frame scale those use.
	public const int HELP_SHOUYOU_PEIYANG = 2;
	public const int HELP_SHOUYOU_FUJIANG = 3;
	public const float TIP_TEXT_DIAOLUO_ALPHA = 1f;

	public enum SYSTEM_TYPE
	{
		CARD_ACTIVE_SKILL_UP = 4,
	}
	
	void Awake()
	{
		SceneManager.GetInstance().AddForwardDestroy(gameObject);
	}
	void OnDestroy()
	{
		_instance = null;
	}
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			CloseIt();
		}
	}
	
	public static HelpCtrl GetInstance(bool isNewPrefab, GameObject prefab, int contendIdIfNotPrefab, float frameScale, 
		bool canDrag = true, string existInfo = "", float localPosX = 0, float localPoxY = 0 )
	{
		if(_instance == null){
			GameObject helpGo 		= Instantiate(Resources.Load ("ScenePrefabs/CardInfo/HelpFrame")) as GameObject;
				
			Transform trans			= helpGo.transform;
			trans.parent 			= ObjectManage.GetBaseObject("Panel").transform;
			trans.localPosition 	= Vector3.zero;
			trans.localScale 		= Vector3.one;
			
			_instance 				= helpGo.GetComponent<HelpCtrl>();
		}
		
		_instance.frameContent.localScale			= Vector3.one * frameScale;
		

		// Each call clears old content and hides all three display parts, so nothing from a
		// previous help remains.
		Common.ClearAllOldContents(_instance.contentAnchor, false, new string[0]);
		_instance.describe.text 	= string.Empty;
		_instance.dragDesc.text 	= string.Empty;
		_instance.dragContentBig.SetActive(false);
		_instance.cantDragContentSmall.SetActive(false);
		_instance.descGo.SetActive(false);
		
		_instance.contentGo.localPosition = new Vector3(localPosX, localPoxY, 0);
		
		// A prefab goes under the content anchor; otherwise a text label is used and descGo is
		// shown.
		if(isNewPrefab){
			GameObject helpCardGo 	= Instantiate(prefab)as GameObject;
			Transform trans			= helpCardGo.transform;
			trans.parent 			= _instance.contentAnchor;
			trans.localScale		= Vector3.one;;
			trans.localPosition		= new Vector3(0, 0, 0);
		}else{
			string content			= _instance.GetContentById(contendIdIfNotPrefab);
			// Empty help.json text falls back to existInfo.
			if(string.IsNullOrEmpty(content))
			{
				content = existInfo;
			}
			if(content != null){
				string show 		= content;
				
				// canDrag picks the scrollable large label over the fixed small one.
				if (canDrag)
				{
					_instance.dragDesc.text 	= show;
					_instance.dragContentBig.SetActive(true);
				}else{
					_instance.describe.text 	= show;
					_instance.cantDragContentSmall.SetActive(true);
				}
			}else{
				// Reached only when existInfo is null, since the lookup never returns null.
				_instance.describe.text 	= string.Empty;
				_instance.cantDragContentSmall.SetActive(true);
			}
			_instance.descGo.SetActive(true);
		}
		
		_instance.ShowTip();
		
		return _instance;
	}
	
    public static HelpCtrl GetInstance(bool isNewPrefab, string contentPath, int contendIdIfNotPrefab = -1, float frameScale = 1f,
		bool canDrag = true, string existInfo = "", float localPosX = 0, float localPoxY = 0 )
    {
        GameObject content  = Resources.Load(contentPath) as GameObject;
        return GetInstance(isNewPrefab, content, contendIdIfNotPrefab, frameScale, canDrag, existInfo, localPosX, localPoxY);
    }
	
	
	public void ShowTip()
	{
		Common.ChangeLayerTo(transform, "Effect");
		ActiveGO(true);
	}
	
	public void ActiveGO(bool isAt)
	{
		gameObject.SetActive(isAt);
	}
	
	private void CloseIt()
	{
		if(_instance != null)
		{
			// Resets the scroll so the next opening does not keep the old scroll offset.
			_instance.dragPanel.ResetPosition();
		}
		ActiveGO(false);
	}
	
	private string GetContentById(int id)
	{
		string content 			= string.Empty;
		Dictionary<string, object> allHelp		 = DataService.GetData("help.json") as Dictionary<string, object>;
		// A missing id yields an empty string; otherwise each line ends in a newline, so lines a
		// and b give a, newline, b, newline.
		if(allHelp.ContainsKey(id.ToString()))
		{
			List<object> list 	= allHelp[id.ToString()] as List<object>;
			for(int i = 0; i < list.Count ; i ++)
			{
				content 		= content + list[i] + "\n" ;
			}
		}
		return content;
	}
	
	/// <summary>
	/// Same lookup as GetContentById, usable without an instance.
	/// </summary>
	public static string prefabGetContentById(int id)
	{
		string content 			= string.Empty;
		Dictionary<string, object> allHelp		 = DataService.GetData("help.json") as Dictionary<string, object>;
		if(allHelp.ContainsKey(id.ToString()))
		{
			List<object> list 	= allHelp[id.ToString()] as List<object>;
			for(int i = 0; i < list.Count ; i ++)
			{
				content 		= content + list[i] + "\n" ;
			}
		}
		return content;
	}
}
