/*
 * Displays one copy-chapter button. Assigning Copy triggers Refresh, which unlocks the chapter if
 * its id is in ChapterController.lstShowCopyId, picks the normal or locked icon path, records it
 * and loads the texture asynchronously. When the texture arrives, the loaded path and parent
 * object go into ChapterController's lists, and the collider is sized to the icon. The label and
 * button colors are set at the same point. A click either shows a locked message or, once camera
 * movement has ended and the return from the world map is done, hands the chapter to
 * CopyController.
 */
using UnityEngine;

public class CopyChapterModelController : ChapterBaseModelController
{
    #region Private Fields

    private CopyChapterModel _copy;
    #endregion

    #region Public Fields
    public GameObject Ico;
    public GameObject Name;
    public GameObject btnOnClick;

    #endregion

    #region Public Props

    /// <summary>
    /// The setter redraws at once, and Refresh reads Copy.Id, so assigning null throws there.
    /// </summary>
    public CopyChapterModel Copy
    {
        set
        {
            _copy = value;
            Refresh();
        }
        get
        {
            return _copy;
        }
    }
    #endregion

    #region Init

    void Start()
    {
        UIEventListener.Get(btnOnClick).onClick = OnBtnClick;
    }

    void Update()
    {
    }

    #endregion

    #region Overrides

    public override void Refresh()
    {
        // This only ever clears the lock, so a chapter unlocked once stays unlocked on later
        // refreshes.
        foreach (int chap_id in ChapterController.lstShowCopyId)
        {
            if (Copy.Id == chap_id)
            {
                Copy.IsLocked = false;
            }
        }
        // Locked chapters use the _1 icon: BtImageName "c1" gives ChapterIcons/c1.png unlocked and
        // ChapterIcons/c1_1.png locked.
        string btImgName = "ChapterIcons/" + Copy.BtImageName + ".png";
        if (Copy.IsLocked)
        {
            btImgName = "ChapterIcons/" + Copy.BtImageName + "_1.png";
        }
        ChapterController.chapter_path_name.Add(btImgName);
        TextureLoader.BeginLoad(Ico, btImgName, rst =>
        {
            // With no loaded object, the lists, collider size and label are all left untouched.
            if (rst.gameObject != null)
            {
                Shake(rst.gameObject);
                string path = rst.data.path;
                ChapterController.chapter_path_old.Add(path);
                ChapterController.chapter_gameobject_old.Add(rst.gameObject.transform.parent.gameObject);
                Ico.GetComponent<UITexture>().MakePixelPerfect();
                // The collider takes the icon's scale after MakePixelPerfect, so the clickable
                // area follows the texture size.
                base.transform.GetComponent<BoxCollider>().size = Ico.transform.localScale;
                Init();
            }
        });
    }

    /// <summary>
    /// Runs only after the texture has loaded. Locked chapters get a black hover tint and unlocked
    /// ones a white pressed tint.
    /// </summary>
    private void Init()
    {
        Name.GetComponent<UILabel>().text = Copy.Name;
        if (Copy.IsLocked)
        {
            base.transform.GetComponent<UIButton>().hover = Color.black;
        }
        else
        {
            base.transform.GetComponent<UIButton>().pressed = Color.white;
        }
    }

    #endregion

    #region Coroutine

    #endregion

    #region Fire Events

    #endregion


    #region Callbacks

    /// <summary>
    /// The guards run in order: lock, then camera movement, then return from the world map. Only
    /// when all pass does the chapter switch to its levels.
    /// </summary>
    private void OnBtnClick(GameObject go)
    {
        Debug.Log("副本点击测试");
        // 点击按钮进入关卡页面
        if (Copy.IsLocked)
        {
            // Strips # and @ from the chapter name before putting it where the localized message
            // has #.
            string chaperName = Copy.Name.Replace("#", string.Empty).Replace("@", string.Empty);
            string mgs = Strings._(Strings.FuBenIsLocked, true).Replace("#",chaperName);
            AlertManager.ShowMini(mgs);
            return;
        }
        //如果镜头移动没有结束，不响应点击操作
        if (BaseController.IsMoveEnd == false)
        {
            Debug.Log("镜头移动中!不要连续点击！");
            return;
        }
        ChapterController.ChapterId = Copy.Id;
        BaseController.IsMoveEnd = false;
        //如果没有从世界地图返回，则不响应点击操作
        if (BaseController.IsBack == false)
        {
            Debug.Log("还没有从世界地图返回!不要连续点击！");
            return;
        }
        BaseController.IsBack = false;

        CopyController.GetInstance().FromChapterToMapCopy(Copy);
    }
    #endregion
}
