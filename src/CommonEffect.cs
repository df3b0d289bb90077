/*
 * Makes an object blink while isFlicker is set, fading its alpha between 0.1 and 1 every 1.5
 * seconds and restarting the loop each time the object becomes active.
 */
using UnityEngine;
using System.Collections;

public class CommonEffect : MonoBehaviour {
    public bool isFlicker = false;
    private bool isActive_old;
	// Use this for initialization
	void Start () {
        isActive_old = false;
	}
	
	// Update is called once per frame
	void Update () {
		this.Init();
	}
    
    void Init()
    {
        // The loop starts only on an inactive-to-active change. OnDisable resets the flag because
        // Unity stops coroutines when the object is deactivated.
        if (gameObject.activeSelf && !isActive_old)
        {
			isActive_old = true;
            this.StartCoroutine(StartAnimation());
        }
        isActive_old = gameObject.activeSelf;
    }
    
    void OnDisable(){
        isActive_old = false;
    }
    
    IEnumerator StartAnimation()
    {
        float alpha_ = 0.1f;
        float time_ = 1.5f;
        while (true)
        {
            if (isFlicker)
            {
                TweenAlpha.Begin(gameObject, time_, alpha_);
                yield return new WaitForSeconds(time_);
                alpha_ = (alpha_ == 1) ? 0.1f : 1;
            }
            else
            {
                yield return null;
            }
        }
    }
}
