using UnityEngine;

/// <summary>
/// Button for one campaign chapter on the chapter map: it shows the chapter's open or locked icon
/// and name, and a click hands the chapter to ChapterController, which opens its levels.
/// </summary>
public class ChapterModelController : ChapterBaseModelController
{
    private BattleChapterModel _battle;

    public GameObject Ico;
    public GameObject Name;
    public GameObject btnOnClick;

    public BattleChapterModel Battle
    {
        set
        {
            _battle = value;
            Refresh();
        }
        get
        {
            return _battle;
        }
    }

    void Start()
    {
        UIEventListener.Get(btnOnClick).onClick = OnBtnClick;
    }

    public override void Refresh()
    {
        // Locked chapters use the "_1" variant of the same icon.
        string btImgName = "ChapterIcons/" + Battle.BtImageName + (Battle.IsLocked ? "_1.png" : ".png");
        ChapterController.chapter_path_name.Add(btImgName);
        TextureLoader.BeginLoad(Ico, btImgName, rst =>
        {
            if (rst.gameObject != null)
            {
                Shake(rst.gameObject);
                ChapterController.chapter_path_old.Add(rst.data.path);
                ChapterController.chapter_gameobject_old.Add(rst.gameObject.transform.parent.gameObject);
                Ico.GetComponent<UITexture>().MakePixelPerfect();
                base.transform.GetComponent<BoxCollider>().size = Ico.transform.localScale;
            }
        });
        Name.GetComponent<UILabel>().text = Battle.Name;
    }

    private void OnBtnClick(GameObject go)
    {
        //如果镜头移动没有结束，不响应点击操作
        if (BaseController.IsMoveEnd == false || BaseController.IsBack == false)
        {
            return;
        }
        ChapterController.ChapterId = Battle.Id;
        ChapterController.GetInstance().OnClickBtnChapter(Battle);
    }
}
