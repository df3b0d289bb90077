/*
 * Shows only the rank rows that lie inside a panel. BeginToGetDatas records the Bg3 sprite and
 * object of each child of itemAnchor that has a JingjiItemCtrl. From then on, Update turns each
 * recorded row on or off every frame by whether itemPanel counts its sprite as visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class RefreshItemCtrl : MonoBehaviour
{
    public UIPanel itemPanel;
    public Transform itemAnchor;

    private bool _beginToRefresh = false;
    List<UISprite> _itemsW;
    List<GameObject> _itemGo;
    private int _childCount;
	// Use this for initialization
	void Start () {
	}

    public void BeginToGetDatas()
    {
        _itemsW = new List<UISprite>();
        _itemGo = new List<GameObject>();
        for (int i = 0; i < itemAnchor.childCount; i++)
        {
            Transform item = itemAnchor.GetChild(i);
            JingjiItemCtrl ctrl = item.GetComponent<JingjiItemCtrl>();
            if (ctrl == null)
                continue;
            _itemsW.Add(ctrl.Bg3);
            _itemGo.Add(item.gameObject);
        }
        // Children added after this call are not tracked until it is called again.
        _childCount = _itemsW.Count;
        _beginToRefresh = true;
    }
	
	// Update is called once per frame
	void Update () {
        if (_beginToRefresh)
        {
            for (int i = 0; i < _childCount; i++)
            {
                UIWidget w = _itemsW[i];
                GameObject go = _itemGo[i];
                // Unity's null test is also true for destroyed objects, so rows removed since the
                // snapshot are skipped.
                if (w != null && go != null)
                {
                    bool isVis = itemPanel.IsVisible(w);
                    if (!isVis)
                    {
                        go.gameObject.SetActive(false);
                    }
                    else
                    {
                        go.gameObject.SetActive(true);
                    }
                }
            }
        }
	}
}
