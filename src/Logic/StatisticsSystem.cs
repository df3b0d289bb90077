/*
 * Holds one shared StatisticsSystem created on first request. Each event method only calls init,
 * whose body is empty, so every call returns without recording anything.
 */
namespace Logic
{
    public class StatisticsSystem
    {
        //定义静态变量用来保存类实例
        private static StatisticsSystem _instance;
        //构造函数私有属性
        private StatisticsSystem()
        {
        }

        private static object lockHelper = new object();

        //如果类的实例不存在则创建，否则直接返回  
        public static StatisticsSystem GetInstance()
        {
            // The outer check skips the lock once the instance exists; the inner check stops a
            // second thread that waited on the lock from creating another instance.
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                        _instance = new StatisticsSystem();
                }
            }
            return _instance;
        }

        private void init()
        {
        }

        //带自定义参数
        public void EventWithAttributes(DataResource.EnumClass.StatisticsEventID eventID,
                                        LitJson.JsonData eventAttributes)
        {
            init();
        }
        //统计一次
        public void Eventt(DataResource.EnumClass.StatisticsEventID eventID)
        {
            init();
        }

        public void BeginEventWithLabel(DataResource.EnumClass.StatisticsEventID eventID, string label)
        {
            init();
        }

        public void EndEventWithLabel(DataResource.EnumClass.StatisticsEventID eventID, string label)
        {
            init();
        }

        //检查更新
        public void CheckUpdate()
        {
            init();
        }
    }
}
