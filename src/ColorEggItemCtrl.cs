/*
 * Shows one level row of a color egg activity. Show creates the prefab under anchor, and Init
 * writes the title, level and remaining box count and sets the box sprite and button.
 * OnClickFoward first checks the activity time and remaining boxes, then jumps to the row's level
 * through a scene command.
 */
using System;
using UnityEngine;

public class ColorEggData
{
    public string title;
    public int lv;
    public int boxLeftCount;
    public int boxMaxCount;
    public string boxImg;
    public int chapterId;
    public int levelId;
    public int ptOrJy; //1, 2
    public ColorEggData( string title, int lv, int boxLeftCount, int boxMaxCount, string boxImg, int chapterId, int levelId, int ptOrJy )
    {
        this.title = title;
        this.lv = lv;
        this.boxLeftCount = boxLeftCount;
        this.boxMaxCount = boxMaxCount;
        this.boxImg = boxImg;
        this.chapterId = chapterId;
        this.levelId = levelId;
        this.ptOrJy = ptOrJy;
    }
}


public class ColorEggItemCtrl : MonoBehaviour {

    public UILabel title;
    public UILabel lv;
    public UILabel boxCount;

    public GameObject btnGray;
    public UILabel btnLabel;

    public UISprite box;

    private ColorEggData _currData;
    private ActivityItemData _titleData;

    void Start () {
        this.btnLabel.text = Strings._(Strings.BtnGoTo);
	}
	
	void Update () {
	
	}

    public static void Show(ColorEggData data, Transform anchor, ActivityItemData titleData)
    {
        GameObject obj = GameObject.Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/ColorEggItem")) as GameObject;

        Transform trans = obj.transform;
        // levelId is padded to at least six digits, so 12 gives ColorEggItem000012.
        obj.name = "ColorEggItem" + data.levelId.ToString("#000000");
        trans.parent = anchor;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;

        ColorEggItemCtrl ctrl = obj.GetComponent<ColorEggItemCtrl>();
        ctrl.Init(data, titleData);
    }

    private void Init(ColorEggData data, ActivityItemData titleData)
    {
        this._currData = data;
        this._titleData = titleData;

        // Digits and dots are removed from the level name before the difficulty text is added.
        // ptOrJy 2 gives the elite label, and any other value gives the normal one.
        this.title.text = this.rmLevelNameNum(data.title) + (data.ptOrJy == 2 ? Strings._(Strings.EliteLevel) : Strings._(Strings.NormalLevel));
        this.lv.text = "Lv" + data.lv.ToString();

        this.boxCount.text = data.boxLeftCount.ToString();

        // Zero or fewer boxes left shows the open box sprite and the gray button.
        this.setBtnAndBoxState(data.boxLeftCount <= 0);  

    }

    /**
     * isOpen = disable button
     */
    private void setBtnAndBoxState(bool isOpen)
    {
        this.btnGray.SetActive(isOpen);
        this.box.spriteName = isOpen ? "box_open_3" : "box_close_3";
    }

    private void OnClickFoward()
    {
        if (!TimeSystem.IsTimeOn(this._titleData.beginTime, this._titleData.endTime)) {
            AlertManager.ShowMini(Strings._(Strings.ActivityNotInTime));
            return;
        }
         
        if (this._currData.boxLeftCount <= 0)
        {
            AlertManager.ShowMini(Strings._(Strings.ActivityColorEggNone));
            return;
        }

        // ptOrJy 1 goes to a normal chapter and any other value to an elite one. Chapter 3, level
        // 12 at ptOrJy 1 gives chapter_normal#3#12.
        string passiveStr = this._currData.ptOrJy == 1 ? "chapter_normal#" : "chapter_elite#";
        string fullStr = passiveStr + this._currData.chapterId + "#" + this._currData.levelId;
        SceneManager.GetInstance().ForwardWithCmd(fullStr, null);
    }

    /// <summary>
    /// Removes every digit and '.', so "3.12 Forest" becomes " Forest" with the leading space kept.
    /// </summary>
    private string rmLevelNameNum(string levelName)
    {
        string[] nums = new string[]{"0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "."};
        for (int i = 0; i < nums.Length; i++)
        {
            levelName = levelName.Replace(nums[i], string.Empty);
        }
        return levelName;
    }

}
