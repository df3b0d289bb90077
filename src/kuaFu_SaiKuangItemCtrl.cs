/*
 * Builds and refreshes a framed group of player faces. Show loads one of two prefabs, places it
 * under the anchor and passes the group data to init. init reuses the face controllers it already
 * created, matched by index, creates new ones only for extra players and hides any left over, so
 * RefreshDataAndUI can repaint the same item with another group.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One group shown by an item: the title name, an id used in the object's name, the players, and
/// SelectgpIds, which new faces use to set their check state.
/// </summary>
public class KuaFuSaiKuangData
{
	public string name;
	public int id;
	public List<KuaFuFaceData> players;
	public int selfId;
	public string SelectgpIds;
}
/// <summary>
/// 显示人的框
/// </summary>
public class kuaFu_SaiKuangItemCtrl : MonoBehaviour {
	public UIGrid faceAnchor;
	public UILabel title;

	private KuaFuSaiKuangData _currData;
	private List<KuaFuSaiKuangFaceCtrl> _existFaceCtrl = new List<KuaFuSaiKuangFaceCtrl>();

	void Start ()
	{

	}
	void Update ()
	{

	}
	public static kuaFu_SaiKuangItemCtrl Show(Transform anchor,KuaFuSaiKuangData data,bool isJueSai,bool isShowCheckBox = true,string layer = "3DUI")
	{
		string path = isJueSai? "ScenePrefabs/KuaFu/KuaFu_JueSaiSaiKuangItem":"ScenePrefabs/KuaFu/KuaFu_SaiKuangItem";
		UnityEngine.GameObject go = (UnityEngine.GameObject)  UnityEngine.Object.Instantiate( UnityEngine.Resources.Load(path)) as UnityEngine.GameObject;
		Transform tf = go.transform;
		tf.parent = anchor.transform;
		tf.localPosition = Vector3.zero;
		tf.localScale = Vector3.one;
		// The format "#0000" pads to four digits, so id 7 gives "item0007".
		tf.name = "item"+data.id.ToString("#0000");
		if(layer!="3DUI")
			Common.ChangeLayerTo(tf,layer);
		kuaFu_SaiKuangItemCtrl ctrl = go.GetComponent<kuaFu_SaiKuangItemCtrl>();
		ctrl.init(data,isShowCheckBox);
		return ctrl;
	}
	 private void init(KuaFuSaiKuangData data,bool isShowCheckBox = true)
	{
		_currData = data;
		title.text = _currData.name;
		// A null player list hides the whole face grid; an empty list leaves the grid shown with
		// all existing faces hidden.
		if(_currData.players != null )
		{	faceAnchor.gameObject.SetActive(true);
			GameObject faceContainer = faceAnchor.gameObject;
			List<KuaFuFaceData> players = _currData.players;
			//显示点击选中效果
			for(int i=0;i<players.Count;i++)
			{
				// Reused faces go only through RefreshAndInitInfo; the check-box setup below runs
				// just for newly created faces.
				if(_existFaceCtrl.Count>i)
				{  _existFaceCtrl[i].RefreshAndInitInfo(players[i],string.Empty,true);}
				else 
				{
					GameObject face = KuaFuSaiKuangFaceCtrl.Show(faceContainer,1,10,players[i]);
					KuaFuSaiKuangFaceCtrl faceCtrl = face.GetComponent<KuaFuSaiKuangFaceCtrl>();
					//显示打钩状态
					if(isShowCheckBox)
					{
					   faceCtrl.SetCheckBoxInfo(true,faceCtrl.setCheckState(data.SelectgpIds),string.Empty);
					   faceCtrl.checkBox.enabled = false;
						faceCtrl.checkBox.gameObject.SetActive(true);
					}
					else 
						faceCtrl.checkBox.gameObject.SetActive(false);
					_existFaceCtrl.Add(faceCtrl);
				}
				faceAnchor.repositionNow = true;
			}
			//隐藏其他的
			if(_existFaceCtrl.Count >_currData.players.Count)
			{
				// For example, after 5 faces were created, a group of 3 refreshes faces 0 to 2 and
				// hides faces 3 and 4.
				for(int i=_currData.players.Count;i<_existFaceCtrl.Count;i++)
				{
					_existFaceCtrl[i].gameObject.SetActive(false);
				}
			}
		}
		else 
			faceAnchor.gameObject.SetActive(false);
	}
	 public void RefreshDataAndUI(KuaFuSaiKuangData data,bool isShowCheckBox = true)
	 {
		 gameObject.SetActive(true);
		 init(data,isShowCheckBox);
	 }
}
