/*
 * Drives a floating unit panel that shows faction and army-kind icons, a rarity colour, name,
 * level, rebirth stars, and an HP bar with a trailing shadow slider. A static list shared by all
 * panels lets ShowAllPanels fade every registered panel at once. Setting HP_Percentage moves the
 * main slider immediately and records a target. FixedUpdate then turns the panel toward the camera
 * and steps the shadow slider toward that target. When the target is zero, the panel deactivates
 * and leaves the list once the shadow reaches it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleLogic
{
    public class PhalanxPanel2D : MonoBehaviour
    {
        #region Instance methods
        /// <summary>
        /// The list is filled in Awake and OnEnable and when HP rises above zero, and emptied on
        /// disable, on destroy or when the shadow bar reaches zero.
        /// </summary>
        private static List<GameObject> panels = new List<GameObject>();
        public void Show(bool isShow)
        {
            float alpha = isShow ? 1f : 0f;
            // Widgets are found only on active children, because includeInactive is not passed.
            UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
            for (int i = 0; i < widgets.Length; i++)
            {
                // A zero-length tween applies the alpha at once.
                TweenAlpha.Begin(widgets[i].gameObject, 0f, alpha);
            }
        }

        // static methods
        public static void ShowAllPanels(bool isShow)
        {
            for (int i = 0; i < panels.Count; i++)
            {
                GameObject go = panels[i];
                go.GetComponent<PhalanxPanel2D>().Show(isShow);
            }
        }
        #endregion

        #region Initializing
        void OnEnable()
        {
            panels.Add(gameObject);
            // If "Camera3D" is absent, cameraCtrl keeps its earlier value, and FixedUpdate skips
            // the camera facing while it is unset.
            GameObject camera = ObjectManage.GetBaseObject("Camera3D");
            if (camera)
            {
                this.cameraCtrl = camera.GetComponent<KGameCamera>();
            }
        }

        void OnDisable()
        {
            panels.Remove(gameObject);
        }

        void OnDestroy()
        {
            panels.Remove(gameObject);
        }

        public Transform juexingEffectAnchor; 
        public string[] PanelHpFactions;
        public List<Color> rarityColors;
        private KGameCamera cameraCtrl;
        public Transform childPanel;

        private float maxHpLength;

        private Transform _childTransform;
        public GameObject _hpFactionObj;
        public UILabel _nameObj;
        public GameObject _typeFactionObj;
        public GameObject _rarityObj;
        public GameObject _hpBarObj;
        public UILabel _levelObj;
        public UILabel nameLabel_vietnam;
        public UILabel lvLabel_vietnam;
        public UISlider HpBarWithAnimation;
        private int _faction;
        private int _type;
        public GameObject starsGrid;
        public List<UISprite> stars;

        void Awake()
        {
            panels.Add(gameObject);
            // Old-style cameras get a 180° turn about the up axis plus a tilt of Mathf.PI / 8
            // about Vector3.left, while other cameras get a 135° turn.
            if (KGameCamera.IsOldStyle)
            {
                base.transform.localRotation = Quaternion.AngleAxis(180, Vector3.up);
                base.transform.RotateAround(Vector3.left, Mathf.PI / 8);
            }
            else
            {
                base.transform.localRotation = Quaternion.AngleAxis(135, Vector3.up);
            }
            // These child rotations are the same for both camera styles, and both HP sliders are
            // flipped 180° about X.
            childPanel.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 90f));
            _hpBarObj.transform.localRotation = Quaternion.Euler(new Vector3(180f, 0f, 0f));
            HpBarWithAnimation.transform.localRotation = Quaternion.Euler(new Vector3(180f, 0f, 0f));

        }

        public void Init()
        {
        }
        #endregion

        public CardFaction Faction
        {
            set
            {
                this._faction = (int)value;
                // The enum's integer value indexes PanelHpFactions, so that array needs an entry
                // for each faction value used.
                _hpFactionObj.GetComponent<UISprite>().spriteName = PanelHpFactions[_faction];
            }
        }

        public int RebirthTimes
        {
            set
            {
                // With zero the stars are hidden entirely. Otherwise, with value 2 and five stars,
                // the sprites read d, d, u, u, u.
                starsGrid.SetActive(value != 0);

                for (int i = 0; i < stars.Count; i++)
                    stars[i].spriteName = i < value ? "fight_star_d" : "fight_star_u";
            }
        }

        public CardKindBig cardKindBig
        {
            set
            {
                this._type = (int)value;
                // The army-kind value indexes the yellow icon table in the same way.
                _typeFactionObj.GetComponent<UISprite>().spriteName = DataDef.kImgArmyKindIconsYellow[this._type];
            }
        }

        public int Rarity
        {
            set
            {
                // The value indexes rarityColors directly, and an out-of-range value throws
                // ArgumentOutOfRangeException.
                _rarityObj.GetComponent<UISprite>().color = rarityColors[value];
            }
        }

        public string Name
        {
            set
            {
                // The name goes to nameLabel_vietnam and _nameObj is blanked, so only one label
                // shows it; Level works the same way.
                this.nameLabel_vietnam.text = value;
                this._nameObj.text = string.Empty;
            }
        }

        private string _name;
        private float _hpPercentage;
        private bool _startAnimate = false;
        public float HP_Percentage
        {
            set
            {
                // Without the bar object the setter returns before anything changes, so the stored
                // target stays as it was.
                if (_hpBarObj == null)
                    return;
                _hpBarObj.GetComponent<UISlider>().sliderValue = value;

                this.HpBarWithAnimation.sliderValue = this._hpPercentage;
                // The shadow restarts from the old target and closes the gap in about half a
                // second. For example, going from 0.8 to 0.5 gives a speed of 2 × (−0.3) = −0.6
                // per second.
                _gradualSpeed = 2 * (value - _hpPercentage);

                this._hpPercentage = value;
                _startAnimate = true;
                if (value <= 0f)
                {
                    // A negative value is stored as 0 so the shadow can reach it and hide the
                    // panel.
                    _hpPercentage = 0f;
                }
                else
                {
                    // A positive value reactivates a hidden panel, and the IndexOf check keeps
                    // this path from adding it twice.
                    this.gameObject.SetActive(true);
                    if (panels.IndexOf(gameObject) == -1)
                        panels.Add(gameObject);
                }
            }
        }

        public int Level
        {
            set
            {
                this.lvLabel_vietnam.text = value.ToString();
                this._levelObj.text = string.Empty;
            }
        }

        private float _gradualSpeed = 0.1f;

        public float x;
        public float y;
        public float z;
        private bool _historyStyle;

        void FixedUpdate()
        {
            if (cameraCtrl)
                this.transform.LookAt(cameraCtrl.transform);
            ProgressShadowAnimation(this.HpBarWithAnimation, this._hpPercentage, this._gradualSpeed);
        }

        void ProgressShadowAnimation(UISlider shadowSlider, float stopValue, float step)
        {
            if (shadowSlider.sliderValue != stopValue)
            {
                float count = stopValue - shadowSlider.sliderValue;
                // The slider snaps when the remaining gap is no more than one tick's step, so it
                // never overshoots. For example, a gap of 0.01 with a step of −0.6 and a 0.02 s
                // tick (0.012) snaps.
                if (Mathf.Abs(count) <= Mathf.Abs(step * Time.fixedDeltaTime))
                {
                    shadowSlider.sliderValue = stopValue;
                    if (stopValue == 0f)
                    {
                        this.gameObject.SetActive(false);
                        panels.Remove(gameObject);
                    }
                    return;
                }
                // Step comes from the same gap in the HP setter, so its sign points toward
                // stopValue.
                shadowSlider.sliderValue += step * Time.fixedDeltaTime;
            }
            else if (stopValue == 0f)
            {
                this.gameObject.SetActive(false);
                panels.Remove(gameObject);
            }

        }

        public void CreateJueXingEffect(string path)
        {
            // The prefab is loaded from Resources by path and placed on juexingEffectAnchor with
            // its local transform reset.
            Object effectObj = Resources.Load(path); 
            GameObject go = (GameObject)GameObject.Instantiate(effectObj);
            Transform trans = go.transform;
            trans.parent = juexingEffectAnchor;
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            trans.localRotation = Quaternion.identity; 
        
        }

    }

}
