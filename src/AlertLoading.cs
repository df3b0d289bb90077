/*
 * Keeps one loading spinner under the "Panel" base object. Show and Hide switch the spinner and
 * its collider on and off, and FixedUpdate turns the spinner while it is shown.
 */
using UnityEngine;

public class AlertLoading : MonoBehaviour
{
    public GameObject spCircle;
    public Collider collid;
    private static AlertLoading _instance = null;
    /// <summary>
    /// Starts true so the Hide call in GetInstance gets past its guard and actually switches
    /// everything off.
    /// </summary>
    private bool _isShow = true;

    public static AlertLoading GetInstance()
    {
        if (_instance == null)
        {
            GameObject obj = Instantiate(Resources.Load("ScenePrefabs/Common/AlertLoading")) as GameObject;
            GameObject parent = ObjectManage.GetBaseObject("Panel");
            UIHelper.AddChild(parent, obj);
            _instance = obj.GetComponent<AlertLoading>();
            _instance.Hide();
        }
        return _instance;
    }

    public void Show()
    {
        // Repeated Show or Hide calls return early without changing anything.
        if (_isShow)
        {
            return;
        }

        _isShow = true;
       collid.enabled = true;
       spCircle.SetActive(true);
    }

    public void Hide()
    {
        if(!_isShow)
        {
            return;
        }

        _isShow = false;
        collid.enabled = false;
        spCircle.SetActive(false);
    }

    void FixedUpdate()
    {
        if (_isShow)
        {
            // Turns the spinner 12 degrees, negative about z, on each fixed step.
            spCircle.transform.Rotate(new Vector3(0, 0, 1), -12);
        }
    }
}
