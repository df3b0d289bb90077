/*
 * Holds one exchange good's fields, set by the constructor, plus a demo string whose setter
 * forwards each new value to the paired view.
 */
using UnityEngine;

public class JingjiSceneUIModel : BaseUIModel
{
    /// <summary>
    /// 物品ID
    /// </summary>
    public int goods_id = 0;

    /// <summary>
    /// 物品名
    /// </summary>
    public string goods_name = "";

    /// <summary>
    /// 物品价格
    /// </summary>
    public int goods_price = 0;

    /// <summary>
    /// 物品数量
    /// </summary>
    public int goods_num = 0;

    /// <summary>
    /// 物品是否购买过
    /// </summary>
    public bool isbuy = false;


    /// <summary>
    /// 如果可兑换物是卡包，卡包id
    /// </summary>
    public int id_num = 0;

    public JingjiSceneUIModel(int id, int id_num_, int num, string name, int price, int isbuy)
    {
        goods_id = id;
        id_num = id_num_;
        goods_num = num;
        goods_name = name;
        goods_price = price;
        // Only 1 means bought; 0 or any other value gives false.
        this.isbuy = isbuy == 1 ? true : false;
    }

    private string _demoStr;
    private JingjiSceneUIView View
    {
        get { return ((JingjiSceneUIView)GetView()); }
    }

    public string DemoStr
    {
        get { return _demoStr; }
        set
        {
            _demoStr = value;
            View.SetDemoLabel(_demoStr);
        }
    }
}
