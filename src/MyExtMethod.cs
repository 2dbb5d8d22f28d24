using System.Collections.Generic;
using UnityEngine;

public static class MyExtMethod
{
    /// <summary>
    /// The components in the object's descendants in hierarchy order, the object itself left out.
    /// </summary>
    public static T[] GetComponentsInRealChildren<T>(GameObject tmpObj) where T : Component
    {
        List<T> tmpList = new List<T>();
        foreach (Transform child in tmpObj.transform)
        {
            tmpList.AddRange(child.GetComponentsInChildren<T>(true));
        }
        return tmpList.ToArray();
    }
}
