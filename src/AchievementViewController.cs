/*
 * An empty MonoBehaviour component with no fields, methods or Unity callbacks.
 */
using UnityEngine;

public class AchievementViewController : MonoBehaviour
{
}
