/*
 * Lazily created shared factory whose ExploreCountDown method returns a new countdown object on
 * every call.
 */
using UnityEngine;

public class CountDownFactory  
{

    static CountDownFactory _instance;
    public CountDownFactory()
    {
    }

    public static CountDownFactory GetInstance()
    {
        if (_instance == null)
        {
            _instance = new CountDownFactory();
        }

        return _instance;
    }

    public ExploreCountDown ExploreCountDown()
    {
        return new ExploreCountDown();
    }
}
