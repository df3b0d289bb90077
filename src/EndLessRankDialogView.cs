/*
 * View for the ranking dialog. Awake reattaches it under the object found as Panel and resets its
 * local position and scale, Show activates it, and SetDemoLabel only logs.
 */
using UnityEngine;

public class EndLessRankDialogView : BaseUIView
{
    // Use this for initialization
    void Awake()
    {
        
        base.Awake();
        // 设置窗体为panel的子节点
        gameObject.transform.parent = ObjectManage.GetBaseObject("Panel").transform;
        // 位置归位
        gameObject.transform.localPosition = new Vector3(0, 0, 0);
        // 缩放归位
        gameObject.transform.localScale = Vector3.one;
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetDemoLabel(string s)
    {
        Debug.Log(s);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void RefreshData()
    {
        
    }

}
