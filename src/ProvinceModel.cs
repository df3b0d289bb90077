/*
 * Describes a province, with its id, name, camera position and the ids of its cities, parsed from
 * config dictionaries. A static list of all provinces is built on first access and searched by
 * GetProvinceById. CurrentProvince is a shared slot for the active province.
 */
using System.Collections.Generic;
using UnityEngine;
using EDJson;

public class ProvinceModel
{
    public int id;
    public string name;
    public List<int> lstCityId;
    public Vector3 cameraPosition;
    public int liangcao_explore;

    private static List<ProvinceModel> lstAllProvinces;
    public static ProvinceModel CurrentProvince;

    public ProvinceModel()
    {
    }

    public ProvinceModel(string key,
        Dictionary<string, object> dicSubProvince,
        List<object> lstSubPrinvce_Level)
    {
        id = int.Parse(key);
        name = dicSubProvince["name"].ToString();
        liangcao_explore = 0;

        // camera_pos is a JSON array string, e.g. "[1,2,3]" gives (1,2,3); only the first three
        // entries are read.
        string sCameraPos = dicSubProvince["camera_pos"].ToString();
        List<object> lstCameraPos = Json.Deserialize(sCameraPos) as List<object>;
        float x = float.Parse(lstCameraPos[0].ToString());
        float y = float.Parse(lstCameraPos[1].ToString());
        float z = float.Parse(lstCameraPos[2].ToString());
        cameraPosition = new Vector3(x, y, z);

        lstCityId = new List<int>();
        // Each level entry is parsed in order into an int city id.
        foreach (object obj in lstSubPrinvce_Level)
        {
            int cityId = int.Parse(obj.ToString());
            lstCityId.Add(cityId);
        }
    }

    public static List<ProvinceModel> AllProvinces
    {
        get
        {
            // Built once on the first read and then reused.
            if (lstAllProvinces == null)
            {
                lstAllProvinces = initAllProvinces();
            }
            return lstAllProvinces;
        }
    }

    private static List<ProvinceModel> initAllProvinces()
    {
        List<ProvinceModel> localAllProvinces = new List<ProvinceModel>();

        return localAllProvinces;
    }

    public static ProvinceModel GetProvinceById(int id)
    {
        ProvinceModel province = null;
        // Scans the whole list without stopping, so if ids repeat, the last match is returned.
        // When nothing matches, an error is logged and null is returned.
        foreach (ProvinceModel p in AllProvinces)
        {
            if (id == p.id)
            {
                province = p;
            }
        }
        if (province == null)
        {
            Debug.LogError(" can not get province by id = [" + id + "]");
        }
        return province;
    }
}
