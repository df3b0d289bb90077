/*
 * Visual and audio front end for one card's army on the battlefield. initWithModel builds the
 * Phalanx and faction indicator from a BattleCardModel, picks sounds by unit kind and loads an
 * attack-effect prefab asynchronously. Most members pass straight through to the Phalanx. On top
 * of that, this class plays sounds on state changes, queues damage and recovery tips through
 * TipsQueue, spawns attack visuals, blinks the indicator and manages the AI intent marker.
 * initWithModel must run first, since nearly every other member uses _phalanx, _model or
 * _indicator.
 */
namespace BattleLogic
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class CardView : MonoBehaviour
    {
        // Public fields
        const float kTipHeight = 1.5f;
        /// <summary>
        /// Random scatter around the target for each arrow's aim point, up to ±2 units on X and Z.
        /// </summary>
        const float kXRange = 2;
        const float kZRange = 2;
        /// <summary>
        /// Aim speed for arrows fired by FireArrow. The lob's flight time is the distance divided
        /// by this.
        /// </summary>
        const float ArrowVelocity = 50;

        /// <summary>
        /// Each sound array is indexed by the integer value of the model's cardKindBig, so its
        /// order must follow that enum.
        /// </summary>
        public AudioClip[] AttackSounds;
        public AudioClip[] MoveSounds;
        public AudioClip[] DeadSounds;
        private AudioClip _audioAttack;
        private AudioClip _audioMove;
        private AudioClip _audioDead;
        private AudioClip _audioIdle;

        public AudioClip[] RepelSounds;
        private AudioClip _audioRepel;

        /*胜利音效*/
        public AudioClip VictorySound;
		
		/*特效部分*/
		public GameObject[] Indicators; // indicator of owner. 位图阵营标记，包括敌方、我方
        public GameObject PhalanxPrefab; // 方阵预设体 
        private Phalanx _phalanx; // 方阵类型 
        private GameObject _attackEffectPrefab; // 攻击效果预设体 
				
        public Phalanx Phalanx
        {
            get
            {
                return _phalanx;
            }
        }

        private ArmyManager _manager;
        public ArmyManager Manager
        {
            set
            {
                _manager = value;
            }
        }

        /*解决方阵转向时的阵型塌陷问题*/
        public void TurnRight(bool isOnleft, bool isOnright)
        {
            _phalanx.TurnRight(isOnleft,isOnright);
        }

        /// <summary>
        /// Tears down the phalanx, then the indicator, then this object, each immediately rather
        /// than at the end of the frame.
        /// </summary>
        public void DestroyThis()
        {
            if (_phalanx != null)
            {
                _phalanx.DestroyThis();
            }
            if (_indicator != null)
            {
                DestroyImmediate(_indicator);
            }
            DestroyImmediate(gameObject);
        }
		
		// 根据卡牌数据模型initWithModel
        public void initWithModel(BattleCardModel model, ArmyManager manager)
        {
            this._manager = manager;
            this._model = model;

            /// 实例化方阵
            GameObject phalanx = Instantiate(PhalanxPrefab) as GameObject;
            // The phalanx becomes a child of this card, and InitPhalanx runs only after Model is
            // assigned.
            phalanx.transform.parent = transform;
            _phalanx = phalanx.GetComponent<Phalanx>();
            _phalanx.Model = model;
            _phalanx.InitPhalanx();

            /// 实例化阵营标记
            _indicator = Instantiate(Indicators[(int)_model.Faction]) as GameObject;
            // The indicator prefab was chosen from Indicators using the model's Faction as the
            // index. It is parented to this card, lifted 0.1 on Y and hidden until OnBattleStarted
            // or Show reveals it.
            Transform indicatorTrans = _indicator.transform;
            indicatorTrans.parent = transform;
            indicatorTrans.localPosition = new Vector3(0, 0.1f, 0);
            indicatorTrans.localRotation = Quaternion.identity;
            HideIndicator();

            /// 加载音效
            int kindIndex = (int)_model.cardKindBig;
            _audioAttack = AttackSounds[kindIndex];
            _audioMove = MoveSounds[kindIndex];
            _audioDead = DeadSounds[kindIndex];
            _audioRepel = RepelSounds[kindIndex];

            /// 异步加载攻击特效
            BattleFieldView battleField = GetComponent<CardController>().Manager.BattleFieldView;
            string attackEffectDir = "BattlePrefabs/AttackEffect/";
            // Only Foot, Knight and Archer get an attack effect. Any other kind returns here and
            // leaves _attackEffectPrefab null.
            string prefabName = string.Empty;
            switch (_model.cardKindBig)
            {
                case CardKindBig.Foot:
                    prefabName = "FootmanAttack";
                    break;
                case CardKindBig.Knight:
                    prefabName = "KnightAttack";
                    break;
                case CardKindBig.Archer:
                    prefabName = "ArcherAttack";
                    break;
                default:
                    return;
            }
            // The load is asynchronous, so _attackEffectPrefab stays null until the callback runs.
            ResourceLoader.LoadGameObjectFromBuildOutToBuf(attackEffectDir + prefabName, (retPath, retObj) =>
            {
                _attackEffectPrefab = retObj as GameObject;
            });
        }

		/// <summary>
        /// 阵营标记闪烁，当被选中时或被AI指定时 
        /// 如AI当前选中的卡牌
        /// </summary>
        public void FlashIndicator()
        {
            // Starts IndicatorFlash, which blinks the indicator for 3 s and leaves it shown.
            StartCoroutine(IndicatorFlash());
        }

        public void FlashColor(PawnColorType color)
        {
            StartCoroutine(ColorFlash(color));
        }

        /// <summary>
        /// Tints the phalanx for 0.2 s, then resets it to Origin. With overlapping calls, an
        /// earlier coroutine can reset a later call's colour early.
        /// </summary>
        private IEnumerator ColorFlash(PawnColorType color)
        {
            _phalanx.ColorType = color;
            yield return new WaitForSeconds(0.2f);
            _phalanx.ColorType = PawnColorType.Origin;
        }

        /// <summary>
        /// Four shows and three hides with a 0.5 s wait after each of the first six, 3 s in total.
        /// It ends visible even before the battle has started.
        /// </summary>
        private IEnumerator IndicatorFlash()
        {
            ShowIndicator();
            yield return new WaitForSeconds(0.5f);
            HideIndicator();
            yield return new WaitForSeconds(0.5f);
            ShowIndicator();
            yield return new WaitForSeconds(0.5f);
            HideIndicator();
            yield return new WaitForSeconds(0.5f);
            ShowIndicator();
            yield return new WaitForSeconds(0.5f);
            HideIndicator();
            yield return new WaitForSeconds(0.5f);
            ShowIndicator();
        }

        /// <summary>
        /// Show and Hide switch only the indicator's renderer and leave the object active. The HP
        /// setter deactivates the object instead.
        /// </summary>
        public void ShowIndicator()
        {
            if (_indicator)
            {
                _indicator.renderer.enabled = true;
            }
        }

        public void HideIndicator()
        {
            if (_indicator)
            {
                _indicator.renderer.enabled = false;
            }
        }

        public void Show(bool isShow)
        {
            // Every renderer under the card except the indicator's follows isShow. The indicator
            // is handled at the end, so it returns only after OnBattleStarted. _indicator must
            // exist here, because its renderer is read without a check.
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i] == _indicator.renderer)
                {
                    continue;
                }
                renderers[i].enabled = isShow;
            }

            // When NeedOutOfOrderWhenAtk is off, the pawn units are toggled too. This includes UI
            // widgets on inactive objects, which are switched by activating or deactivating their
            // GameObjects.
            if (!BattleOption.NeedOutOfOrderWhenAtk)
            {
                // 每个方阵的兵，设置renderer可见性 
                for (int i = 0; i < _phalanx.PawnUnits.Count; i++)
                {
                    GameObject pawn = _phalanx.PawnUnits[i];
                    renderers = pawn.GetComponentsInChildren<Renderer>();
                    for (int j = 0; j < renderers.Length; j++)
                    {
                        renderers[j].enabled = isShow;
                    }
                    UIWidget[] widgets = pawn.GetComponentsInChildren<UIWidget>(true);
                    for (int j = 0; j < widgets.Length; j++)
                    {
                        widgets[j].gameObject.SetActive(isShow);
                    }
                }
            }
            // 方阵UI显示 
            _phalanx.phalanxPanel.Show(isShow);
            if (isShow && _isBattleStarted)
            {
                ShowIndicator();
            }
            else
            {
                HideIndicator();
            }
        }

        /// <summary>
        /// Same pawn toggling as in Show, but without the option check, the card renderers or the
        /// indicator.
        /// </summary>
        public void ShowPawns(bool isShow)
        {
            for (int i = 0; i < _phalanx.PawnUnits.Count; i++)
            {
                GameObject pawn = _phalanx.PawnUnits[i];
                Renderer[] renderers = pawn.GetComponentsInChildren<Renderer>();
                for (int j = 0; j < renderers.Length; j++)
                {
                    renderers[j].enabled = isShow;
                }
                UIWidget[] widgets = pawn.GetComponentsInChildren<UIWidget>(true);
                for (int j = 0; j < widgets.Length; j++)
                {
                    widgets[j].gameObject.SetActive(isShow);
                }
            }
        }

        /// <summary>
        /// Sets the layer on this object and all its descendants, then on each pawn unit and its
        /// descendants.
        /// </summary>
        public void SetArmyLayer(int layer)
        {
            gameObject.layer = layer;
            Transform[] allChildren = gameObject.transform.GetComponentsInChildren<Transform>();
            foreach (Transform trans in allChildren)
            {
                trans.gameObject.layer = layer;
            }

            for (int i = 0; i < _phalanx.PawnUnits.Count; i++)
            {
                GameObject pawn = _phalanx.PawnUnits[i];
                pawn.layer = layer;
                Transform[] all = pawn.transform.GetComponentsInChildren<Transform>();
                foreach (Transform trans in all)
                {
                    trans.gameObject.layer = layer;
                }
            }
        }

        private GameObject _indicator; // 位图阵营标记，包括敌方、我方
        /// <summary>
        /// Besides the phalanx, the value feeds the manager's HP icon as a fraction of
        /// MaxHealthPoint: 300 of 1200 gives 0.25. In the GuardJianGe battle type it is also
        /// written to the matching EndLessCardData, when one exists.
        /// </summary>
        public int HP
        {
            /// 方阵血量设置 
            set
            {
                if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe && EndlessNewBattleUICtrl.Inst != null)
                {
                    EndLessCardData data = EndlessNewBattleUICtrl.Inst.GetDataByPcid(_model.PcId);
                    if (data != null)
                        data.cardHp = value;
                }
                _manager.SetIconHp(_model.PcId, (float)value / (float)_phalanx.Model.MaxHealthPoint, _model.Faction);
                _phalanx.HP = value;
                // At zero or below the indicator object is deactivated, so later ShowIndicator
                // calls only enable a renderer on an inactive object.
                if (value <= 0)
                {
                    _indicator.SetActive(false);
                }
            }
        }
        public void Revive()
        {
            _phalanx.Revive();
        }

        public void OnBattleStarted()
        {
            // From now on Show(true) also reveals the indicator.
            _isBattleStarted = true;
            ShowIndicator();
        }

        public void UpdateAction()
        {
        }

        public float MoveSpeed
        {
            set
            {
                _phalanx.MoveSpeed = value;
            }
        }
        public float Agile
        {
            set
            {
                _phalanx.Agile = value;
            }
        }
        public GameObject Target
        {
            get
            {
                return _phalanx.Target;
            }
            set
            {
                _phalanx.Target = value;
            }
        }

        public void Rotate(Quaternion q)
        {
            _phalanx.Rotate(q);
        }

        public void ForwardToTarget(GameObject target)
        {
            _phalanx.ForwardToTarget(target);
        }

        private void SoundFadeOut()
        {
            // Lowers the volume by 0.1 every 0.1 s. Starting from 0.6 it reaches zero on the sixth
            // step, about 0.6 s after the first.
            InvokeRepeating("DecreaseSoundVolume", 0.1f, 0.1f);
        }
        private void DecreaseSoundVolume()
        {
            audio.volume -= 0.1f;
            if (audio.volume <= 0)
            {
                audio.Stop();
                // CancelInvoke with no arguments stops every Invoke on this component, not only
                // the fade.
                CancelInvoke();
            }
        }
        public void StopAudio()
        {
            audio.Stop();
        }
        public ActionState State
        {
            /// 设置怪物行为状态，根据状态播放对应动画 
            set
            {
                // The death clip plays through PlayClipAtPoint, which does not use this source, so
                // it keeps playing after the source is disabled below.
                if (value == ActionState.Dead)
                {
                    audio.Stop();

                    if (SoundSystem.GetInstance().IsEnableSoundEffect)
                        AudioSource.PlayClipAtPoint(_audioDead, this.gameObject.transform.position);
                    audio.enabled = false;
                }
                else if (value == ActionState.Move)
                {
                    /// 附加是否开启音效设置 
                    audio.Stop();
                    // The source was stopped just above, so the isPlaying test always passes. The
                    // move clip therefore restarts from the beginning, looping at volume 0.6.
                    if (SoundSystem.GetInstance().IsEnableSoundEffect)
                    {
                        if (!audio.isPlaying || audio.clip != _audioMove)
                        {
                            audio.Stop();
                            audio.clip = _audioMove;
                            audio.volume = 0.6f;
                            audio.loop = true;
                            audio.Play();
                        }

                    }
                }
                else if (value == ActionState.Victory)
                {
                    /// 设置方阵胜利姿态 
                    audio.Stop();
                    // Victory and repel clear the clip and looping, so the move loop does not
                    // carry over.
                    audio.loop = false;
                    audio.clip = null;
                    if (SoundSystem.GetInstance().IsEnableSoundEffect)
                        AudioSource.PlayClipAtPoint(VictorySound, this.gameObject.transform.position, 0.5f);
                }
                else if (value == ActionState.Repel)
                {
                    /// 设置方阵打退姿态 
                    audio.Stop();
                    audio.loop = false;
                    audio.clip = null;
                    if (SoundSystem.GetInstance().IsEnableSoundEffect)
                        AudioSource.PlayClipAtPoint(_audioRepel, this.gameObject.transform.position);
                }
                else if (value == ActionState.Stand)
                {
                    audio.Stop();
                }

                // The phalanx receives every state, including those with no sound handling here.
                _phalanx.State = value;
            }
        }

        public void OnAttacked()
        {
            _phalanx.OnAttacked();
            if (SoundSystem.GetInstance().IsEnableSoundEffect)
                AudioSource.PlayClipAtPoint(_audioRepel, this.gameObject.transform.position);
        }

        public void PreparePhalanxForAtk(GameObject armyToAtk)
        {
            // Only Knight, Archer and other non-foot cards prepare pawns for the attack.
            if (_model.cardKindBig != CardKindBig.Foot)
                _phalanx.PreparePawnsForAtk(armyToAtk);
        }

        public Vector3 Forward
        {
            /// 获取当前方阵朝向 
            get
            {
                return _phalanx.transform.forward;
            }
            set
            {

            }
        }
        public Vector3 Position
        {
            /// 获取方阵世界坐标 
            get
            {
                return _phalanx.Position;
            }

            set
            {

                _phalanx.Position = value;
            }
        }

        public void Teleport()
        {
            _phalanx.Teleport();
        }

        public void UpdateDirection(Vector3 position)
        {

        }

        /// 异步队列产生显示数值，存入线程事件
        public void CreateDamageTips(int val, DamageType type)
        {
            /// 避免重复创建数值 
            if (_historyTipsVal == val && _historyTisType == type && TipsQueue.GetInstance().QueueCount > 0)
                return;

            _historyTipsVal = val;
            _historyTisType = type;
            BattleTipType tipType = BattleTipType.NormalDamage;
            switch (type)
            {
                case DamageType.Normal:
                    tipType = BattleTipType.NormalDamage;
                    break;
                case DamageType.CritHit:
                    tipType = BattleTipType.CritDamage;
                    break;
                case DamageType.SkillAffect:
                    tipType = BattleTipType.SKillDamage;
                    break;
                case DamageType.SiegeMode:
                    tipType = BattleTipType.SiegeMode;
                    break;
                // BeatBack reuses the skill damage tip. Any type not listed keeps NormalDamage.
                case DamageType.BeatBack:
                    tipType = BattleTipType.SKillDamage;
                    break;
                default:
                    break;
            }

            /// 伤害数值堆积的解决
            TipsQueue.GetInstance().Enqueue(tipType, gameObject, val, _model.Faction);
        }
        public void CreateRecoverTips(int recover, bool isCritAttack)
        {
            // The isCritAttack flag alone chooses between the crit and normal recovery tip.
            BattleTipType skillType = BattleTipType.NormalDamage;
            if (isCritAttack)
            {
                skillType = BattleTipType.CritRecover;
            }
            else
            {
                skillType = BattleTipType.Recover;
            }
            /// 伤害数值堆积的解决
            TipsQueue.GetInstance().Enqueue(skillType, gameObject, recover, _model.Faction);
        }

        /// 攻击效果协程
        private IEnumerator ShowAffectEffect(GameObject target)
        {
            // Yields once before checking the target, which may have been destroyed in between.
            yield return new WaitForSeconds(0.0f);
            if (target == null)
            {
                yield break;
            }
            //  使用对象池优化
            GameObject attackEffect = ObjectPoolManager.CreatePooled(_attackEffectPrefab);
            attackEffect.name = "AttackEffect";
            Transform attackEffectTrans = attackEffect.transform;
            // The effect starts one unit ahead of the card along its forward axis and faces the
            // target. AttackEffect then moves it and deals the damage.
            attackEffectTrans.position = transform.position + transform.forward;
            attackEffectTrans.LookAt(target.transform.position);

            AttackEffect effectCtrl = attackEffect.GetComponent<AttackEffect>();
            effectCtrl.Attacker = this.gameObject;
            effectCtrl.Target = target;
            effectCtrl.cardKindBig = _model.cardKindBig;
            CardController controller = GetComponent<CardController>();
            // The manager is taken from CardController. Damage for this path is dealt by the
            // effect, not here.
            effectCtrl.Manager = controller.Manager;
        }

        #region Effects for three kinds of units

        /// 射箭动作
        /// pawn:发射射箭特效的像素小兵
        /// arrowPrefab:射箭预设体
        /// target:攻击目标
        public void OnFire(GameObject pawn, GameObject arrowPrefab, GameObject target)
        {
            if (target == null)
            {
                return;
            }
            // 加载标记节点 
            if (_arrowAnchor == null)
            {
                _arrowAnchor = ObjectManage.GetMarkObject("PawnAnchors");
            }
            StartCoroutine(FireArrow(pawn, arrowPrefab, target));
        }

        //射箭 
        private IEnumerator FireArrow(GameObject pawn, GameObject arrowPrefab, GameObject target)
        {
            int count = Mathf.Clamp((int)(_model.Agile * 8), 5, 10);
            // Three arrows are fired in turn, roughly 0.05 to 0.3 s apart. The volley stops early
            // if the target is destroyed.
            for (int i = 0; i < 3; i++)
            {
                if (target == null)
                {
                    break;
                }
                // Each arrow starts one unit in front of the pawn, raised by half this card's Y
                // scale, with up to ±1 random offset on X and Z.
                Vector3 arrowPosition = pawn.transform.position
                        + pawn.transform.forward.normalized
                        + new Vector3(Random.Range(-1f, 1f), transform.localScale.y / 2, Random.Range(-1f, 1f));

                GameObject arrow = ObjectPoolManager.CreatePooled(arrowPrefab, arrowPosition, Quaternion.identity);
                Transform targetTrans = target.transform;
                float x = targetTrans.position.x + Random.Range(-kXRange, kXRange);
                float y = targetTrans.position.y;
                float z = targetTrans.position.z + Random.Range(-kZRange, kZRange);
                Vector3 targetPosition = new Vector3(x, y, z);

                float distance = Vector3.Distance(arrow.transform.position, targetPosition);

                Vector3 dir = targetPosition - arrowPosition;
                dir.Normalize();
                dir *= ArrowVelocity;

                // Flight time is distance / 50, for example 0.5 s for 25 units. The aimed
                // direction's Y is replaced by -0.3 times Arrow.kGravityAcc.y times that time.
                float time = distance / ArrowVelocity;
                dir.y = -0.3f * Arrow.kGravityAcc.y * time;
                Vector3 vel = dir;

                #region 特效修改 增加箭矢的随机偏转

                // A further random jitter of up to ±1 per axis is added after the lob is computed.
                vel += new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));

                #endregion
                arrow.transform.forward = vel;
                Arrow ctrl = arrow.GetComponent<Arrow>();
                // Pooled arrow objects that lack an Arrow component get one added here.
                if (ctrl == null)
                {
                    ctrl = arrow.AddComponent<Arrow>();
                }
                ctrl.Velocity = vel;
                ctrl.Target = target;
                yield return new WaitForSeconds(0.1f + Random.Range(-0.05f, 0.2f));
            }
        }

        #endregion


        /// <summary>
        /// Real-time stamp of the last arrow volley from a foot card.
        /// </summary>
        float _prevIssueTime = 0;
        /// 攻击发射动画
        /// target:攻击目标
        /// 注:注意当前单独步兵时与方阵统一
        public void IssueAttackEffect(GameObject target)
        {
            if (target == null)
            {
                Debug.LogError("err! target==null!");
                return;
            }
            // 音效机制 
            if (SoundSystem.GetInstance().IsEnableSoundEffect)
            {
                audio.Stop();
                AudioSource.PlayClipAtPoint(_audioAttack, this.gameObject.transform.position);
            }
            // Foot cards fire at most one volley per 0.5 s of real time. With a previous volley at
            // 10.0, a call at 10.3 is skipped and one at 10.6 fires. The stamp starts at 0, so the
            // first volley needs realtimeSinceStartup above 0.5.
            if (_model.cardKindBig == CardKindBig.Foot)
            {
                float time = Time.realtimeSinceStartup;
                if (_prevIssueTime < time - 0.5f)
                {
                    OnFire(gameObject, ArrowPrefab, target);
                    _prevIssueTime = time;
                }
            }

            // With the effect option on, the spawned AttackEffect deals the damage when it
            // arrives. Otherwise the damage is dealt immediately here.
            if (BattleOption.NeedShowAtkEffect)
            {
                StartCoroutine(ShowAffectEffect(target));
            }
            else
            {
                CardController ctrl = GetComponent<CardController>();
                ctrl.Manager.OutputDamage(gameObject, target);
            }
        }
        public string VisibleState
        {
            set
            {
            }
        }

        public Camera MainCamera
        {
            set
            {
                _phalanx.MainCamera = value;
            }
        }
        private int _historyTipsVal;
        private BattleCardModel _model;
        private bool _isBattleStarted;
        private DamageType _historyTisType;
        private LinkedList<GameObject> _damageTipsQuene = new LinkedList<GameObject>();

        private GameObject _arrowAnchor;
        public GameObject ArrowPrefab;

        public bool IsHide
        {
            set
            {
                _phalanx.HideOrShow(value);
            }
        }
        public bool IsInvisible
        {
            set
            {
                _phalanx.IsInvisible = value;
            }
        }
        public bool IsInDark
        {
            set
            {
                _phalanx.IsInDark = value;
            }
        }

        public void ScaleTo(float factor, float time)
        {
            _phalanx.ScaleTo(factor, time);
        }

        public void OnFirstImpact()
        {
            _phalanx.OnFirstImpact();
        }

        /// 显示阵型指示线 
        public GameObject IndicatorOfAi;
        private GameObject _aiIndicator = null;
        /// <summary>
        /// The marker object is created on first use and reused until HideAiIndicator destroys it.
        /// </summary>
        public void ShowAiIndicator(GameObject target = null)
        {
            if (_aiIndicator == null)
            {
                _aiIndicator = Instantiate(IndicatorOfAi) as GameObject;
            }

            AiIndicator indicator = _aiIndicator.GetComponent<AiIndicator>();
            AiType type = _model.TypeOfAi;
            Vector3 targetPosition;
            // Without a target the point is the world origin. Types that draw a target marker
            // place it there, raised by 3.
            if (target == null)
            {
                targetPosition = Vector3.zero;
            }
            else
            {
                targetPosition = target.transform.position;
            } 
            // The self point is the model's Position, not this transform's.
            indicator.Show(_model.Position, targetPosition, type);
        }

        public void HideAiIndicator()
        {
            if (_aiIndicator != null)
            {
                Object.Destroy(_aiIndicator);
                _aiIndicator = null;
            }
        }
    }
}
