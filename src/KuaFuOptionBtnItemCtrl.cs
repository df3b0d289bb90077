/*
 * One tab button of KuaFuMainCtrl. When its click reports checked, it hands itself to the parent,
 * which calls RefreshUI on every tab to set the checked or unchecked label color and outline.
 */
using UnityEngine;

public class KuaFuOptionBtnItemCtrl : MonoBehaviour
{

    public UILabel titleLabel;
    public KuaFuMainCtrl parentCtrl;
    public KFCurrCheckType type;

    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnClickThisItem(bool isChecked)
    {
        // Unchecked events are ignored, because the newly checked tab already drives the refresh
        // of all tabs.
        if (isChecked)
        {
            this.parentCtrl.RefreshUIWhenChecked(this);
        }
    }

    public void RefreshUI(bool isChecked)
    {
        if (isChecked)
        {
          this.titleLabel.color = new Color(36f / 255, 14f / 255, 0f / 255, 1);
          this.titleLabel.effectStyle = UILabel.Effect.None;
        }
        else
        {
            this.titleLabel.color = new Color(189f / 255, 178f / 255, 130f / 255, 1);
            this.titleLabel.effectStyle = UILabel.Effect.Outline;
        }
    }
}
