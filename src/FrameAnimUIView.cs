/*
 * Plays frame animation on spAnim. A coroutine started in Start advances one frame every
 * 1/playSpeed seconds through the list set by imgs, while pos and revert let the model place and
 * mirror the sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FrameAnimUIView : BaseUIView
{
    public UISprite spAnim;
    public float playSpeed = 5.0f;

    private List<string> _imgs;
    /// <summary>
    /// Next frame to show; the imgs setter resets it to 0 and wraps it through the list.
    /// </summary>
    private int _index = 0;

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(playAnim());
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
    void Awake()
    {
        base.Awake();
    }
    public Vector2 pos
    {
        set
        {
            transform.localPosition = new Vector3(value.x, value.y, transform.localPosition.z);
        }
    }

    public bool revert
    {
        set
        {
            if (value)
            {
                transform.localRotation = Quaternion.Euler(0, 180, 0);
            }
            else
            {
                transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
    }
    public List<string> imgs
    {
        set
        {
            // Assigning the same list or an empty one changes nothing, so the current cycle keeps
            // running.
            if (_imgs != value && value.Count > 0)
            {
                _imgs = value;
                _index = 0;
                changeImg();
            }
        }
    }

    IEnumerator playAnim()
    {
        while (true)
        {
            changeImg();
            // At the default playSpeed of 5, each frame lasts 0.2 seconds.
            yield return new WaitForSeconds(1.0f / playSpeed);
        }
    }
    void changeImg()
    {
        if (_imgs != null && _imgs.Count > 0 && _index < _imgs.Count)
        {
            spAnim.spriteName = _imgs[_index];
            _index = (_index + 1) % _imgs.Count;
        }
    }
}
