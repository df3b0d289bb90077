/*
 * Instantiates and fills one armory entry. ShowBuilding loads the ArmoryItem prefab from
 * Resources, parents it under the given object, raises its depth and calls InitUI. InitUI stores
 * the owning ArmoryCtrl and the data, sets the label and starts a texture load. A click on the
 * entry logs its name and forwards to the OrdInfo scene.
 */
using UnityEngine;
public class ArmoryItemCtrl : MonoBehaviour
{
	public UILabel name;
	public GameObject texture;
	public GameObject modelAnchor;
	
	private ArmoryCtrl _aCtrl;
	private ArmoryItemData _bData;
	// Use this for initialization
	void Start () {
        
	}
    
	public static ArmoryItemCtrl ShowBuilding (ArmoryCtrl aCtrl, GameObject parent, ArmoryItemData bData
	                                           ,int addDepth)
	{
		GameObject bkGO = UnityEngine.GameObject.Instantiate(Resources.Load("ScenePrefabs/Fengdi/ArmoryItem")) as GameObject;
		bkGO.transform.parent = parent.transform;
		bkGO.transform.position = Vector3.zero;
		bkGO.transform.localScale = Vector3.one;
		Common.AddDepthOfChilds(bkGO, addDepth);
		
		ArmoryItemCtrl bkc = bkGO.GetComponent<ArmoryItemCtrl>();
		bkc.InitUI(aCtrl, bData);
		return bkc;
	}    
    
	private void InitUI(ArmoryCtrl aCtrl, ArmoryItemData data)
    {
		_aCtrl = aCtrl;
		_bData = data;
		
		this.name.text = data._name.ToString();
        // For an _img of tower_3 the path becomes FengDi/tower_3.png.
        string img = "FengDi/" + data._img + ".png";
		TextureLoader.BeginLoad(texture, img, delegate(StTxtResponse rst)
		{
			// MakePixelPerfect runs inside the load callback, so the texture is only resized once
			// the image has arrived.
			texture.GetComponent<UITexture>().MakePixelPerfect();
		},false,false,string.Empty);  
	}	

    private void OnClickThis()
    {
        Debug.LogError(_bData._name);
        App.Forward(Scenes.OrdInfo);
    }
}
