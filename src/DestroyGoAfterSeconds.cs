using UnityEngine;
using System.Collections;

public class DestroyGoAfterSeconds : MonoBehaviour {
    public float sceondsToDes;
    /// <summary>
    /// Destruction waits sceondsToDes seconds of scaled game time.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(sceondsToDes);
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update () {
    
    }
}
