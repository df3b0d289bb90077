/*
 * Keeps the battle field's state and copies every write to the BattleFieldView on the same
 * GameObject. Awake calls init(0), so the view is linked and the countdown starts at zero before
 * other scripts set anything; a later init(n) links again and restarts the countdown at n. Each
 * property stores its value first and then pushes it, so reading it back gives the stored value
 * even when there is no view.
 */
using UnityEngine;

namespace BattleLogic
{
    /// <summary>
    /// 战场数据 | the two fortresses' health, the countdown and the names of the battle; every change
    /// is passed on to the BattleFieldView beside it, which draws it.
    /// </summary>
    public class BattleFieldModel : MonoBehaviour
    {
        public GameObject SiegeArea;       // 敌方城池（红方的攻城目标）
        public GameObject DefendArea;      // 己方营地（蓝方的攻城目标）
        public GameObject CampGateArea;    // 己方城门
        public GameObject CastleGateArea;  // 敌方城门

        /// <summary>
        /// Set in the inspector. The code here only holds them: it does not send them to the view
        /// or check the health setters against them.
        /// </summary>
        public int MaxCampHealth;
        public int MaxCastleHealth;

        private BattleFieldView _view;
        /// <summary>
        /// Health and names start at 0 or empty and reach the view only when first set. Only the
        /// countdown is pushed during init.
        /// </summary>
        private int _campHealth;
        private int _castleHealth;
        private int _timeCountDown;
        private string _playerName = string.Empty;
        private string _levelName = string.Empty;

        void Awake()
        {
            init(0);
        }

        /// <summary>
        /// Links the view and starts the countdown at timeCountDown.
        /// </summary>
        public void init(int timeCountDown)
        {
            // The view is linked before TimeCountDown is set so that the first countdown value
            // reaches it. Without a BattleFieldView, every setter below only stores its value.
            _view = GetComponent<BattleFieldView>();
            if (_view != null)
            {
                _view.initWithModel(this);
            }
            TimeCountDown = timeCountDown;
        }

        public int CampHealth
        {
            get { return _campHealth; }
            set
            {
                _campHealth = value;
                if (_view != null) _view.CampHealth = value;
            }
        }

        public int CastleHealth
        {
            get { return _castleHealth; }
            set
            {
                _castleHealth = value;
                if (_view != null) _view.CastleHealth = value;
            }
        }

        public int TimeCountDown
        {
            get { return _timeCountDown; }
            set
            {
                _timeCountDown = value;
                if (_view != null) _view.TimeCountDown = value;
            }
        }

        public string PlayerName
        {
            get { return _playerName; }
            set
            {
                _playerName = value;
                if (_view != null) _view.PlayerName = value;
            }
        }

        public string LevelName
        {
            get { return _levelName; }
            set
            {
                _levelName = value;
                if (_view != null) _view.LevelName = value;
            }
        }
    }
}
