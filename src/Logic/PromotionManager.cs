using System.Collections.Generic;
using UIPromotion;

namespace Logic
{
    /// <summary>
    /// Keeps the promotions the promotion screen lists, one per id (id 1 is the daily login).
    /// One instance until Reset, on logout.
    /// </summary>
    public class PromotionManager
    {
        private static PromotionManager _instance;

        private List<PromotionItemData> _promotionsList = new List<PromotionItemData>();

        private PromotionManager()
        {
        }

        public static PromotionManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new PromotionManager();
            }
            return _instance;
        }

        public static void Reset()
        {
            _instance = null;
        }

        public List<PromotionItemData> PromotionsList
        {
            get { return _promotionsList; }
        }

        /// <summary>
        /// Null when no promotion has the id.
        /// </summary>
        public PromotionItemData FindPromotionById(int id)
        {
            return _promotionsList.Find(item => item.ID == id);
        }
    }
}
