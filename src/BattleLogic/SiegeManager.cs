using System.Collections.Generic;
using UnityEngine;

namespace BattleLogic
{
    /// <summary>
    /// 城池 | a fortress of the field (the enemy castle is the field's SiegeArea, the own camp its
    /// DefendArea). While the battle runs it shoots, at DefendAgile shots a second, every enemy unit
    /// that has come into its area (SiegeArmies) for DefendStrength; skills cast on it hurt the
    /// fortress's health through the field controller.
    /// </summary>
    public class SiegeManager : MonoBehaviour
    {
        public BattleFieldController Controller;
        public int DefendStrength;
        public float DefendAgile;
        public int MaxHealthPoint;
        public int HealthPoint;

        private List<GameObject> _siegeArmies = new List<GameObject>();
        private bool _isBattle;
        private float _shootTimer;

        /// <summary>
        /// 正在攻城的敌方部队
        /// </summary>
        public List<GameObject> SiegeArmies
        {
            get { return _siegeArmies; }
        }

        /// <summary>
        /// The side that owns this fortress: the castle is Blue's, the camp Red's.
        /// </summary>
        CardFaction OwnFaction
        {
            get { return Controller.Manager.GetSiegeArea(CardFaction.Red) == gameObject ? CardFaction.Blue : CardFaction.Red; }
        }

        public void OnBattleStart()
        {
            _isBattle = true;
            _shootTimer = 0f;
        }

        public void OnBattleStop(bool isVictory)
        {
            _isBattle = false;
            _siegeArmies.Clear();
        }

        void OnTriggerEnter(Collider other)
        {
            BattleCardModel model = other.GetComponent<BattleCardModel>();
            if (model != null && model.Faction != OwnFaction && !_siegeArmies.Contains(other.gameObject))
            {
                _siegeArmies.Add(other.gameObject);
            }
        }

        void OnTriggerExit(Collider other)
        {
            _siegeArmies.Remove(other.gameObject);
        }

        void FixedUpdate()
        {
            if (!_isBattle || DefendAgile <= 0f || DefendStrength <= 0)
            {
                return;
            }
            _siegeArmies.RemoveAll(army => army == null || army.GetComponent<BattleCardModel>().PhysicalCondition == HealthState.Dead);
            _shootTimer += Time.fixedDeltaTime;
            if (_shootTimer < 1f / DefendAgile)
            {
                return;
            }
            _shootTimer = 0f;
            foreach (GameObject army in _siegeArmies.ToArray())
            {
                army.GetComponent<CardController>().OnDamageInput(gameObject, DefendStrength, DamageType.SiegeMode);
            }
        }

        /// <summary>
        /// The damage parts of a skill (its affects named "...damage...") hurt the fortress.
        /// </summary>
        public void CitySufferBySkillAffect(GameObject caster, List<NewSkillAffect> affects, SkillModel skillModel)
        {
            int damage = 0;
            foreach (NewSkillAffect affect in affects)
            {
                if (affect.enabled && affect.name.Contains("damage"))
                {
                    damage += (int)affect.real_value;
                }
            }
            if (damage > 0)
            {
                Controller.Manager.OnSiegeDamageInput(OwnFaction, damage);
            }
        }
    }
}
