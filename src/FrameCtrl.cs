using UnityEngine;

// 管理所有Controller的框架层面的主类
public class FrameCtrl : MonoBehaviour
{
}
