/*
 * Drives a lottery panel where each draw costs either copper coins or, with the checkbox ticked,
 * ingots plus a chosen pouch id. InitUI sends Request(0) to fetch balances and cell counts. A
 * click sends Request(1) or Request(2, _jinNangId), and the reply refills _awardList, _posNumList
 * and _allJinNangIdList. Every reply after the first starts the PaoMaDeng coroutine, which steps a
 * highlight around the cells, first faster and then slower, until it lands on the server's stop
 * position. It then flashes that cell through SanYiSan and opens the award dialog. _isCanBeUse
 * blocks further clicks from the moment a request is sent until an error reply or the end of the
 * spin sets it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// PaoMaDeng and SanYiSan play their clicks through the component's audio property, so an
/// AudioSource must be present.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class JinNangCtrl : MonoBehaviour
{
    public UILabel tip;
    //文字
    public UILabel selectTelvarelNang;
    public GameObject btnGoByTongQian;
    //通钱一次Btn
    public GameObject btnGoByYuanBao;
    //元宝十次Btn
    public GameObject leftGo;
    //外部传来的按钮（请求活动数据时用）
    public UISprite BtnBg;
    //按钮地图
    public AudioClip[] audios;
    //我的音频文件
    public float minAudio = 0.08f;
    //声音的最低频率
    public UILabel cost_Label;
    //消耗数量
    public UILabel baiJian;
    //拜见
    public List<GameObject> selected_bg;
    //小格子
    //选中效果
    public GameObject[] texturesForhead;
    //默认状态保存正面（灰色）
    public GameObject[] texturesBehind;
    //默认状态保存反面
    public GameObject[] tips;
    //小格子的Tip
    public UILabel[] posNum;
    //小格子的Label
    //格子奖励的个数

    public GameObject tongQian_logo;
    //铜钱logo
    public GameObject yuanBao_logo;
    //元宝logo
    public UISprite jinNangImg;
    //锦囊图片
    private int _tongQian;
    //铜钱
    private int _yuanBao;
    //元宝
    private int _position;
    //停止位置
    private bool _isFirst;
    //切换元宝或通钱时判定是否有过赋值
    private int _jinNangId;
    //金囊id
    private bool _isCanBeUse;
    //判断按钮是否可用
    private int paoMaJinNangId;
    //仅用于跑马动画显示时的锦囊id
    public UICheckbox chk;
    //元宝选择框
    private List<AwardData> _awards;
    /// <summary>
    /// Holds the parsed s_awards_get reply. When the spin stops, entry 1 is used as the award id
    /// and entry 2 as its count, so the list needs at least three items.
    /// </summary>
    private List<int> _awardList = new List<int>();
    /// <summary>
    /// Both award objects are destroyed at the start of every spin step, so only one preview sits
    /// in a cell at a time.
    /// </summary>
    private GameObject awardFinal;
    //最终的奖励
    private GameObject awardRand;
    //闪动的随即奖励
    private List<int> _posNumList = new List<int>();
    //Label的数字List
    public List<int> _allJinNangIdList = new List<int>();
    //显示的锦囊列表

    public float delayTime = 0.5f;
    //跑马步长

    public int stopPos = 37;
    //停下的总格子，先快后慢到zhongJian(30)再快后慢到stopPos（37）

    public int zhongJian = 30;
    //变化临界点
    public float addTime = 0.12f;
    //加步长
    public float deTime = 0.1f;
    //减步长
    public float aTime1 = 0.001f;
    //后段加速增长
    public float aTime2 = 0.001f;
    //前段加速增长
    public float max = 0.1f;
    //最大延时（最慢）
    public float min = 0.08f;
    //最小延时（最快）
    private int cubeIndex = -1;
    /// <summary>
    /// InitUI sets this flag. A panel created through ShowJinNang calls InitUI itself, so Start
    /// skips the second call and only one initial request is sent.
    /// </summary>
    private bool _isInited;
    //是否已初始化

    /// <summary>
    /// 加载图片
    /// </summary>
	void Start()
    {
        // Start fills the fixed labels and loads five locked front images and five back images, so
        // both arrays need at least five entries.
        tip.text = Strings._(Strings.JinNangTip);
        selectTelvarelNang.text = Strings._(Strings.SelectJinNang);
        SoundSystem.GetInstance().ZhiXiaCommon(SoundSystem.audiosJunShi, false);
        //播放背景音乐
        TextureLoader.BeginLoad(texturesForhead[0], "Persons/activity_xs_lock.png");
        TextureLoader.BeginLoad(texturesForhead[1], "Persons/activity_zy_lock.png");
        TextureLoader.BeginLoad(texturesForhead[2], "Persons/activity_gx_lock.png");
        TextureLoader.BeginLoad(texturesForhead[3], "Persons/activity_smy_lock.png");
        TextureLoader.BeginLoad(texturesForhead[4], "Persons/activity_zgl_lock.png");
        //正面
        TextureLoader.BeginLoad(texturesBehind[0], "Persons/activity_xs.png");
        TextureLoader.BeginLoad(texturesBehind[1], "Persons/activity_zy.png");
        TextureLoader.BeginLoad(texturesBehind[2], "Persons/activity_gx.png");
        TextureLoader.BeginLoad(texturesBehind[3], "Persons/activity_smy.png");
        TextureLoader.BeginLoad(texturesBehind[4], "Persons/activity_zgl.png");
        //黑色反面

        if (!_isInited)
        {
            InitUI();
        }
    }
    /// <summary>
    /// 初始化Btn和Label，并请求服务器信息
    /// </summary>
    void InitUI()
    {
        // OnClickRequestBtn, PaoMaDeng, RefreshUI callers and JinNangSelectCtrl.CloseIt all read
        // chk, so InitUI must run before any of them.
        chk = GetComponentInChildren<UICheckbox>();
        //获得元宝世界的复选框
        _isInited = true;
        // With _isFirst set, refreshPaoMaDeng treats the reply to this Request(0) as a plain
        // refresh with no spin.
        _isFirst = true;
        _isCanBeUse = true;
        //初始化

        Request(0);
        //请求信息
    }
    /// <summary>
    /// 点击发送请求
    /// </summary>
    void OnClickRequestBtn()
    {
        // The flag is cleared right after sending and set again by error replies 1 and 2 or when
        // PaoMaDeng stops, so clicks during a spin send nothing.
        if (_isCanBeUse)
        {
            // A ticked box means ingot mode, which sends the pouch id chosen through CheckJinNang.
            // An unticked box sends a copper draw with id 0.
            if (chk.isChecked)
            {
                Request(2, _jinNangId);
            }
            else
            {
                Request(1);
            }
            _isCanBeUse = false;
        }
    }
    /// <summary>
    /// 请求向成数据
    /// </summary>
    /// <param name="type"> 0：获取 1：通钱请求 2：元宝请求</param>
    /// <param name="id">奖励id</param>
    void Request(int type,int id = 0)
    {
        // The lists are emptied before the request goes out and refilled in the callback. Until
        // the reply arrives, RefreshUI sees them empty and skips the cell labels.
        _awardList.Clear();
        _posNumList.Clear();
        //清空List
        _allJinNangIdList.Clear();
        // The parameter string is the type and id joined by a comma, for example "2,15" for an
        // ingot draw with pouch 15.
        DataHelper.GetInstance().RequestCommon(CommonReqType.jinNangMiaoJi, false, type + "," + id, (m, s, rst) =>
        {
            _awards = AwardSystem.GetAwardsByNetRst(rst, "s_awards");
            var playInfo = EDJson.Json.Deserialize(rst["player_info"].ToString()) as Dictionary<string, object>;
            RoleData.Own().LoadPlayInfo(playInfo);
            // Every field is parsed before resultMsg is checked. Error replies therefore must
            // carry the same keys, and they also overwrite the stored balances and lists.
            int iResult = int.Parse(rst["resultMsg"].ToString());


            _tongQian = int.Parse(rst["tongqian"].ToString());
           
            _yuanBao = int.Parse(rst["yuanbao"].ToString());
            _position = int.Parse(rst["position"].ToString());

            string sAwards = rst["s_awards_get"].ToString();
            string posNum = rst["PositionNum"].ToString();
            _awardList = ParsingString(sAwards);
            _posNumList = ParsingString(posNum);

            string allGoodsId = rst["all_goods"].ToString();

            _allJinNangIdList = ParsingString(allGoodsId);


            // Result 0 starts the spin, or just refreshes after Request(0). It then redraws the
            // costs for the requested mode: copper for types 0 and 1, ingots for type 2.
            if (iResult == 0)
            {
                refreshPaoMaDeng();
                if (type == 1 || type == 0)
                {
                    RefreshUI(false);
                }
                else
                {
                    RefreshUI(true);
                }
            }
            else if (iResult == 1)
            {
                // Code 1 offers a quick copper purchase and code 2 only shows a notice; both let
                // the button be used again.
                AlertManager.ShowModal(Strings._(Strings.TongQianLessTip), () =>
                {
                    ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.TongQian);
                }, "Default", true);
                _isCanBeUse = true;
            }
            else if (iResult == 2)
            {
                AlertManager.ShowMini(Strings._(Strings.MoreDaobiRequired));
                _isCanBeUse = true;
            }
        });
    }
    /// <summary>
    /// 转换成List<int>
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    List<int> ParsingString(string str)
    {
        List<int> _tempList = new List<int>();
        // Empty input gives an empty list; otherwise "3,5,7" becomes [3, 5, 7]. Any piece that is
        // not an integer, such as the empty piece after a trailing comma, makes int.Parse throw.
        if (str != string.Empty)
        {
            string[] temp = str.Split(',');
            for (int i = 0; i < temp.Length; i++)
            {
                int value = int.Parse(temp[i]);
                _tempList.Add(value);
            }
        }

        return _tempList;
    }

    /// <summary>
    /// 显示锦囊模块
    /// </summary>
    public static JinNangCtrl ShowJinNang(GameObject parent, ActivityScene activityCtrl)
    {
        // The prefab is parented under the caller's object at unit scale, and InitUI runs at once,
        // so the first request is sent before Start.
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/Promotion/jinNang")) as GameObject;
        Transform objTs = go.transform;
        objTs.parent = parent.transform;
        objTs.localScale = Vector3.one;

        JinNangCtrl ctrl = go.GetComponent<JinNangCtrl>();
        ctrl.InitUI();
        return ctrl;
    }

    /// <summary>
    /// 刷新界面显示
    /// </summary>
    void refreshPaoMaDeng()
    {
        // The first reply after InitUI only shows the copper cost, and every later reply starts
        // the spin. PaoMaDeng is started by name.
        if (!_isFirst)
        {
            StartCoroutine("PaoMaDeng");
        }
        else
        {
            cost_Label.text = _tongQian.ToString();
        }

        _isFirst = false;
    }

    /// <summary>
    /// Moves the highlight one cell per step. Until posCount reaches zhongJian, the wait shrinks by
    /// deTime, which itself drops by aTime2 each step; after that it grows by addTime, which rises
    /// by aTime1. With the defaults the waits run 0.4, 0.301, 0.203, 0.106 and 0.010, then clamp to
    /// 0.08. From step 30 there is one wait of 0.2, then 0.1 from then on. The loop ends once more
    /// than stopPos steps are done and the highlight sits on the 1-based _position.
    /// </summary>
    IEnumerator PaoMaDeng()
    {
        int posCount = 0;
        //位移格子计数
        float time = delayTime;
        float time2 = addTime;
        float time3 = deTime;
        // The pouch id is copied, so a CheckJinNang call during the spin does not change the
        // images this spin shows.
        paoMaJinNangId = _jinNangId;
        //记录原来的值
        int cou = 0;
        bool isTongQian = false;
        while (true)
        {
            //播放音乐
            if (delayTime < minAudio)
            {
                // Below minAudio the tick plays on every second step; otherwise it plays on each
                // step, when sound effects are enabled.
                if (cou % 2 == 0)
                {
                    if (SoundSystem.GetInstance().IsEnableSoundEffect)
                    {
                        audio.PlayOneShot(audios[0]);
                    }
                }
                cou++;
            }
            else
            {
                if (SoundSystem.GetInstance().IsEnableSoundEffect)
                {
                    audio.PlayOneShot(audios[0]);
                }
               
            }
            
            Destroy(awardFinal);
            Destroy(awardRand);

            // cubeIndex starts at -1 and keeps its value between spins, so a new spin continues
            // from the cell where the last one stopped. The previous cell loses its highlight and
            // gets its tip back.
            if (cubeIndex > -1)
            {
                selected_bg[cubeIndex].gameObject.SetActive(false);
                tips[cubeIndex].gameObject.SetActive(true);
            }
            cubeIndex++;
            posCount++;
            // cubeIndex wraps to 0 after the last cell, so the total number of steps is counted by
            // posCount.
            if (cubeIndex >= selected_bg.Count)
            {
                cubeIndex = 0;
            }

            tips[cubeIndex].gameObject.SetActive(false);

            // Ingot mode shows the chosen pouch with counts taken from offset 5 of _posNumList.
            // Copper mode shows a random id from 1 to 9, since Range's upper bound is exclusive,
            // with counts from the start of the list. Once a step has run unticked, isTongQian
            // keeps later ticked steps on random ids too.
            if (chk.isChecked)
            {
                if (isTongQian)
                {
                    int ran = UnityEngine.Random.Range(1, 10);
                    awardRand = CreatAward(ran, _posNumList[cubeIndex]);
                }
                else
                {
                    awardRand = CreatAward(paoMaJinNangId, _posNumList[cubeIndex + 5]);
                }
            }
            else
            {
                isTongQian = true;
                int ran = UnityEngine.Random.Range(1, 10);
                awardRand = CreatAward(ran, _posNumList[cubeIndex]);
            }

            
            selected_bg[cubeIndex].gameObject.SetActive(true);
            //两个Get()的包数量与格子数量不一致

            if (posCount > stopPos && cubeIndex == _position - 1)
            {
                Destroy(awardRand);
                // The landing cell shows entry 1 of _awardList as the id and entry 2 as the count.
                // SanYiSan flashes that cell, and the award dialog opens one second later, after
                // which clicks are allowed again.
                awardFinal = CreatAward(_awardList[1], _awardList[2]);
                StartCoroutine("SanYiSan");
                //显示要获得的预览框
                yield return new WaitForSeconds(1.0f);
                AwardDialogCtrl.Show(_awards);
                _isCanBeUse = true;
                delayTime = time;
                addTime = time2;
                deTime = time3;
                break;
            }
            else
            {
                if (posCount < zhongJian)
                {
                    if (delayTime > min)
                    {
                        delayTime = delayTime - deTime;
                            deTime = deTime - aTime2;
                    }
                    else
                    {
                        delayTime = min;
                    }
                }
                else
                {
                    if (delayTime < max)
                    {
                        delayTime += addTime; // a delta of time increment
                        addTime = addTime + aTime1; // a delta of m/s increment
                    }
                    else
                    {
                        delayTime = max;
                    }
                }
            }

            yield return new WaitForSeconds(delayTime);

        }


    }
    /// <summary>
    /// 最后获得的奖励
    /// </summary>
    IEnumerator SanYiSan()
    {
        // Plays the second clip and toggles the landing cell's highlight every 0.1 s. The first
        // toggle turns it on, so after the 13th toggle StopSanYiSan ends the loop with the
        // highlight left on.
        if (SoundSystem.GetInstance().IsEnableSoundEffect)
        {
            audio.PlayOneShot(audios[1]);
        }
        bool isSan = true;
        int i = 0;
        while (true)
        {


            if (isSan)
            {
                selected_bg[cubeIndex].gameObject.SetActive(true);
                isSan = false;
            }
            else
            {
                selected_bg[cubeIndex].gameObject.SetActive(false);
                isSan = true;
            }
            i++;
            StopSanYiSan(i);
            yield return new WaitForSeconds(0.1f);
        }
    }
    void StopSanYiSan(int i)
    {
        if (i == 13)
        {
            // Stopping by name works because SanYiSan is started with the string overload of
            // StartCoroutine.
            StopCoroutine("SanYiSan");
        }
    }


    /// <summary>
    /// 点击切换锦囊
    /// </summary>
    void OnClickSelectJinNang()
    {
        // When the box is already ticked, it is set off and back on, so the checkbox goes through
        // a real change instead of a repeated assignment of true.
        if (chk.isChecked)
        {
            chk.isChecked = false;
            chk.isChecked = true;
        }
        else
        {
            chk.isChecked = true;
        }

    }
    /// <summary>
    /// 生成随即或锦囊奖励
    /// </summary>
    /// <param name="id"></param>
    /// <param name="num"></param>
    /// <returns></returns>
    public GameObject CreatAward(int id, int num)
    {
        // The preview is parented to the cell at cubeIndex, 68 units below its centre, so
        // cubeIndex must point at a valid cell before this call. The count label is recoloured to
        // RGB 255, 196, 112.
        AwardData awardData = new AwardData(AwardType.Jinnang, num, id);
        GameObject go = AwardItemUICtrl.Show(awardData, selected_bg[cubeIndex], new Vector3(0, -68, 0), 18, 1f);
        UILabel label = go.GetComponent<AwardItemUICtrl>().labelNum;
        label.color = new Color(255/255f, 196/255f, 112/255f, 1f);
        return go;
    }
    /// <summary>
    /// 外部调用，元宝世界显示对应锦囊图片
    /// </summary>
    /// <param name="isActive"></param>
    public void OnActivate(bool isActive)
    {
        // Ticking opens the pouch selection panel 50 depth units above this one and switches the
        // labels to ingots. Unticking returns to copper and the default pouch image.
        if (isActive)
        {
            GameObject go = JinNangSelectCtrl.ShowJinNang(this, 50);
            RefreshUI(true);
        }
        else
        {
            RefreshUI(false);
            jinNangImg.spriteName = "KnowHow_0.png";
        }
    }
    /// <summary>
    /// 选择锦囊自动销毁SelectPanel
    /// 换图并刷新显示
    /// </summary>
    /// <param name="awardData"></param>
    public void CheckJinNang(AwardData awardData)
    {
        // A clicked JinNangItemCtrl calls this. The id stored here is used by the next ingot
        // request and the spin.
        RefreshUI(true);
        jinNangImg.spriteName = awardData.img;
        _jinNangId = awardData.id;
    }
    /// <summary>
    /// 切换时刷新的Ui
    /// </summary>
    /// <param name="isActive"></param>
    void RefreshUI(bool isActive)
    {
        // A true isActive means ingot mode.
        if (isActive)
        { 
            tongQian_logo.SetActive(false);
            yuanBao_logo.SetActive(true);
            cost_Label.text = _yuanBao.ToString();
            baiJian.text = Strings._(Strings.XuYuan);
        }
        else
        {
             tongQian_logo.SetActive(true);
            yuanBao_logo.SetActive(false);
            cost_Label.text = _tongQian.ToString();
            baiJian.text = Strings._(Strings.BaiJian);
        }
        int labelLengh = posNum.Length;
        int listCount = _posNumList.Count;
        // Cell labels stay untouched while _posNumList is empty, as before the first reply. Copper
        // mode reads entries 0 to posNum.Length - 1 and ingot mode the same span shifted by 5, so
        // with five labels the list needs ten entries.
        if (listCount > 0)
        {
            for (int i = 0; i < labelLengh; i++)
            {
                if (isActive)
                {
                    posNum[i].text = _posNumList[i+5] + Strings._(Strings.JinNangCount);
                }

                else
                {
                    posNum[i].text = _posNumList[i] + Strings._(Strings.JinNangCount);
                }
            }
        }
        
    }
}
