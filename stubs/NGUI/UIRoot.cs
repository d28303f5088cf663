// Stand-in for NGUI's UIRoot: the top of a UI hierarchy; keeps the list of enabled roots.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    /// <summary>The enabled roots, in the order they were enabled.</summary>
    public static List<UIRoot> list = new List<UIRoot>();

    void OnEnable()
    {
        if (!list.Exists(r => ReferenceEquals(r, this))) list.Add(this);
    }

    void OnDisable()
    {
        list.RemoveAll(r => ReferenceEquals(r, this));
    }
}
