/*
 * Spawns floating combat numbers. InitDigitTips chooses the text, colour and size from the tip
 * type and faction and writes them into the DigitContent. It then sets scale, rotation and
 * position, and starts the tweens. A crit tip first bounces up in scale and jumps, and its finish
 * handler chains into the normal sideways-and-up drift. When the drift finishes, the handler hands
 * the object back to ObjectPoolManager. A static list tracks every enabled tip through OnEnable
 * and OnDisable so DestroyAllTips can remove them all, while FixedUpdate keeps each tip facing the
 * camera when lookAtCamera is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BattleLogic
{
    public class DamageTips : MonoBehaviour
    {
        // 漂浮文字移动上升时间
        private const float _durationMove = 1.5f;

        // Y轴上升距离
        private const float _riseY       = 7;
        /// <summary>
        /// Extra starting height given to Blue-faction tips in InitDigitTips, added on top of the
        /// position passed in.
        /// </summary>
        private const float _amendRiseBlue = 2;

        /// <summary>
        /// Looked up in OnEnable from the "Camera3D" base object; it stays null when that object or
        /// component is missing, and FixedUpdate then skips the camera facing.
        /// </summary>
        private KGameCamera cameraCtrl;
        public bool lookAtCamera = true;

        /// <summary>
        /// Shared by every instance: an object is added on each enable and removed on each disable,
        /// so pooled tips re-enter the list every time they are reused.
        /// </summary>
        private static List<GameObject> tips = new List<GameObject>();
        /// <summary>
        /// Unity defers Object.Destroy to the end of the frame, so the OnDisable removals it
        /// triggers do not shrink the list while this loop is still walking it.
        /// </summary>
        public static void DestroyAllTips()
        {
            for (int i = 0; i < tips.Count; i++)
            {
                UnityEngine.Object.Destroy(tips[i]);
            }
            TipsQueue.GetInstance().ClearAll();
        }

        void OnEnable()
        {
            tips.Add(gameObject);

            GameObject camera = ObjectManage.GetBaseObject("Camera3D");
            if (camera != null)
            {
                cameraCtrl = camera.GetComponent<KGameCamera>();
            }
        }
        void OnDisable()
        {
            tips.Remove(gameObject);
        }

        void Start()
        {
        }

        /// <summary>
        /// Puts the yaw for the current camera style on the root only and zeroes each child's local
        /// rotation, so the children carry no angle of their own.
        /// </summary>
        private void RotateForUIAngle()
        {
            this.transform.localRotation = Quaternion.AngleAxis(getUIRotateAngle(), Vector3.up);
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                child.localRotation = Quaternion.AngleAxis(0, Vector3.up);
            }
        }

        private float getUIRotateAngle()
        {
            if (KGameCamera.IsOldStyle)
            {
                return 180.0F;
            }
            return 127.0F;
        }
        public void InitDigitTips(Vector3 position, int val, BattleTipType tipType, CardFaction faction)
        {
            DigitContent dc = GetComponent<DigitContent>();
            float size = 1.25f;
            string content = string.Empty;
            Color color = Color.white;
            // A zero value ignores the tip type and shows the single character 'm' in yellow;
            // further down its scale is also stretched to 4.5 by 1.5.
            if (val == 0)
            {
                content = string.Empty + 'm';
                color = Color.yellow;
            }
            else
            {
                // Any tip type not listed here keeps the empty content and white colour set above.
                switch (tipType)   //一定要保证符合ASCII格式： （sprite 图片中要有该字符 例如:c ）
                {
                    case BattleTipType.NormalDamage:
                        content = '-' + val.ToString();
                        if (faction == CardFaction.Red)
                            color = Color.white;
                        else
                            color = Color.red;
                        break;
                    case BattleTipType.CritDamage:
                        // Builds a string such as "c-123" for val 123, with the 'c' prefix marking
                        // the crit glyph.
                        content = 'c' + "-" + val.ToString();
                        if (faction == CardFaction.Red)
                            color = Color.white;
                        else
                            color = Color.red;
                        size = 1.7f;
                        break;
                    case BattleTipType.SKillDamage:
                    case BattleTipType.BeatBackDamage:
                        content = '-' + val.ToString();
                        color = Color.magenta;
                        size = 1.55f;
                        break;
                    case BattleTipType.SiegeMode:
                        content = '-' + val.ToString();
                        color = Color.red;
                        break;
                    case BattleTipType.Recover:
                        content = '+' + val.ToString();
                        color = new Color(0.01f, 1f, 0f);
                        break;
                    case BattleTipType.CritRecover:
                        content = '+' + val.ToString();
                        color = Color.green;
                        break;
                }
            }

            // Worked sizes: a normal Red hit gives 1.25 × 0.7 = 0.875, while a Blue crit gives 1.7
            // × 0.7 × 1.4 ≈ 1.67.
            size *= 0.7f;
            if (faction == CardFaction.Blue)
            {
                size *= 1.4f;
            }

            dc.SetText(TextType.Battle, size, -0.15f, DigitContent.PivotType.Center, color, content);

            if (val == 0)
            {
                transform.localScale = new Vector3(4.5f, 1.5f, 1f);
            }
            else
            {
                transform.localScale = Vector3.one;
            }

            RotateForUIAngle();

            float riseYAmend = 0;
            if(faction == CardFaction.Blue)
            {
                riseYAmend = _amendRiseBlue;
            }
            // The position has to be set before StartAnimation, because the tweens take the
            // current position as their start point.
            transform.position = position + new Vector3(0, riseYAmend, 0);

            StartAnimation(tipType);
        }

        private void StartAnimation(BattleTipType tipType)
        {
            // 暴击跳出2段动画
            if (tipType == BattleTipType.CritDamage)
            {
                BeginJumpAnim(gameObject);
            }
            else
            {
                BeginMoveAnim(gameObject, _durationMove, _riseY);
            }
        }

        private void BeginJumpAnim(GameObject tip)
        {
            // 从小到大膨胀
            Vector3 originScale = tip.transform.localScale;
            // The tip starts at half its size and bounces back to full size over 0.75 s. At the
            // same time, a separate position tween lifts it 5.5 units over 0.5 s.
            tip.transform.localScale = originScale * 0.5f;
            TweenScale tweenScale = TweenScale.Begin(tip, 0.75f, originScale);
            tweenScale.method = UITweener.Method.BounceIn;
            tweenScale.onFinished += OnTweenJumpBeginMoveAnim;
            tweenScale.ignoreTimeScale = false;

            // 向上移动
            Vector3 srcPos = tip.transform.position;
            TweenPosition tweenPos = TweenPosition.Begin(tip, 0.5f, new Vector3(srcPos.x, srcPos.y + 5.5F, srcPos.z));
            tweenPos.ignoreTimeScale = false;
        }
        private void OnTweenJumpBeginMoveAnim(UITweener tween)
        {
            // The handler detaches itself first so it does not stay attached to this tweener for
            // later runs on the same pooled object.
            tween.onFinished -= OnTweenJumpBeginMoveAnim;

            // 进入正常的移动
            BeginMoveAnim(tween.gameObject, 1F, 5f);
        }
        private void BeginMoveAnim(GameObject tip, float duration, float riseY)
        {
            Vector3 srcPos = tip.transform.position;
            
            // This picks a side: the x offset is always either +5 or −5, never anything in
            // between.
            int random = UnityEngine.Random.Range(-1f, 1f) >= 0 ? 1 : -1;
            float randomX = random * 5f;

            Vector3 targetPos = new Vector3(srcPos.x + randomX, srcPos.y + riseY, srcPos.z);
            TweenPosition tween = TweenPosition.Begin(tip, duration, targetPos);
            tween.onFinished += OnTweenFinishMoveTip;
            tween.ignoreTimeScale = false;
        }
        private void OnTweenFinishMoveTip(UITweener tween)
        {
            tween.onFinished -= OnTweenFinishMoveTip;
            // The drift tween's completion ends the tip's life, returning it to the pool instead
            // of destroying it.
            ObjectPoolManager.DestroyPooled(tween.gameObject);
        }
        void FixedUpdate()
        {
            if (lookAtCamera && cameraCtrl)
            {
                //得反过来
                transform.LookAt(cameraCtrl.transform);
                // LookAt aims the forward axis at the camera, and the extra 180° yaw turns it
                // round so the text reads the right way.
                transform.Rotate(new Vector3(0f, 180f, 0f));
            }
        }

    }
}
