/*
 * Each test builds a small object tree by hand and adds the project component with the NGUI
 * widgets it reads. It steps one engine frame so Start can wire the handlers, then sends OnClick
 * through UICamera.Notify and checks what changed. EngineLoop.Reset at the start and end keeps one
 * test's objects out of the next, and the shared xUnit collection keeps these tests from running
 * in parallel with each other.
 */
using UnityEngine;
using Xunit;

// Clicks sent as NGUI's OnClick reach the handlers that project controllers hooked up.
[Collection("Engine")]
public class NguiTests
{
    /// <summary>
    /// Creates a child object with the given name under parent and returns the added component; the
    /// name matters where code looks the child up, as with Desc below.
    /// </summary>
    static T Widget<T>(string name, GameObject parent) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    [Fact]
    public void ActivateButtonHandsTheTypedCodeToTheCaller()
    {
        EngineLoop.Reset();
        GameObject dialog = new GameObject("activateAlert");
        activeAlert alert = dialog.AddComponent<activeAlert>();
        alert.getBtn = Widget<UIImageButton>("GetBtn", dialog);
        alert.activeBtn = Widget<UIImageButton>("ActiveBtn", dialog);
        alert.input = Widget<UIInput>("Input", dialog);
        alert.title = Widget<UILabel>("Title", dialog);
        alert.ActiveReceive = Widget<UILabel>("Receive", dialog);
        alert.ActiveActivation = Widget<UILabel>("Activation", dialog);
        alert.hint = Widget<UILabel>("Hint", dialog);
        alert.hinttitle = Widget<UILabel>("HintTitle", dialog);
        EngineLoop.Frame(0.02f);   // Start hooks the buttons up

        string activated = null;
        bool got = false;
        // The fourth argument is called from the get button and the fifth receives the typed code,
        // as the asserts below show.
        alert.Show("Gift", "Enter your code", "Code", () => got = true, code => activated = code, null);
        alert.input.Append("AB12cd");
        UICamera.Notify(alert.activeBtn.gameObject, "OnClick", null);
        Assert.Equal("AB12cd", activated);
        Assert.False(got);

        UICamera.Notify(alert.getBtn.gameObject, "OnClick", null);
        Assert.True(got);
        EngineLoop.Reset();
    }

    [Fact]
    public void ClickingAnOptionRowSwitchesTheBattleSetting()
    {
        EngineLoop.Reset();
        // The static setting is saved and forced on so its row starts checked, and it is put back
        // at the end.
        bool before = BattleOption.NeedShowTips;
        BattleOption.NeedShowTips = true;
        GameObject shelf = new GameObject("Prefabs");
        shelf.SetActive(false);
        GameObject row = new GameObject("OptionRow");
        row.transform.parent = shelf.transform;
        row.AddComponent<UICheckbox>();
        row.AddComponent<BattleOptionCheckBox>();
        Widget<UILabel>("Desc", row);

        GameObject panel = new GameObject("BattleOption");
        new GameObject("bg").transform.parent = panel.transform;
        BattleOption option = panel.AddComponent<BattleOption>();
        option.PrefabOptionCheckBox = row;
        option.InitPanel();
        EngineLoop.Frame(0.02f);   // the checkboxes start in the states the settings had

        GameObject tipsRow = null;
        foreach (BattleOptionCheckBox box in panel.GetComponentsInChildren<BattleOptionCheckBox>())
            if (box.transform.Find("Desc").GetComponent<UILabel>().text == "NeedShowTips") tipsRow = box.gameObject;
        Assert.True(tipsRow.GetComponent<UICheckbox>().isChecked);

        // One click unchecks the row, turns the setting off and greys its label; a second click
        // turns the setting back on.
        UICamera.Notify(tipsRow, "OnClick", null);
        Assert.False(BattleOption.NeedShowTips);
        Assert.Equal(Color.grey, tipsRow.transform.Find("Desc").GetComponent<UILabel>().color);

        UICamera.Notify(tipsRow, "OnClick", null);
        Assert.True(BattleOption.NeedShowTips);
        BattleOption.NeedShowTips = before;
        EngineLoop.Reset();
    }
}
