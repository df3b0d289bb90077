/*
 * An empty MonoBehaviour type that can be attached to objects but adds no behaviour.
 */
using UnityEngine;

public class TqSDKHelper : MonoBehaviour
{ 
}
