using UnityEngine;

namespace BattleLogic
{
    /// <summary>
    /// 技能镜头 | sits on an anchor placed at a caster's phalanx: for a while it takes the battle
    /// camera from the game camera, puts it at the anchor looking at the target, then gives it back.
    /// </summary>
    public class kGameCameraForSkill : MonoBehaviour
    {
        public float Duration = 1.2f;          // 普通技能镜头时长
        public float KilledBossDuration = 3f;  // 击杀BOSS镜头时长

        private GameObject _camera;
        private KGameCamera _gameCamera;
        private Vector3 _cameraPosition;
        private Quaternion _cameraRotation;
        private float _timer;
        private bool _isMoving;

        public void BeginMove(GameObject target, GameObject cameraObject, SkillCameraType type, ArmyManager manager)
        {
            if (cameraObject == null || target == null)
            {
                return;
            }
            _camera = cameraObject;
            _gameCamera = cameraObject.GetComponent<KGameCamera>();
            if (_gameCamera != null)
            {
                _gameCamera.HandleOverCtrl(true);
            }
            Transform cameraTrans = _camera.transform;
            _cameraPosition = cameraTrans.position;
            _cameraRotation = cameraTrans.rotation;
            cameraTrans.position = transform.position;
            cameraTrans.LookAt(target.transform.position);
            _timer = type == SkillCameraType.KilledBoss ? KilledBossDuration : Duration;
            _isMoving = true;
        }

        void Update()
        {
            if (!_isMoving)
            {
                return;
            }
            _timer -= Time.deltaTime;
            if (_timer > 0f)
            {
                return;
            }
            _isMoving = false;
            Transform cameraTrans = _camera.transform;
            cameraTrans.position = _cameraPosition;
            cameraTrans.rotation = _cameraRotation;
            if (_gameCamera != null)
            {
                _gameCamera.HandleOverCtrl(false);
            }
        }
    }
}
