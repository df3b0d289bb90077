/*
 * Sends CardDoubleClickEvent to the object named card_slot, passing this object, when two clicks
 * on it come within 0.375 seconds of real time.
 */
using UnityEngine;

public class CardDoubleEvent : MonoBehaviour {
    private GameObject target;
    private float lasttime = 0f;
    private string functionName = "CardDoubleClickEvent";
	// Use this for initialization
	void Awake () {
        target = GameObject.Find("card_slot");
	}
    // Use this for initialization
    void Start()
    {

        if (target == null)
            target = GameObject.Find("card_slot");
    }

    
    // Update is called once per frame
	void Update () {
	    
	}

    void OnClick()
    {
        Debug.Log(" OnClick");
        float nowtime = Time.realtimeSinceStartup;
        // lasttime moves on every click, so clicks at 1.0 and 1.3 fire but 1.0 and 1.4 do not, and
        // a quick triple click fires twice.
        if (lasttime + 0.375f > nowtime && target != null)
        {
            Debug.Log(" OnDoubleClick");
            target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        lasttime = nowtime;
    }

    void OnDoubleClick() 
    {
     
    }
}
