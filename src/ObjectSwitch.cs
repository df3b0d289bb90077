/*
 * Shows exactly one child object by name. SwitchObject finds the target by path, stores the wanted
 * name and raises isNeedFresh. The switch is applied in that object's next Update, not during the
 * call.
 */
using UnityEngine;

public class ObjectSwitch : Controller
{
    public string selectObjName;
    public bool isNeedFresh;

    void Update()
    {
        if (isNeedFresh)
        {
            isNeedFresh = false;
            Fresh();
        }
    }

    void Fresh()
    {
        // Only direct children are checked. If no name matches, every child is deactivated.
        foreach (Transform trans in transform)
        {
            var isActive = trans.name == selectObjName;
            trans.gameObject.SetActive(isActive);
        }
    }

    public static void SwitchObject(GameObject target, string path, string selectObjName)
    {
        target = GetChild(target, path);
        // Throws if the target has no ObjectSwitch component.
        var objSwitch = target.GetComponent<ObjectSwitch>();
        objSwitch.selectObjName = selectObjName;
        objSwitch.isNeedFresh = true;
    }
}
