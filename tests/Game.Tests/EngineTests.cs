using UnityEngine;
using Xunit;

// Project MonoBehaviours run by the Unity stand-in's frame loop: life cycle, coroutines, Instantiate.
[Collection("Engine")]
public class EngineTests
{
    [Fact]
    public void DestroyGoAfterSecondsOnACopyWaitsScaledTime()
    {
        EngineLoop.Reset();
        GameObject template = new GameObject("Effect");
        // Inactive, so the template's own timer never starts; only the copy is destroyed, and the
        // template must survive.
        template.SetActive(false);
        template.AddComponent<DestroyGoAfterSeconds>().sceondsToDes = 1f;
        new GameObject("Spark").transform.parent = template.transform;

        GameObject copy = (GameObject)Object.Instantiate(template);
        copy.SetActive(true);
        Assert.NotNull(copy.transform.Find("Spark"));
        // Each 0.25 s frame now adds only 0.125 s of game time against the 1 s delay.
        Time.timeScale = 0.5f;

        for (int i = 0; i < 7; i++) EngineLoop.Frame(0.25f);   // 0.875 s of game time
        Assert.True(copy != null);
        for (int i = 0; i < 3; i++) EngineLoop.Frame(0.25f);   // 1.25 s
        Assert.True(copy == null);
        Assert.True(template != null);
        EngineLoop.Reset();
    }

    [Fact]
    public void BoxPosAnimCtrlHopsToDestinationAndBack()
    {
        EngineLoop.Reset();
        GameObject box = new GameObject("Box");
        BoxPosAnimCtrl ctrl = box.AddComponent<BoxPosAnimCtrl>();
        ctrl.desPos = new Vector3(0f, 50f, 0f);
        // One frame first so the box has started before the hop is set off.
        EngineLoop.Frame(0.05f);
        ctrl.IsMove = true;

        float highest = 0f;
        for (int i = 0; i < 40; i++)
        {
            EngineLoop.Frame(0.05f);
            highest = Mathf.Max(highest, box.transform.localPosition.y);
        }
        Assert.False(ctrl.IsMove);
        Assert.True(highest > 45f);
        Assert.True(box.transform.localPosition.y < 0.01f);
        EngineLoop.Reset();
    }
}
