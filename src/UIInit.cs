/*
 * A MonoBehaviour that also runs in the editor; its Start and Update have empty bodies.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIInit : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
