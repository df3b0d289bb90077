/*
 * Declares no members, so attaching it adds no behaviour to a GameObject.
 */
using UnityEngine;

public class CarmeraController : MonoBehaviour
{
}
