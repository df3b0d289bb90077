// Stand-in for NGUI's UIAnchor: the side of the screen an object is pinned to, and its camera.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Side side = Side.Center;
    // Non-public so that an unset camera stays empty.
    [SerializeField] Camera mUiCamera;

    public Camera uiCamera { get { return mUiCamera; } set { mUiCamera = value; } }
}
