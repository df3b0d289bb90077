/*
 * Holds one record of a timed call: method name, module, start and end times, a log text and an
 * auth-pass flag, all exposed through plain get/set properties.
 */
using System;

namespace DataResource
{
    public class InterceptorModel : Model
    {
        // 调用的方法名
        private string methodName;
        // 开始时间
        private DateTime startTime;
        // 结束时间
        private DateTime endTime;
        // 记录的日志情况
        private string log;
        // 所处模块
        private string moduleName;

        private bool isAuthPass;

        public InterceptorModel()
        {
        }

        public string MethodName
        {
            get { return methodName; }
            set { methodName = value; }
        }

        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        public DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        public string TimeCost
        {
            // Subtracts the start from the end and formats the TimeSpan, e.g. a 1.5 s call gives
            // "00:00:01.5000000". The value is computed on each read, not stored.
            get { return (endTime - startTime).ToString(); }
        }

        public string Log
        {
            get { return log; }
            set { log = value; }
        }

        public string ModuleName
        {
            get { return moduleName; }
            set { moduleName = value; }
        }

        public bool IsAuthPass
        {
            get { return isAuthPass; }
            set { isAuthPass = value; }
        }

    }

}
