// Stand-in for the prefabs' NGUI UIButtonMessage wiring (target and function set in the editor, not written): finds the receiver of a typed "click <path> <function>" and names the handlers left for it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A button's UIButtonMessage sent its function, with the button as argument, to a target object.
/// The target taken here is the nearest object at or above the button with a script that has a
/// method of that name taking nothing or a GameObject. The handlers named in the tree are such
/// methods whose name holds "click", "clk" or "clik" (any case; NGUI's own OnClick and OnDoubleClick
/// aside).
/// </summary>
public static class ButtonMessages
{
    /// <summary>The object whose scripts receive the function sent from the button, or null.</summary>
    public static GameObject Receiver(GameObject button, string function)
    {
        for (Transform t = button.transform; t != null; t = t.parent)
        {
            foreach (MonoBehaviour mb in t.gameObject.GetComponents<MonoBehaviour>())
            {
                foreach (MethodInfo m in Methods(mb.GetType()))
                {
                    if (m.Name == function && (TakesNothingOrObject(m) || TakesBool(m)))
                    {
                        return t.gameObject;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>The names of the click handlers of the object's scripts.</summary>
    public static List<string> Handlers(GameObject go)
    {
        List<string> names = new List<string>();
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            if (mb.GetType().Assembly != typeof(Init).Assembly || mb.GetType().Namespace == "UnityEngine")
            {
                continue;
            }
            foreach (MethodInfo m in Methods(mb.GetType()))
            {
                string lower = m.Name.ToLowerInvariant();
                if ((lower.Contains("click") || lower.Contains("clk") || lower.Contains("clik"))
                    && m.Name != "OnClick" && m.Name != "OnDoubleClick"
                    && TakesNothingOrObject(m) && !names.Contains(m.Name))
                {
                    names.Add(m.Name);
                }
            }
        }
        return names;
    }

    static IEnumerable<MethodInfo> Methods(Type type)
    {
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                yield return m;
            }
        }
    }

    /// <summary>What the function is sent with: a UICheckbox's function (taking a bool) gets the
    /// state a click that checks it reports, true; a button's gets the button.</summary>
    public static object Argument(GameObject receiver, string function, GameObject button)
    {
        foreach (MonoBehaviour mb in receiver.GetComponents<MonoBehaviour>())
        {
            foreach (MethodInfo m in Methods(mb.GetType()))
            {
                if (m.Name == function && TakesBool(m)) return true;
            }
        }
        return button;
    }

    static bool TakesBool(MethodInfo m)
    {
        ParameterInfo[] ps = m.GetParameters();
        return ps.Length == 1 && ps[0].ParameterType == typeof(bool);
    }

    static bool TakesNothingOrObject(MethodInfo m)
    {
        ParameterInfo[] ps = m.GetParameters();
        return !m.IsGenericMethodDefinition && (ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(GameObject))));
    }
}
