/*
 * Defines the promotion UI types. PromotionItemData holds one promotion and splits its fields into
 * locally configured values and server state, each filled by its own setter, with a property for
 * every field. ActiveCode, PromotionItems and PromotionProcess are MonoBehaviours. Their lifecycle
 * and event methods have empty bodies, and none of these types call each other.
 */
using UICommon;
using UI_Common;
using UnityEngine;

namespace UIPromotion
{
    public class ActiveCode : MonoBehaviour
    {
        void Start()
        {

        }

        /// <summary>
        /// Returns false for any input.
        /// </summary>
        private bool CheckInputLegallity()
        {
            return false;
        }

        void Update()
        {

        }
    }

    public class PromotionItemData
    {
        //本地数据
        private int _id;
        private string _name;
        private string _iconName;
        private string _duration;
        private string _content;

        //网络数据
        private bool _isOpened;
        private bool _hasActiveCode;
        private string _activeCode;
        private bool _hasReceivedBanus;
        private bool _banusEnabled;

        /// <summary>
        /// Sets the local fields only; _activeCode is reachable only through the ActiveCode
        /// property, and SetNetData leaves _hasActiveCode and _activeCode unchanged.
        /// </summary>
        public void SetLocalData(int id, string name, string iconName, string duration, string content,
                                 bool hasActiveCode)
        {
            _id = id;
            _name = name;
            _iconName = iconName;
            _duration = duration;
            _content = content;
            _hasActiveCode = hasActiveCode;
        }

        /// <summary>
        /// Leaves every local field, and the active code, unchanged.
        /// </summary>
        public void SetNetData(bool isOpened, bool hasReceivedBanus, bool banusEnabled)
        {
            _isOpened = isOpened;
            _hasReceivedBanus = hasReceivedBanus;
            _banusEnabled = banusEnabled;
        }

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string IconName
        {
            get { return _iconName; }
            set { _iconName = value; }
        }

        public string Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        public bool IsOpened
        {
            get { return _isOpened; }
            set { _isOpened = value; }
        }

        public bool HasActiveCode
        {
            get { return _hasActiveCode; }
            set { _hasActiveCode = value; }
        }

        public string ActiveCode
        {
            get { return _activeCode; }
            set { _activeCode = value; }
        }

        public bool HasReceivedBanus
        {
            get { return _hasReceivedBanus; }
            set { _hasReceivedBanus = value; }
        }

        public bool BanusEnabled
        {
            get { return _banusEnabled; }
            set { _banusEnabled = value; }
        }
    }

    public class PromotionItems : MonoBehaviour
    {
        private int _count;
        /// <summary>
        /// Starts at 0; neither this setter nor Count checks it against the other.
        /// </summary>
        private int _selectIndex = 0;

        void Start()
        {
        }

        /// <summary>
        /// Only stores the number; it is not linked to any list of items.
        /// </summary>
        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        public int SelectIndex
        {
            get { return _selectIndex; }
            set { _selectIndex = value; }
        }

        public void OnActivate(bool isActived)
        {
        }

        void Update()
        {
        }
    }

    public class PromotionProcess : MonoBehaviour
    {
        void Start()
        {
        }

        public void OnClick()
        {
        }

        void Update()
        {
        }
    }
}
