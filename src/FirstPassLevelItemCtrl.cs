/*
 * Builds one row of a first-clear activity list, with the level title, a reward box and a go-to
 * button. Show instantiates the prefab under an anchor and calls Init, which fills the title and
 * sets the box and button from data.hasGet. Both click handlers read the data stored by Init, so
 * Init must run before any click. The box click previews the rewards, and the button click sends
 * the player to the level.
 */
using UnityEngine;
using System.Collections.Generic;

public class FirstPassLevelItemCtrl : MonoBehaviour
{
    public UILabel title;
    public UISprite box;
    public GameObject btnGray;
    public UILabel btnLabel;

    private FirstPassData _currData;
    private ActivityItemData _titleData;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static void Show(FirstPassData data, Transform anchor, ActivityItemData titleData)
    {
        GameObject ins = Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/FirstPassLevelItem")) as GameObject;
        Transform tr=ins.transform;
        // The custom format pads to at least six digits, so level 42 gives the name
        // "passLevel000042".
        ins.name = "passLevel" + data.levelId.ToString("#000000");
        tr.parent = anchor;
        tr.localPosition = Vector3.zero;
        tr.localScale = Vector3.one;
        FirstPassLevelItemCtrl ctrl=ins.GetComponent<FirstPassLevelItemCtrl>();
        ctrl.Init(data,titleData);
    }

    private void Init(FirstPassData data,ActivityItemData titleData)
    {
        this._currData = data;
        this._titleData = titleData;

        // The digits and dots are stripped from the level name, then a suffix is added: ptOrJy 2
        // gives the elite label and any other value gives the normal label.
        title.text = rmLevelNameNum(data.title) + 
            ((data.ptOrJy==2)?Strings._(Strings.EliteLevel,true):Strings._(Strings.NormalLevel, true));

        setBtnAndBoxStatus(data.hasGet);
    }

    private void setBtnAndBoxStatus(bool hasPass)
    {
        // A passed level shows the gray overlay, the passed label and the open box sprite;
        // otherwise the button reads go-to and the box is closed.
        btnGray.SetActive(hasPass);
        btnLabel.text = hasPass ? Strings._(Strings.PassLevel, true) : Strings._(Strings.BtnGoTo, true);
        box.spriteName = hasPass ? "box_open_3" : "box_close_3";
    }

    private void OnClickBox()
    {
        List<AwardData> awards = this._currData.awards;
        // A null or empty reward list makes the click do nothing.
        if (awards != null && awards.Count > 0)
        {
            if (this._currData.hasGet)
            {
                AwardDialogCtrl.ShowPreview(awards, null, Strings._(Strings.HasGetAwardTitile, true));
            }
            else
            {
                AwardDialogCtrl.ShowPreview(awards, false);
            }
        }
    }

    private void OnClickFoward()
    {
        // The activity time window is checked before the claimed state, so outside the window only
        // the time alert appears.
        if (!TimeSystem.IsTimeOn(this._titleData.beginTime, this._titleData.endTime))
        {
            AlertManager.ShowMini(Strings._(Strings.ActivityNotInTime,true));
            return;
        }

        if (this._currData.hasGet)
        {
            AlertManager.ShowMini(Strings._(Strings.HasGetAwardTip,true));
            return;
        }

        // ptOrJy 1 selects the normal chapter command and any other value selects elite, so
        // chapter 3, level 12, ptOrJy 1 yields "chapter_normal#3#12".
        string cmdString = ((this._currData.ptOrJy == 1) ? "chapter_normal#" : "chapter_elite#") +
           this._currData.chapterId + "#" + this._currData.levelId;
        SceneManager.GetInstance().ForwardWithCmd(cmdString,null);
    }

    private string rmLevelNameNum(string levelName)
    {
        // Each digit and the dot are removed in turn, so "1.3 Forest" becomes " Forest".
        string[] numStrings={"0","1","2","3","4","5","6","7","8","9","."};
        for(int i=0;i<numStrings.Length;i++)
        {
            levelName = levelName.Replace(numStrings[i], string.Empty);
        }
        return levelName;
    }
}
