/*
 * Creates one instance of T per type argument on the first call to Instance, using T's
 * parameterless constructor, and keeps it for later calls.
 */
using System;
using UnityEngine;

public class Singleton<T> where T : class, new() {
    private static T _instance;
	
	public static T Instance() {
        if (_instance == null) { 
            _instance = Activator.CreateInstance<T>();
            if (_instance == null) {
                Debug.LogError("Failed to create the instance of " + typeof(T) + " as singleton!");
            }
        }
        return _instance;
    }
}
