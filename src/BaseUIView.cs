/*
 * Sets up each view on Awake. When anchorMainCamera is set, every UIAnchor on this object and its
 * children is pointed at the main camera and moved to the local origin. After that, a static table
 * of starting z values per ConfigViewType is built, which all views share.
 */
using System.Collections.Generic;
using UnityEngine;
using Config;

//负责组装，将View层分离开
public class BaseUIView : MonoBehaviour {
    public ConfigViewType configViewType; //View层类型
    public bool anchorMainCamera = false;
    protected static Dictionary<ConfigViewType, int> dicConfigZStart;

    protected void Awake() {
		if(anchorMainCamera){
			//anchor主相机
	    	UIAnchor[] anchorsScene = this.GetComponentsInChildren<UIAnchor>();
			for(int i = 0;i < anchorsScene.Length;i++){
				anchorsScene[i].uiCamera = Camera.mainCamera;
				anchorsScene[i].transform.localPosition = Vector3.zero;
			}
		}
        InitConfig();
    }

	private static int _zOrderRange = 50;
    private void InitConfig() {
        // The field is static, so the table is filled by the first view to wake and reused by
        // every later one; Scene and View both start at 0, and the later layers start at
        // increasing values.
        if (dicConfigZStart == null) {
            dicConfigZStart = new Dictionary<ConfigViewType, int>();
			dicConfigZStart.Add(ConfigViewType.Scene,0);
			dicConfigZStart.Add(ConfigViewType.View,0);
			dicConfigZStart.Add(ConfigViewType.HeadFrame, 100);
			dicConfigZStart.Add(ConfigViewType.Dialog, 200);			
			dicConfigZStart.Add(ConfigViewType.Alert, 800);			
			dicConfigZStart.Add(ConfigViewType.Guide, 1000);
			dicConfigZStart.Add(ConfigViewType.NetLoading, 1500);
        }
    }
}
