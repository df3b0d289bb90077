/*
 * Debug panel for tuning a draggable panel and for seeing what hiding scene objects changes.
 * Buttons step two integer labels by one and copy the values into the panel's momentumAmount and
 * testSpeed. Toggles hide or show groups of objects and rewrite their labels with the current
 * state.
 */
using UnityEngine;

public class TestDrag : MonoBehaviour
{
    public UILabel test1;
    public UILabel test2;
    public UIDraggablePanel dragPanel;

    bool isHideAllFlags = false;
    bool isHideHalfFlags = false;
    bool isHideAllBtns = false;
    bool isHideAniAndEffect = false;

    public UILabel hideAllFlagsLabel;
    public UILabel hideHalfFlagsLabel;
    public UILabel hideAllBtnslabel;
    public UILabel hideAniAndEffect;

    public GameObject[] flags;
    public GameObject[] otherBtns;
    public GameObject[] aniAndEffect;

    /// <summary>
    /// On every toggle, the # in each template is replaced with the flag's bool text, True or
    /// False.
    /// </summary>
    string testHideAllFlags = "隐藏所有旗子(#)";
    string testHideHalfFlags = "隐藏一半旗子(#)";
    string testHideAllBtns = "隐藏所有按钮(#)";
    string testHideAniAndEffect = "隐藏动画和特效(#)";

    #region unity functions
    void Start()
    {
        
    }

    void Update()
    {
      
    }
    #endregion

    /// <summary>
    /// The label text holds the value. Add raises it by one and writes the parsed number to the
    /// panel, so "5" becomes "6" and momentumAmount becomes 6. Non-numeric text makes int.Parse
    /// throw.
    /// </summary>
    void AddTest1()
    {
        Add(test1);
        dragPanel.momentumAmount = int.Parse(test1.text);
    }

    void AddTest2()
    {
        Add(test2);
        dragPanel.testSpeed = int.Parse(test2.text);
    }

    void ReduceTest1()
    {
        Reduce(test1);
        dragPanel.momentumAmount = int.Parse(test1.text);
    }

    void ReduceTest2()
    {
        Reduce(test2);
        dragPanel.testSpeed = int.Parse(test2.text);
    }

    void Add(UILabel label)
    {
        label.text = (int.Parse(label.text) + 1).ToString();
    }

    void Reduce(UILabel label)
    {
        label.text = (int.Parse(label.text) - 1).ToString();
    }

    void HideAllFlags()
    {
        isHideAllFlags = !isHideAllFlags;
        hideAllFlagsLabel.text = testHideAllFlags.Replace("#", isHideAllFlags.ToString());

        for (int i = 0; i < flags.Length; i++)
        {
            flags[i].SetActive(!isHideAllFlags);
        }
    }

    void HideHalfFlags()
    {
        isHideHalfFlags = !isHideHalfFlags;
        hideHalfFlagsLabel.text = testHideHalfFlags.Replace("#", isHideHalfFlags.ToString());
        // Integer division covers the first half rounded down: with 7 flags, indices 0 to 2 are
        // affected.
        for (int i = 0; i < flags.Length / 2; i++)
        {
            flags[i].SetActive(!isHideHalfFlags);
        }
    }

    /// <summary>
    /// This toggle writes the flags too, as do the two flag toggles, so whichever toggle ran last
    /// decides those objects. It also toggles the object of the HeadFrameBehaviour singleton.
    /// </summary>
    void HideAllBtns()
    {
        isHideAllBtns = !isHideAllBtns;
        hideAllBtnslabel.text = testHideAllBtns.Replace("#", isHideAllBtns.ToString());
        for (int i = 0; i < flags.Length; i++)
        {
            flags[i].SetActive(!isHideAllBtns);
        }

        for (int i = 0; i < otherBtns.Length; i++)
        {
            otherBtns[i].SetActive(!isHideAllBtns);
        }

        HeadFrameBehaviour.GetInstance().gameObject.SetActive(!isHideAllBtns);
    }

    void HideAniAndEffect()
    {
        isHideAniAndEffect = !isHideAniAndEffect;
        hideAniAndEffect.text = testHideAniAndEffect.Replace("#", isHideAniAndEffect.ToString());
        for (int i = 0; i < aniAndEffect.Length; i++)
        {
            aniAndEffect[i].SetActive(!isHideAniAndEffect);
        }
    }

	/// <summary>
	/// Sets the initial text of three toggle labels, all showing False because the flags start
	/// false.
	/// </summary>
	void Awake()
	{
		hideAllFlagsLabel.text = testHideAllFlags.Replace("#", isHideAllFlags.ToString());
		hideHalfFlagsLabel.text = testHideHalfFlags.Replace("#", isHideHalfFlags.ToString());
		hideAllBtnslabel.text = testHideAllBtns.Replace("#", isHideAllBtns.ToString());
	}
}
