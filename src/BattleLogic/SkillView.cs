/*
 * Floats a skill-name label above this object. CreateSkillNameTips takes a label prefab from the
 * object pool and loads a texture by name into its "txt" child. It places the label two units
 * above the object, turned to match the camera style, and tweens it up to five units over 1.5
 * seconds. OnFinishMoveTip then returns the label to the pool.
 */
using UnityEngine;


namespace BattleLogic
{
    public class SkillView : MonoBehaviour
    {
        private ArmyManager _armyManager;

        private GameObject _prefabSkillName;

        public void init()
        {
            SkillModel model = GetComponent<SkillModel>();
            // init stops here when the SkillModel on this object has no skillBase configured;
            // otherwise it does nothing further either.
            if (model.skillBase == null)// 没有配置 技能  没有 绑定  预成品找不到的问题
            {
                return;
            }
		
        }

        public ArmyManager Manager
        {
            get
            {
                return _armyManager;
            }
            set
            {
                _armyManager = value;
            }
        }

        public float CoolDownPercentage
        {
            set
            {
            }
        }

        public void SufferEffect(GameObject effect, float duration)
        {
            //此处空置
        }


        // for active skill name
        public void CreateSkillNameTips(string name)
        {
            // The label comes from the object pool, so OnFinishMoveTip hands it back with
            // DestroyPooled rather than destroying it outright.
            GameObject gameObj = ObjectPoolManager.CreatePooled(_prefabSkillName);
			
            Transform transTxt = gameObj.transform.FindChild("txt");

			TextureLoader.BeginLoad(transTxt.gameObject, name, (rst) =>
			{
				// transTxt is checked again inside the callback before the texture is resized to
				// its pixel size.
				if (transTxt != null)
				{
					transTxt.GetComponent<UITexture>().MakePixelPerfect();
				}
			}, false, false, string.Empty);

            gameObj.transform.position = new Vector3(transform.position.x, transform.position.y + 2.0f, transform.position.z);
            // The yaw is 0 or -45 degrees, depending on the camera style reported by
            // GetRotateRatio.
            gameObj.transform.localRotation = Quaternion.Euler(new Vector3(0, GetRotateRatio(), 0));
            TweenPosition tween = TweenPosition.Begin(gameObj, 1.5f, new Vector3(transform.position.x, transform.position.y + 5.0f, transform.position.z));

            tween.onFinished += OnFinishMoveTip;
        }

        void OnFinishMoveTip(UITweener tween)
        {
            // Unsubscribing here keeps a pooled label that is reused later from calling this
            // handler again for an earlier tween.
            tween.onFinished -= OnFinishMoveTip;
            ObjectPoolManager.DestroyPooled(tween.gameObject);
        }

        private float GetRotateRatio()
        {
            if (KGameCamera.IsOldStyle)
            {
                return 0;
            }
            return -45;
        }
    }
}
