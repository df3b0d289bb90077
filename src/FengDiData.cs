/*
 * Data records for the territory screen: one per building, a bundle of the four buildings, explore
 * counts and costs, and a main city level change. They carry values without behaviour, apart from
 * the copy method on MainCityData.
 */
using UnityEngine;
using Data;
using System.Collections.Generic;

/// <summary>
/// The constructor stores the four references as given, so changes made through the caller's
/// objects show up here too.
/// </summary>
public class FengDiData
{
    public MainCityData mainCity;
    public YinKuData yinKu;
    public JuXianZhuangData juXianZhuang;
    public JunXieKuData junXieKu;

    public FengDiData(MainCityData mCity, YinKuData yKu, JuXianZhuangData jXZhuang, JunXieKuData jXKu)
    {
        this.mainCity = mCity;
        this.yinKu = yKu;
        this.juXianZhuang = jXZhuang;
        this.junXieKu = jXKu;
    }
}

/// <summary>
/// The three explore kinds each have their own cost, description, name and open level field,
/// alongside shared remaining, total and bought counts.
/// </summary>
public class ExploreData
{
    public int leftCount;               //剩余次数
    public AwardData refreshCost;       //刷新消耗
    public int allCount;                //总共次数

    public int discoveryRestoreStartTime;  //恢复时间点
    public int discoveryRestoreInternalTime;  //恢复间隔

    public AwardData ChunCost;          //春探消耗
    public AwardData JunCost;           //军探消耗
    public AwardData ZhouCost;          //轴探消耗

    public string CunDes;              //描述
    public string XianDes;
    public string ZhouDes;

    public string CunName;              //名称
    public string XianName;
    public string ZhouName;

    public int CunOpenLv;               //开启等级
    public int XianOpenLv;
    public int ZhouOpenLv;

    public int exploreBuyTime;          // 已经购买过的次数
}

/// <summary>
/// Like the other building records, it holds a level with its cap, an image and a map position in
/// posX and posY.
/// </summary>
public class JunXieKuData
{
    public string img;                      //头像
    public int lv;                          //等级
    public int max_lv;                      //满级等级
    public string name;                     //名字
    public float posX;                      //位置
    public float posY;                      //位置
}

public class JuXianZhuangData
{
    public string img;                      //头像
    public int lv;                          //等级
    public int max_lv;                      //满级等级
    public int nowCapatity;             //当前容量
    public string name;                     //名字
    public int maxCapacity;             //最大容量
    public float posX;                      //位置
    public float posY;                      //位置
    public string nextLvImg;                //下级头像
    public int nextCapacity;            //下级容量
    /// <summary>
    /// A list reference; records assigned the same list share it.
    /// </summary>
    public List<AwardData> cost;                  //升级消耗

}

public class YinKuData
{
    public string img;                      //头像
    public string nextLvImg;                //下级头像
    public int lv;                          //等级
    public int max_lv;                      //满级等级
    public int capacity;                    //单位时间产量
    public int speed;                       //银矿速度
    public int nextSpeed;                   //下级速度
    public int nextCapacity;                //下级产量
    public int nowYinKu;                    //当前银库银两
    public int maxSpeed;                    //最大速度
    public int maxCapacity;                 //银库最大
    public string name;                     //名字
    public List<AwardData> cost;                      //升级消耗
    public float posX;                      //位置
    public float posY;                      //位置
}

public class MainCityData
{
    public string img;                      //头像
    public int lv;                          //等级
    public int max_lv;                      //满级等级
    public int nowExp;                      //当前经验
    public int upNeedExp;                   //升级所需经验
    public string name;                     //名字
    public float posX;                      //位置
    public float posY;                      //位置

    /// <summary>
    /// Builds a new record field by field; strings are immutable, so the copy is independent, but
    /// any field added to the class must be added here or the copy leaves it at its default.
    /// </summary>
    public MainCityData CopyOne()
    {
        MainCityData tmp = new MainCityData()
        {
            img = this.img,
            lv = this.lv,
            max_lv = this.max_lv,
            nowExp = this.nowExp,
            upNeedExp = this.upNeedExp,
            name = this.name,
            posX = this.posX,
            posY = this.posY
        };
        return tmp;
    }
}

public class MCityMoDiFyData
{
    public int lv;
    public int nowExp;
    public int upNeedExp;
    public int lvMax;   //总数有两种 1：levelstable最大数   2：30
    /// <summary>
    /// All four parameters are ints, so swapped arguments still compile; the order is lv, nowExp,
    /// upNeedExp, lvMax.
    /// </summary>
    public MCityMoDiFyData(int lv, int nowExp, int upNeedExp, int lvMax)
    {
        this.lv = lv;
        this.nowExp = nowExp;
        this.upNeedExp = upNeedExp;
        this.lvMax = lvMax;
    }
}
