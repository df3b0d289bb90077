/*
 * Builds three fixed army entries with sample stats and lays them out as item rows in a grid. Each
 * entry becomes an OrdInfoItemCtrl under ContentAnchor, and the grid is repositioned once all rows
 * exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrdInfoCtrl : MonoBehaviour
{
    public GameObject ContentAnchor;
    List<OrdInfoItemData> _ordDataList;

    void Start()
    {
        InitData();
    }

    private  void InitData()
    {
        _ordDataList = new List<OrdInfoItemData>();
     ArmyAttriModel tempArmy =new ArmyAttriModel();
         tempArmy.atk_speed = 1.0f;
        tempArmy.atk_distance = 2.0f;
        tempArmy.move_speed = 3.0f;
        tempArmy.critical_rate = 4.0f;
        tempArmy.critical_per = 0.5f;
         // Arguments after the model map in order to buildNum 2, buildMaxNum 5, levelNum 3,
         // levelMaxNum 6 and needArmoryLevel 4.
         OrdInfoItemData tempOrdItem = new OrdInfoItemData(string.Empty, "风暴小心",tempArmy,2,5,3,6,4);
         _ordDataList.Add(tempOrdItem);

         tempArmy = new ArmyAttriModel();
         tempArmy.atk_speed =12.0f;
         tempArmy.atk_distance = 12.0f;
         tempArmy.move_speed = 13.0f;
         tempArmy.critical_rate =14.0f;
         tempArmy.critical_per = 1.0f;
         tempOrdItem = new OrdInfoItemData(string.Empty, "风暴兔兔", tempArmy, 22, 25, 23, 26, 24);
         _ordDataList.Add(tempOrdItem);

         tempArmy = new ArmyAttriModel();
         tempArmy.atk_speed = 21.0f;
         tempArmy.atk_distance = 22.0f;
         tempArmy.move_speed = 23.0f;
         tempArmy.critical_rate =24.0f;
         tempArmy.critical_per = 2.0f;
         tempOrdItem = new OrdInfoItemData(string.Empty, "风暴咪咪", tempArmy, 32, 35, 33, 36, 34);
         _ordDataList.Add(tempOrdItem);

         InitFrame();
    }

    void InitFrame()
    {
        UIGrid temGrid = ContentAnchor.GetComponent<UIGrid>();
        for (int i = 0; i < _ordDataList.Count;i++ )
        {
            OrdInfoItemData tempData = _ordDataList[i];
            // Each row is drawn 20 depth units above its prefab's depths, so it shows over the
            // panel behind it.
            OrdInfoItemCtrl tempCtrl = OrdInfoItemCtrl.ShowOrdItem(this, ContentAnchor, tempData, 20);
            GameObject tempGo = tempCtrl.gameObject;
            tempGo.name = "BuildingKind_" + tempData.name;
        }
        // Repositions once after all rows are added, so the grid lays them out in one pass.
        ContentAnchor.GetComponent<UIGrid>().Reposition();
    }
}

public class OrdInfoItemData
{
    public string img;
    public string name;
    public ArmyAttriModel armyModel; //属性
    public int buildNum;
    public int buildMaxNum;
    public int levelNum;
    public int levelMaxNum;
    public int needArmoryLevel;
    /// <summary>
    /// Copies every argument into its field as given, with no checks.
    /// </summary>
    public OrdInfoItemData(string _img, string _name, ArmyAttriModel _armyModel, int _buildNum ,int _buildMaxNum ,int _levelNum ,int _levelMaxNum,int _NeedArmoryLevel)
    {
        img = _img;
        name = _name;
        armyModel = _armyModel;
        buildNum = _buildNum;
        buildMaxNum = _buildMaxNum;
        levelNum =_levelNum;
        levelMaxNum =_levelMaxNum;
        needArmoryLevel = _NeedArmoryLevel;
    }
}
