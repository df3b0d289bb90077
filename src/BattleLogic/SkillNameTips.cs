/*
 * Shows floating skill-name text. Setting Name styles the TextMesh in bold with the colour 250,
 * 190, 20 out of 255. Start turns the text according to KGameCamera.IsOldStyle, and each
 * FixedUpdate lifts it until it destroys itself.
 */
using UnityEngine;

namespace BattleLogic
{
    public class SkillNameTips : MonoBehaviour
    {
        public string Name
        {

            set
            {
                TextMesh tm = GetComponent<TextMesh>();
                tm.renderer.material.color = new Color(250.0f / 255, 190.0f / 255, 20.0f / 255);
                tm.fontStyle = FontStyle.Bold;
                tm.text = value;
            }

        }

        private float _normalCharacterSize;

        private float _timer;

        private bool _isCritAttack;

        private GameObject _anchor;

        public GameObject Anchor
        {
            set
            {
                _anchor = value;
            }
        }

        float _riseVolecity = 5f;

        // Use this for initialization
        void Start()
        {
            if (KGameCamera.IsOldStyle)
            {
                transform.localRotation = Quaternion.AngleAxis(180f, Vector3.up);
                // This two-argument RotateAround takes its angle in radians.
                transform.RotateAround(Vector3.left, 0.3926991f);
            }
            else
            {
                transform.localRotation = Quaternion.AngleAxis(135f, Vector3.up);
            }
            _timer = 0;

            TextMesh component = GetComponent<TextMesh>();
            _normalCharacterSize = component.characterSize;
        }
        void Update()
        {

        }

        void FixedUpdate()
        {
            // Each fixed step moves the text 5 units per second up and 2 per second along Z.
            // Starting at y = 0 with a 0.02 step, it climbs 0.1 per step and is destroyed about
            // two seconds later, once y passes 10.
            float x = transform.position.x + 0 * Time.fixedDeltaTime;
            float y = transform.position.y + _riseVolecity * Time.fixedDeltaTime;
            float z = transform.position.z + 2 * Time.fixedDeltaTime;

            if (_isCritAttack)
            {
                TextMesh t = GetComponent<TextMesh>();
                // For crits, the font size follows the new height: y = 2 gives 100 and y = 8 gives
                // 400.
                t.fontSize = (int)(y * 50);
            }
            transform.position = new Vector3(x, y, z);
            _timer += Time.fixedDeltaTime;
            if (y > 10)
            {
                Destroy(gameObject);
            }
        }
    }
}
