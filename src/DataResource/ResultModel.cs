/*
 * Carries a call result: a success flag, a data array and a count.
 */
using System;

namespace DataResource
{
    public class ResultModel : Model
    {

        public int count;
       
        public bool ret;

        public Object[] data;

        public ResultModel(bool ret, Object[] data, int count)
        {
            this.ret = ret;
            this.data = data;
            this.count = count;
        }

        public string ToJson()
        {
            // Returns only the flag, as "True" or "False"; data and count are left out.
            return ret.ToString();
        }
    }
}
