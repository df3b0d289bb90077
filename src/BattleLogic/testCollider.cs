using UnityEngine;

namespace BattleLogic
{
    /// <summary>
    /// Empty test behaviour; the collider lookup result goes unused.
    /// </summary>
    public class testCollider : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            Collider collider = GetComponent<Collider>();
        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnCollisionEnter(Collision obj)
        {

        }


        void OnTriggerEnter(Collider other)
        {

        }
    }
}
