/*
 * Builds the assistant panel for one card. ShowFujiang instantiates and parents the prefab, then
 * starts the Init coroutine on it. Init shifts depths and reads the card's assistants right away,
 * then creates the three slot items one frame apart and repositions the grid after each.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FujiangCtrl : MonoBehaviour {

	public UIGrid ItemsGrid;
	public Transform chooseCardFrameAnchor;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static void ShowFujiang( GroupModelType groupType, CardGroupModel group ,  CardInfoBehaviour parentCtrl,Transform parentTr, CardModel cm,int addDepth )
	{
		GameObject goPrefab = Instantiate(Resources.Load("ScenePrefabs/CardInfo/FuJiang")) as GameObject;
		
		//加载组件
		Transform prefabTr = goPrefab.transform;
		prefabTr.parent = parentTr;
		prefabTr.localPosition = Vector3.zero;
		prefabTr.localScale = Vector3.one;
		
		FujiangCtrl fujiangCtrl = goPrefab.GetComponent<FujiangCtrl>();
		// The coroutine runs up to its first yield inside this call, so the depth shift and the
		// assistant lookup happen before ShowFujiang returns.
		fujiangCtrl.StartCoroutine(fujiangCtrl.Init(groupType, group, parentCtrl,cm, addDepth));
	}
	
	IEnumerator Init( GroupModelType groupType, CardGroupModel group , CardInfoBehaviour parentCtrl, CardModel cm,int addDepth )
	{
		Common.AddDepthOfChilds( this.gameObject, addDepth );
		CardModel[] fujiangs = group.GetFujiangs(cm.pcId);

        for (int i = 0; i < 3; i++)
        {
            yield return 0;
            FujiangCtrlItem.ShowItem(groupType, group, parentCtrl, cm, fujiangs, (FujiangCtrlItemEnum)i, ItemsGrid.gameObject, chooseCardFrameAnchor.gameObject, addDepth);
            ItemsGrid.Reposition();
        }
	}

	// 副将帮助按钮
	void OnClickHelp(){
		HelpCtrl.GetInstance(false , string.Empty , HelpCtrl.HELP_SHOUYOU_FUJIANG , HelpCtrl.TIP_TEXT_DIAOLUO_ALPHA );
	}
}
