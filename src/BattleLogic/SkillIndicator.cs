/*
 * Positions and scales a ground marker for skill targeting, then passes its own GameObject to
 * ObjectPoolManager.DestroyPooled with a short delay. SetIndicator draws either a circle at the
 * caster or an arrow stretching toward a target point. ShowRange attaches a range ring under the
 * caster so the ring follows it. Each call picks a sprite by name on the Indicator child's
 * UISprite and sizes that child through its local scale.
 */
using UnityEngine;

namespace BattleLogic {
    public class SkillIndicator : MonoBehaviour {
        public GameObject Indicator;
        float _showTimer = 0f;

        public void SetIndicator (GameObject caster, SkillIndicatorType type, Vector3 targetPos, float width, float length) {
            Vector3 casterPos = caster.transform.position;

            UISprite indi = Indicator.GetComponent<UISprite> ();
            if (type == SkillIndicatorType.Circle) {
                indi.spriteName = "skill_ellipse";
                // The circle is centred on the caster at height 1. Both radii are clamped to 50
                // and doubled into diameters, so the largest circle scales to 100 by 100.
                transform.localPosition = new Vector3 (casterPos.x, 1f, casterPos.z);

                if (length > 50f) {
                    length = 50f;
                }

                if (width > 50f) {
                    width = 50f;
                }

                Indicator.transform.localScale = new Vector3 (width * 2, length * 2, 1f);
            } else {
                indi.spriteName = "skill_arrows";

                // The arrow length is the caster-to-target distance capped at 100, and the marker
                // sits at the midpoint of that length. A target 40 ahead of a caster at the origin
                // gives a centre 20 ahead and a Y scale of 40; a target 150 away gives a centre 50
                // ahead and a length of 100.
                float dis = Vector3.Distance (casterPos, targetPos);
                if (dis > 100f) {
                    dis = 100f;
                }
                Vector3 dir = targetPos - casterPos;
                dir.Normalize ();

                Vector3 range = casterPos + dir * dis / 2f;

                transform.localPosition = new Vector3 (range.x, 1f, range.z);
                // Both points are at height 1, so the marker turns only around the vertical axis.
                transform.LookAt (new Vector3 (targetPos.x, 1f, targetPos.z));
                Indicator.transform.localScale = new Vector3 (width, dis, 1f);
            }

            ObjectPoolManager.DestroyPooled (this.gameObject, 1.5f);
        }

        public void ShowRange (GameObject caster, float range) {
            Vector3 casterPos = caster.transform.position;

            // After parenting, the local offset keeps the ring just above the caster's pivot as
            // the caster moves. The range is clamped to 50 and doubled into a diameter.
            this.transform.parent = caster.transform;
            transform.localPosition = new Vector3 (0f, 0.1f, 0f);

            UISprite indi = Indicator.GetComponent<UISprite> ();
            indi.spriteName = "skill_ellipse_1";

            if (range > 50f) {
                range = 50f;
            }

            Indicator.transform.localScale = new Vector3 (range * 2, range * 2, 1f);
            ObjectPoolManager.DestroyPooled (this.gameObject, 1f);
        }


    }
}
