// Stand-in for NGUI's UITable: lays its active children out in a grid.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    /// <summary>Cells per row; 0 puts every child on one row.</summary>
    public int columns = 0;

    /// <summary>Space kept on each side of a cell.</summary>
    public Vector2 padding = Vector2.zero;

    /// <summary>
    /// Places the active children, in their order, in a grid that starts at the table's origin and
    /// grows right and down. Every cell has the size of the largest widget among the children
    /// (100 x 100 when they have none).
    /// </summary>
    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf) children.Add(child);
        }

        float cellW = 0f, cellH = 0f;
        foreach (Transform child in children)
        {
            foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>(true))
            {
                cellW = Mathf.Max(cellW, w.width);
                cellH = Mathf.Max(cellH, w.height);
            }
        }
        if (cellW <= 0f) cellW = 100f;
        if (cellH <= 0f) cellH = 100f;

        float stepX = cellW + padding.x * 2f;
        float stepY = cellH + padding.y * 2f;
        for (int i = 0; i < children.Count; ++i)
        {
            int col = columns > 0 ? i % columns : i;
            int row = columns > 0 ? i / columns : 0;
            Vector3 pos = children[i].localPosition;
            pos.x = padding.x + cellW * 0.5f + col * stepX;
            pos.y = -(padding.y + cellH * 0.5f + row * stepY);
            children[i].localPosition = pos;
        }
    }
}
