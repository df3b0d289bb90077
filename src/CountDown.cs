/*
 * Unity component kept as a lazily created singleton: the first GetInstance call instantiates the
 * prefab from Resources, keeps it across scene loads, and caches both the component and a
 * CountDownFactory. StartCountDown then asks that factory for an ExploreCountDown and starts it.
 */
using UnityEngine;


public class CountDown : MonoBehaviour {
    private static CountDownFactory _factory;
 	private static CountDown _instance = null;
																										// Use this for initialization
	void Start () {
	
	}
																										// Update is called once per frame
	void Update () {
	
	}

    public static CountDown GetInstance()
    {
        if (_instance == null)
        {
            GameObject obj = Instantiate(Resources.Load("ScenePrefabs/Common/计时器")) as GameObject;
            DontDestroyOnLoad(obj);
            _instance = obj.GetComponent<CountDown>();
            _factory = CountDownFactory.GetInstance();
        }
        return _instance;
    }


    public static CountDownFactory Factory
    {
        get{return _factory;}
    }


    /// <summary>
    /// Factory is only set inside GetInstance, so that call must come first.
    /// </summary>
    public void StartCountDown() {
        ExploreCountDown countdown = Factory.ExploreCountDown();
        countdown.StartCountDown();
    }
}
