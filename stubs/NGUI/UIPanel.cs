// Stand-in for the UI kit's UIPanel and BetterList: a panel lists the active widgets it owns (nearest panel up the hierarchy).
using System;
using UnityEngine;

public class BetterList<T>
{
    public T[] buffer = new T[0];
    public int size;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public void Add(T item)
    {
        if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(8, size * 2));
        buffer[size++] = item;
    }
}

public class UIPanel : MonoBehaviour
{
    // Computed when read: enabled widgets on active objects whose nearest panel (self included) is this one.
    public BetterList<UIWidget> widgets
    {
        get
        {
            BetterList<UIWidget> list = new BetterList<UIWidget>();
            Collect(transform, list);
            return list;
        }
    }

    static void Collect(Transform t, BetterList<UIWidget> list)
    {
        if (!t.gameObject.activeInHierarchy) return;
        foreach (UIWidget w in t.GetComponents<UIWidget>())
            if (w.enabled) list.Add(w);
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (c.GetComponents<UIPanel>().Length == 0) Collect(c, list); // a child panel owns its own subtree
        }
    }
}
