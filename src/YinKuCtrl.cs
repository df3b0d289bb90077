/*
 * Places the YinKu building in the fief view and handles taps on it. When coins are stored, a tap
 * collects them locally, notifies the server and refreshes the top bar; otherwise it opens the
 * upgrade panel.
 */
using UnityEngine;

public class YinKuCtrl : MonoBehaviour
{
    public GameObject bgYinKu;
    public FengDiItemInfoCtrl infoCtrl;

    YinKuData _data;

    public GameObject tongQianTip;
    public FengDiCtrl parentCtrl;

    void Awake()
    {
        setTipActive(false);
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitUI(YinKuData data)
    {
        _data = data;

        // This only turns the tip on; it is turned off in Awake and after a collection.
        if (data.nowYinKu > 0)
        {
            setTipActive(true);
        }

        // The position comes straight from the data, so every InitUI or RefreshUI call can move
        // the building.
        Vector3 position = new Vector3(data.posX, data.posY, 0);
        transform.localPosition = position;

        infoCtrl.InitUI(_data.lv, _data.max_lv, _data.name);

    }


    public void GuideYinKu()
    {
        if (RoleData.Own().Lv == LevelOpenSystem.openLv(15))
        {
            StoryGuideDialogCtrl.JudgeAndShowNext(StoryGuideTalkModel.TalkType.FenDi, 6, this.gameObject);

            
        }

    }

    void setTipActive(bool isActive)
    {

        tongQianTip.SetActive(isActive);
    }

    public void RefreshUI(YinKuData data)
    {
        InitUI(data);
        parentCtrl.RefreshTopBar(data);
    }

    void OnClickYinKu()
    {

        int num = this._data.nowYinKu;
        if (num > 0)
        {
            // Coins are credited and the store emptied before the request, without waiting for a
            // reply. For example, with 120 stored, Tongqian rises by 120 and nowYinKu becomes 0.
            RoleData.Own().Tongqian += num;
            _data.nowYinKu -= num;

            AwardData awardData = new AwardData(AwardType.Tongqian, num, 0);

            ShortcuBuyEffectCtrl.Show(700, "+", awardData, new Vector3(-290, 0, 0));

            DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.FengDiGetYinKuTongQian);

            setTipActive(false);

            parentCtrl.RefreshTopBar(_data);

        }
        else
        {
            OnClickUpLevel();
        }
    }

    void OnClickUpLevel()
    {

        UpYinKuCtrl.Show(_data, this);

    }

    void OnClickEnterYinKu()
    {
        EnterYinKuCtrl.Show(_data);
    }

}
