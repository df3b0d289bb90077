using System;

namespace Logic
{
    /// <summary>
    /// 组织地形坐标的特殊方法
    /// </summary>
    public class POS
    {
        /// <summary>
        /// 生成坐标
        /// </summary>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <param name="z">z</param>
        /// <returns>pos</returns>
        public static string Make(int x, int y, int z)
        {
            // Parts are joined with '-', e.g. (1, 2, 3) gives "1-2-3", which Read turns back into
            // the same numbers.
            return Convert.ToString(x) + "-" + Convert.ToString(y) + "-" + Convert.ToString(z);            
        }

        /// <summary>
        /// 解析坐标
        /// </summary>
        /// <param name="pos">pos</param>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <param name="z">z</param>
        /// <returns>是否成功</returns>
        public static bool Read(string pos, out int x, out int y, out int z)
        {
            // The outputs are zeroed first so they hold 0 whenever Read returns false.
            x = 0;
            y = 0;
            z = 0;
            string[] xyz = pos.Split('-');
            // Exactly three parts are required; a negative coordinate adds another '-' and so
            // returns false here.
            if (xyz.Length != 3)
            {
                return false;
            }
            // Each part must parse as Int16; non-numeric text or values outside -32768..32767
            // throw instead of returning false.
            x = Convert.ToInt16(xyz[0]);
            y = Convert.ToInt16(xyz[1]);
            z = Convert.ToInt16(xyz[2]);
            return true;
        }
    }
}
