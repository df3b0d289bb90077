/*
 * Places an armory building on the fief map from its data and shows its level and name through the
 * shared info control. Its click handlers only show a not-open notice or write a log line.
 */
using UnityEngine;

public class JunXieKuCtrl : MonoBehaviour {
    public GameObject bgJunXie;
    public FengDiItemInfoCtrl infoCtrl;
    JunXieKuData _data;
    void Start()
    {
       
    }
    void Update()
    {
       
    }
    public void InitUI(JunXieKuData data)
    {
        _data = data;
        // posX and posY come from the data, so the building's map position is set by the server
        // data.
        Vector3 tempPos = new Vector3(data.posX,data.posY,0);
        transform.localPosition = tempPos;
        infoCtrl.InitUI(_data.lv, _data.max_lv, _data.name);
    }
    void OnClickJunXieKu()
    {
        AlertManager.ShowMini(Strings._(Strings.NoOpen));
    }
    void OnClickUpLevel()
    {
        Debug.LogError("升级军械库");
    }
    void OnClickEnterJunXieKu()
    {
        AlertManager.ShowMini(Strings._(Strings.NoOpen));
    }
}
