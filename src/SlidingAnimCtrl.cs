using UnityEngine;

/// <summary>
/// The guide's finger over a drag: from where it is placed it slides along vec in one second,
/// then starts again. Placing it somewhere else starts the slide from there.
/// </summary>
public class SlidingAnimCtrl : MonoBehaviour
{
    public Vector3 vec;
    public float duration = 1f;

    private Vector3 _startPos;
    private Vector3 _lastPos;
    private float _time;

    void Update()
    {
        Vector3 pos = transform.localPosition;
        if (pos != _lastPos)
        {
            _startPos = pos;
            _time = 0f;
        }
        _time += Time.deltaTime;
        if (_time > duration)
        {
            _time = 0f;
        }
        _lastPos = _startPos + vec * (_time / duration);
        transform.localPosition = _lastPos;
    }
}
