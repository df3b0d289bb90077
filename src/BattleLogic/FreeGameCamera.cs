/*
 * Orbits the camera around the center of the bounds from armyManager.GetPlayArmyBounds, on a
 * sphere whose radius is 50 times a zoom factor. Drag gestures change the elevation and azimuth
 * angles, and pinch gestures change the zoom factor. Update turns these three values into a
 * position each frame and aims the camera at the center. The handlers only store values, so
 * nothing moves until the next Update.
 */
using UnityEngine;

namespace BattleLogic
{
    public class FreeGameCamera : KGameCamera
    {
        /// <summary>
        /// Elevation above the horizontal plane, in radians, kept between π/8 and π/2 by the drag
        /// handler. The azimuth has no limit.
        /// </summary>
        float _virticalAngle = Mathf.PI / 4;
        float _horizontalAngel = Mathf.PI / 4;
        float _radius = 50;
        float _angleSpeed = 0.5f;
        float _zoomFactor = 1;


        void OnEnable()
        {
            FingerGestures.OnFingerDragBegin += HandleonFingerDragBegin;
            FingerGestures.OnFingerDragMove += HandleonFingerDragMove;
            FingerGestures.OnFingerDragEnd += HandleonFingerDragEnd;

            FingerGestures.OnPinchBegin +=HandlePinchBeginEvent;
            FingerGestures.OnPinchEnd +=HandlePinchEndEvent;
            FingerGestures.OnPinchMove +=HandlePinchMoveEvent;

            FingerGestures.OnFingerSwipe += HandleOnFingerSwipe;
        }

        void HandleOnFingerSwipe(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
        {
        }

        void HandleonFingerDragEnd(int fingerIndex, Vector2 fingerPos)
        {
        }

        void HandleonFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
        {
            Vector3 oldPosition = transform.position;
            Debug.LogError("delta = " + delta);
            // Mathf.Min caps only positive steps. A delta.y of 10 gives 0.1, which is cut to 0.03
            // per event, while a downward drag of any size passes through and is then clamped. The
            // azimuth step is capped at 0.1 in the same way and never wrapped, since sin and cos
            // repeat.
            _virticalAngle -= Mathf.Min(delta.y / 100, 0.03f);
            _virticalAngle = Mathf.Clamp(_virticalAngle, Mathf.PI / 8, Mathf.PI / 2);
            _horizontalAngel += Mathf.Min(0.1f, (delta.x / 100));

            Debug.LogError("_virticalAngle = " + _virticalAngle);
            Debug.LogError("_horizontalAngel = " + _horizontalAngel);
            Debug.DrawLine(oldPosition, transform.position, Color.green, 10);
        }

        void HandleonFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
        {
        }

        void HandlePinchMoveEvent(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
        {
            // A positive pinch delta lowers the zoom and a negative one raises it, by 0.05 per
            // unit either way, so a delta of 2 takes the zoom from 1 to 0.9. The clamp keeps the
            // camera's distance between 15 and 150.
            if (delta >= 0)
            {
                _zoomFactor -= (0.5f * delta) / 10;
            }
            else
            {
                _zoomFactor += (0.5f * delta) / -10;
            }

            _zoomFactor = Mathf.Clamp(_zoomFactor, 0.3f, 3f);
        }

        void HandlePinchEndEvent(Vector2 fingerPos1, Vector2 fingerPos2)
        {
        }

        void HandlePinchBeginEvent(Vector2 fingerPos1, Vector2 fingerPos2)
        {
        }
        void OnDisable()
        {
            FingerGestures.OnFingerDragBegin -= HandleonFingerDragBegin;
            FingerGestures.OnFingerDragMove -= HandleonFingerDragMove;
            FingerGestures.OnFingerDragEnd -= HandleonFingerDragEnd;

            FingerGestures.OnPinchBegin -= HandlePinchBeginEvent;
            FingerGestures.OnPinchEnd -= HandlePinchEndEvent;
            FingerGestures.OnPinchMove -= HandlePinchMoveEvent;

            FingerGestures.OnFingerSwipe -= HandleOnFingerSwipe;
        }

        void FixedUpdate()
        {
        }

        void Update()
        {
            Bounds bounds = armyManager.GetPlayArmyBounds();

            // Converts spherical to Cartesian: sin(π/2 − v) gives the horizontal share and cos(π/2
            // − v) the height. At the defaults (v = h = π/4, zoom 1), height and horizontal
            // distance are both about 35.4, split into x and z offsets of about 25 each. At v =
            // π/2 the camera sits straight above the center.
            float z = _zoomFactor * _radius * Mathf.Sin(Mathf.PI / 2 - _virticalAngle) * (Mathf.Cos(_horizontalAngel)) + bounds.center.z;
            float x = _zoomFactor * _radius * Mathf.Sin(Mathf.PI / 2 - _virticalAngle) * (Mathf.Sin(_horizontalAngel)) + bounds.center.x;
            float y = _zoomFactor * _radius * Mathf.Cos(Mathf.PI / 2 - _virticalAngle) + bounds.center.y;
            transform.position = new Vector3(x, y, z);
            transform.LookAt(bounds.center);
        }
    }
}
