/*
 * Holds inspector references to a draggable panel, its grid, before and after tip images and an
 * orientation flag. Its Start and Update do nothing.
 */
using UnityEngine;

public class DragPanelTipCtrl : MonoBehaviour {
	public UIDraggablePanel dragPanel;          //面板拖动控制
    public UIGrid grid;                         //网格控制器
    public GameObject tipBefore;                //前方提示图片
    public GameObject tipAfter;                 //后方提示图片
    public bool isVertical;                     //滚动面板是垂直还是水平的

    int itemCount;

    void Start()
    {
    }

    void Update()
    {
    }
}
