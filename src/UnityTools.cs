using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers around engine types.
/// </summary>
public class UnityTools
{
    /// <summary>
    /// All descendants of root (any depth, inactive ones too, not root itself) with the given name,
    /// in depth-first order.
    /// </summary>
    public static Transform[] Find(Transform root, string name)
    {
        List<Transform> found = new List<Transform>();
        addMatchingDescendants(root, name, found);
        return found.ToArray();
    }

    private static void addMatchingDescendants(Transform parent, string name, List<Transform> found)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                found.Add(child);
            }
            addMatchingDescendants(child, name, found);
        }
    }

    /// <summary>
    /// The colour as "#RRGGBBAA" in upper-case hex, e.g. opaque red gives "#FF0000FF".
    /// </summary>
    public static string colorToHTML(Color color)
    {
        return "#" + toHexByte(color.r) + toHexByte(color.g) + toHexByte(color.b) + toHexByte(color.a);
    }

    private static string toHexByte(float component)
    {
        int value = (int)System.Math.Round(component * 255.0, System.MidpointRounding.AwayFromZero);
        if (value < 0)
        {
            value = 0;
        }
        else if (value > 255)
        {
            value = 255;
        }
        return value.ToString("X2");
    }
}
