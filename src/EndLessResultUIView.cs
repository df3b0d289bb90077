/*
 * Draws the endless-mode door screen from role data and static model values. SetCardFaceImage
 * loads a card figure onto each door image as the server data arrives. Show hides the door images
 * and fills the labels, and RefreshData refills them with the lives alert enabled. The static
 * oldLife keeps the last shown life count across instances, so the alert fires only on a change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class EndLessResultUIView : BaseUIView
{
    public GameObject backFaceImageDoor1;
    public GameObject backFaceImageDoor2;
    public GameObject backFaceImageDoor3;
    public GameObject EndLessCardContent;
    public UILabel EndLessLevelCount;
    public UILabel EndLessLife;
    public GameObject EndLessShiqi;
    public UILabel RemainShiQi;
    public UILabel AddHP;
    public UILabel AddForce;
    public UILabel DayShiQi;
    public UILabel LevelCountForReward;
    public GameObject ybOrKnOrLy;
    public GameObject shengmenShiqi;
    public GameObject simenShiqi;
    public GameObject shangmenShiqi;
    public UILabel btn;
    RoleData rolesystem;
    FinallyData _finallyData;

    // Use this for initialization
    void Awake()
    {

        base.Awake();
    }

    /// <summary>
    /// Starts at 0, so the first display with more than 0 lives counts as a change.
    /// </summary>
    static int oldLife = 0;
    void Start()
    {
        RemainShiQi.text = Strings._(Strings.RemainingShiQi) + ":";
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetDemoLabel(string s)
    {
        Debug.Log(s);
    }

    public void SetCardFaceImage(List<EndLessResultUIModel> lstEndLessModel)
    {
        GameObject go_d1 = new GameObject("EndlessTemp");
        // Indexes 0 to 2 pick the three door images. Only doors whose model has an image name
        // start a load, and the load callback activates the loaded object.
        for (int i = 0; i < lstEndLessModel.Count; i++)
        {
            switch (i)
            {
                case 0:
                    go_d1 = backFaceImageDoor1;
                    break;
                case 1:
                    go_d1 = backFaceImageDoor2;
                    break;
                case 2:
                    go_d1 = backFaceImageDoor3;
                    break;
                default:
                    break;
            }
            if (lstEndLessModel[i].ImageName != string.Empty)
            {
                string path_image = "CardFigures/" + lstEndLessModel[i].ImageName;
                TextureLoader.BeginLoad(go_d1, path_image, (rst) =>
                {
                    if (rst.gameObject != null)
                    {
                        rst.gameObject.SetActive(true);
                    }

                }, false, false, string.Empty);
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // The door images start hidden and are shown again only by a finished texture load, so a
        // door without an image stays hidden.
        backFaceImageDoor1.SetActive(false);
        backFaceImageDoor2.SetActive(false);
        backFaceImageDoor3.SetActive(false);
        rolesystem = RoleData.Own();
        this.Init();
    }

    private void Init()
    {
        btn.text = Strings._(Strings.ShiQiAdd);
        shengmenShiqi.GetComponent<UILabel>().text = Strings._(Strings.GetShiQi) + ":" + ConfigSystem.GetInstance().GetParamByKey("endless_shiqi_reward1");
        shangmenShiqi.GetComponent<UILabel>().text = Strings._(Strings.GetShiQi) + ":" + ConfigSystem.GetInstance().GetParamByKey("endless_shiqi_reward3");
        simenShiqi.GetComponent<UILabel>().text = Strings._(Strings.GetShiQi) + ":" + ConfigSystem.GetInstance().GetParamByKey("endless_shiqi_reward2");
        LoadFinallyData(EndLessResultUIModel._isShowLife);
    }

    /// <summary>
    /// The tier sprite is set only for counts 3, 4 and 5; any other value leaves the previous
    /// sprite in place.
    /// </summary>
    private void LoadFinallyData(bool isShowLife = false)
    {
        string s = string.Empty;

        s = EndLessResultUIModel.EndLessPlayerCount.ToString();

        SetLabelValue(EndLessCardContent, s);

        switch (EndLessResultUIModel.EndLessPlayerCount)
        {
            case 3:
                ybOrKnOrLy.GetComponent<UISprite>().spriteName = "battle_final_txt_yb";
                break;
            case 4:
                ybOrKnOrLy.GetComponent<UISprite>().spriteName = "battle_final_txt_kl";
                break;
            case 5:
                ybOrKnOrLy.GetComponent<UISprite>().spriteName = "battle_final_txt_ly";
                break;
        }

        s = rolesystem.endlessLife.ToString();

        // The alert is queued only when requested and when the life count differs from the last
        // one shown; oldLife is updated either way.
        if (oldLife != int.Parse(s) && isShowLife)
        {
            StartCoroutine(ShowLife(s));
        }
        EndLessLife.text = Strings._(Strings.ShiQiCount) + ":" + s;
        oldLife = int.Parse(s);
        //显示在第几关
        s = (rolesystem.endlessLevelCount + 1).ToString();
        EndLessLevelCount.text = Strings._(Strings.ShiQiGuan).Replace("#", s);

        s = rolesystem.Shiqi.ToString();
        SetLabelValue(EndLessShiqi, s);
        s = rolesystem.shiqiOfNow.ToString();
        DayShiQi.text = Strings._(Strings.TodayShiQi) + ":" + s;

        s = MoraleBonusDialogCtrl.addHp.ToString() + "%";
        AddHP.text = Strings._(Strings.FujiangChangeAttri[1]).Replace("#", s);

        s = MoraleBonusDialogCtrl.addForce.ToString() + "%";
        AddForce.text = Strings._(Strings.FujiangChangeAttri[0]).Replace("#", s);

        // Levels left until the next reward cycle of five: count 7 gives 5 - 2 = 3, and count 10
        // gives 5, so the value is always 1 to 5.
        int result = 5 - rolesystem.endlessLevelCount % 5;
        s = result.ToString();
        LevelCountForReward.text = Strings._(Strings.CanAwards).Replace("#", s);
    }

    /// <summary>
    /// Waits one frame before showing the remaining-lives message.
    /// </summary>
    IEnumerator ShowLife(string value)
    {
        yield return 0;
        AlertManager.ShowMini(Strings._(Strings.hasLeft) + value + Strings._(Strings.TiaoZhanCount));
    }

    public void RefreshData()
    {
        LoadFinallyData(true);
    }

    /// <summary>
    /// Expects a UILabel on the given object.
    /// </summary>
    private void SetLabelValue(GameObject go, string value)
    {
        go.GetComponent<UILabel>().text = value;
    }
}
