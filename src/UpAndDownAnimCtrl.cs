/*
 * Moves the object back and forth between topVec and bottomVec without end. Start picks a random
 * first target, and the coroutine tweens to it over time seconds, waits that long, then swaps
 * targets.
 */
using UnityEngine;
using System.Collections;

public class UpAndDownAnimCtrl : MonoBehaviour {

    public Vector3 topVec;
    public Vector3 bottomVec;

    public float time = 2f;

    private Vector3 _tempVec;

	public UpAndDownAnimCtrl() {
	}

	void Start () {
        // Integer Random.Range(1, 3) returns 1 or 2, so either end is equally likely to be the
        // first target.
        _tempVec = Random.Range(1, 3) == 1 ? topVec : bottomVec;
        StartCoroutine(StartAnimation());
	}

	void Update () {
	
	}

    private IEnumerator StartAnimation() 
    {
        while (true)
        {
            TweenPosition.Begin(gameObject, time, _tempVec);
            yield return new WaitForSeconds(time);
            _tempVec = _tempVec == topVec ? bottomVec : topVec;
        }
    }
}
