/*
 * Passes battle values from a BattleFieldModel to a BattleFieldUIController and draws a
 * per-faction damage table with Unity's immediate-mode GUI. Awake finds the "BattleFieldUI" child,
 * caches its controller and hides the skill skybox. initWithModel must run before CampHealth or
 * CastleHealth is assigned, because those setters read maximums from the model. Every setter
 * forwards to the UI controller only when one was found. OnGUI draws the statistics panel only
 * while _battleGoal is non-null, and HideBattleCompletionInformation clears that field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattleLogic
{
    public class BattleFieldView : MonoBehaviour
    {
        //战斗Log页面参数
        private const float kLogTextWidth = 30;
        /// <summary>
        /// Both sizes are GUI pixels: OnGUI uses kLogTextWidth as the width per character of
        /// _textForCount and kLogTextHeight as the row height and as the goal label's left inset.
        /// </summary>
        private const float kLogTextHeight = 20;
        /// <summary>
        /// The most entries InfomationLog keeps in _logs.
        /// </summary>
        private const float kLogTextLineCount = 5;

        public float TipXVelocity = 1.5f;
        public float TipZVelocity = -2f;
        public float TipYVelocityDecreseRatio = 5;
        public float OriginRiseVolecity = 10;

        //UI： 战斗日志统计
        public static bool IsOutOfOrder;
        /// <summary>
        /// Awake copies this inspector value into the static IsOutOfOrder, so with several
        /// instances the one that wakes last sets the shared value.
        /// </summary>
        public bool ConfigIsOutOfOrder = true;
        public GameObject SkillSkyBox;
        private BattleFieldModel _model;
        private GameObject _leftHpBar;
        private GameObject _rightHpBar;
        private GameObject _timeCountDown;
        private GUIText _information;
        private GUIText _fps;
        private BattleFieldUIController _uiCtl;
        private GameObject _skillSky;
        private int _times;
        private int _fpsSum;
        private string _fpsText;
        private List<string> _logs = new List<string>();
        /// <summary>
        /// Counts every InfomationLog call and is never reset, so after the fifth call each new
        /// line drops the oldest.
        /// </summary>
        private int _logLineNumber;
        private bool _informationChanged;
        private Texture _attackerBorder;
        private Texture _targetBorder;
        public Texture IconBorder;
        private string _killLog;
        public Texture2D ImgBackGround;
        /// <summary>
        /// A non-null value here turns on OnGUI's statistics panel, and _textForCount must then be
        /// non-null too, since its length sets the panel width.
        /// </summary>
        private string _battleGoal;
        private string _textForCount;

        public BattleFieldUIController UiCtrl { get { return _uiCtl; } }
        /// <summary>
        /// 获取施放技能的时候的遮罩
        /// </summary>
        public GameObject SkillSky { get { return _skillSky; } }

        void Awake()
        {
            // The static flag is set before the UI lookup, so it is copied even when the UI child
            // is missing.
            IsOutOfOrder = ConfigIsOutOfOrder;
            GameObject bui = transform.Find("BattleFieldUI").gameObject;
            //战斗界面的ui部分
            if (!bui)
            {
                // Returning here leaves _uiCtl null, so every setter below skips its update, and
                // the skybox is never looked up or hidden.
                Debug.LogError("BattleFieldUI is null");
                return;
            }
            bui.transform.parent = transform;
            _uiCtl = bui.GetComponent<BattleFieldUIController>();

            // The skill mask starts hidden; the SkillSky property lets other code show it.
            _skillSky = ObjectManage.GetMarkObject("skybox");
            if (_skillSky)
            {
                _skillSky.SetActive(false);
            }
        }

        //分别设置左右边血条值
        public int CampHealth
        {
            // Camp health drives the left bar against _model.MaxCampHealth, so the model must
            // already be set.
            set
            {
                if (_uiCtl)
                {
                    _uiCtl.SetLeftHpBarValue(value, _model.MaxCampHealth);
                }
            }
        }


        public int CastleHealth
        {
            // Castle health drives the right bar against _model.MaxCastleHealth, with the same
            // need for the model.
            set
            {
                if (_uiCtl)
                {
                    _uiCtl.SetRightHpBarValue(value, _model.MaxCastleHealth);
                }
            }
        }


        public string PlayerName
        {
            set
            {
                if (_uiCtl)
                {
                    _uiCtl.NameOfPlayer = value;
                }
            }
        }

        public string LevelName
        {
            set
            {
                if (_uiCtl)
                {
                    _uiCtl.NameOfLevel = value;
                }
            }
        }

        //设置时间值
        public int TimeCountDown
        {
            set
            {
                if (_uiCtl)
                {
                    _uiCtl.SetBattleTime(value);
                }
            }
        }


        //初始化 model
        public void initWithModel(BattleFieldModel model)
        {
            _model = model;
        }

        //设置Log信息，滚动log
        public void InfomationLog(string content)
        {
            // Rolling window: on the sixth call the counter reaches 6, which is above 5, so
            // _logs[0] is removed before the add and the list stays at five entries.
            _logLineNumber++;
            if (_logLineNumber > kLogTextLineCount)
            {
                string head = _logs[0];
                _logs.Remove(head);
            }
            _logs.Add(content);

            string text = string.Empty;
            foreach (string log in _logs)
            {
                text += log + "\n";
            }

            // Marks the log as changed for any code that checks _informationChanged.
            _informationChanged = true;
        }


        //击杀信息log
        public void OnArmyDead(BattleCardModel attacker, BattleCardModel target, string log)
        {
            // Only the latest kill message is kept; each call starts its own three-second
            // coroutine.
            _killLog = log;
            StartCoroutine(DisplayKillInformation());
        }

        //显示击杀信息
        private IEnumerator DisplayKillInformation()
        {
            yield return new WaitForSeconds(3);
        }

        //Battle结束信息
        public void DisplayBattleCompletionInformation(string battleGoal, bool isVictory)
        {
        }

        private IEnumerator HideBattleCompletionInformation()
        {
            yield return new WaitForSeconds(2); //这个2秒过后隐藏战斗目标的描述语言
            // Once cleared, OnGUI stops drawing the statistics panel from the next frame.
            _battleGoal = null;
        }

        //log信息
        void OnGUI()
        {
            if (_battleGoal != null)
            {
                // The panel is centred on a width of 30 px per character. With Screen.width 1280
                // and a 20-character _textForCount, width is 600 and x is (1280 - 600) / 2 = 340;
                // the background runs the full screen height.
                float x = (Screen.width - _textForCount.Length * kLogTextWidth) / 2;
                float y = Screen.height / 10;
                float width = _textForCount.Length * kLogTextWidth;
                float height = Screen.height / 1.0f;
                GUI.DrawTexture(new Rect(x, y, width, height), ImgBackGround);
                GUI.Label(new Rect(x + kLogTextHeight, y + 25, width, height), _battleGoal);
                float orix = x;

                // The header row sits 10 px in and 100 px below the panel top, with five columns
                // each 120 wide and rows 20 high; width and height keep these values for all the
                // rows below.
                x += 10; y += 100; width = 120; height = kLogTextHeight;
                GUI.Label(new Rect(x, y, width, height), "Name"); x += width;
                GUI.Label(new Rect(x, y, width, height), "Damage"); x += width;
                GUI.Label(new Rect(x, y, width, height), "SkillDamage"); x += width;
                GUI.Label(new Rect(x, y, width, height), "Damaged"); x += width;
                GUI.Label(new Rect(x, y, width, height), "SurvivalTime");

                GUI.color = Color.red;
                // Red rows add base attack, skill attack and damage taken into total1, total2 and
                // total3. Each row starts again at orix + 10 and moves down one row height.
                int count = BattleStatistic.RedFactionStatisticData.Count;
                int total1 = 0;
                int total2 = 0;
                int total3 = 0;
                for (int i = 0; i < count; i++)
                {
                    x = orix + 10; y += height;
                    GUI.Label(new Rect(x, y, width, height), BattleStatistic.RedFactionStatisticData[i].name); x += width;
                    GUI.Label(new Rect(x, y, width, height), BattleStatistic.RedFactionStatisticData[i].baseAttack.ToString()); total1 += BattleStatistic.RedFactionStatisticData[i].baseAttack; x += width;
                    GUI.Label(new Rect(x, y, width, height), BattleStatistic.RedFactionStatisticData[i].skillAttack.ToString()); total2 += BattleStatistic.RedFactionStatisticData[i].skillAttack; x += width;
                    GUI.Label(new Rect(x, y, width, height), BattleStatistic.RedFactionStatisticData[i].damaged.ToString()); total3 += BattleStatistic.RedFactionStatisticData[i].damaged; x += width;
                    GUI.Label(new Rect(x, y, width, height), BattleStatistic.RedFactionStatisticData[i].timeToLive.ToString());
                }
                GUI.color = Color.white;
                x = orix + 10;
                Common.LogError("Left = " + x);
                y += height;
                GUI.Label(new Rect(x, y, width, height), "Total");
                Common.LogError("Left = " + x);
                x += width;
                GUI.Label(new Rect(x, y, width, height), total1.ToString()); x += width;
                GUI.Label(new Rect(x, y, width, height), total2.ToString()); x += width;
                GUI.Label(new Rect(x, y, width, height), total3.ToString()); x += width;
                float test1 = (float)total1;
                float test2 = (float)total3;
                // The fifth column of the red totals row is base attack divided by damage taken
                // (total1 / total3). If total3 is 0, float division gives Infinity, or NaN when
                // total1 is also 0.
                float test3 = test1 / test2;
                GUI.Label(new Rect(x, y, width, height), test3.ToString());

                GUI.color = Color.blue;
                // Blue-faction rows reuse total1, total2 and total3, reset before counting.
                count = BattleStatistic.BlueFactionStatisticData.Count;
                total1 = 0;
                total2 = 0;
                total3 = 0;
                for (int i = 0; i < count; i++)
                {
                    x = orix + 10; y += height;
                    GUI.Label(new Rect(x, y, width, height), BattleStatistic.BlueFactionStatisticData[i].name); x += width;
                    GUI.Label(new Rect(x, y, width, height), BattleStatistic.BlueFactionStatisticData[i].baseAttack.ToString()); total1 += BattleStatistic.BlueFactionStatisticData[i].baseAttack; x += width;
                    // Blue skill damage is added into total2.
                    GUI.Label(new Rect(x, y, width, height), BattleStatistic.BlueFactionStatisticData[i].skillAttack.ToString()); total2 += BattleStatistic.BlueFactionStatisticData[i].skillAttack; x += width;
                    GUI.Label(new Rect(x, y, width, height), BattleStatistic.BlueFactionStatisticData[i].damaged.ToString()); total3 += BattleStatistic.BlueFactionStatisticData[i].damaged; x += width;
                    GUI.Label(new Rect(x, y, width, height), BattleStatistic.BlueFactionStatisticData[i].timeToLive.ToString());
                }
                GUI.color = Color.white;
                x = orix + 10;
                Common.LogError("Left = " + x);
                y += height;
                GUI.Label(new Rect(x, y, width, height), "Total");
                Common.LogError("Left = " + x);
                x += width;
                GUI.Label(new Rect(x, y, width, height), total1.ToString()); x += width;
                GUI.Label(new Rect(x, y, width, height), total2.ToString()); x += width;
                GUI.Label(new Rect(x, y, width, height), total3.ToString()); x += width;
                test1 = (float)total1;
                test2 = (float)total3;
                // The blue ratio is worked out the same way, as blue base attack divided by blue
                // damage taken.
                float t3 = test1 / test2;
                GUI.Label(new Rect(x, y, width, height), t3.ToString());

                GUI.color = Color.green;
                x = orix + 10; y += (height + 10);
                GUI.Label(new Rect(x, y, width, height), "<size=20>Total:</size>");
                x += width;
                // The green line is the red ratio divided by the blue ratio. For red 300 / 150 = 2
                // and blue 200 / 200 = 1, it shows 2.
                float result = test3 / t3;
                GUI.Label(new Rect(x, y, width, height), "<size=20>" + result.ToString() + "</size>");
            }
        }


    }
}
