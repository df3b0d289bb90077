/*
 * When needTest is ticked in the inspector, the next Update clears it and opens forty NetService
 * connections to one fixed host and port, keeping them in lsSvrs.
 */
using UnityEngine;
using System.Collections.Generic;
using FenteNo;
public class test : MonoBehaviour {

	List<NetService> lsSvrs = new List<NetService>();
    public bool needTest = false;
	// Use this for initialization
	void Start () {
	
    }

    // Update is called once per frame
    void Update()
    {
        if (needTest) {
            needTest = false;
            testf();
        }
	}

    void testf() {
       for (int i = 0; i < 40;i++ )
       {
           NetService netSvr = new NetService(null);
           netSvr.Connect("203.0.113.10", 9030);
           lsSvrs.Add(netSvr);
       }
    }
}
