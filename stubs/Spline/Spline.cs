// Stand-in for the spline kit's Spline and SplineNode: a path of straight segments through the node children, by arc length.
// Spline and SplineNode sit in the global namespace because most scripts name them without a using; namespace Spline2 holds the node parameter types.
using System.Collections.Generic;
using UnityEngine;
using Spline2;

public class Spline : MonoBehaviour
{
    // The SplineNode children, in child order (read fresh each time).
    public List<SplineNode> splineNodesArray
    {
        get
        {
            List<SplineNode> nodes = new List<SplineNode>();
            Transform t = transform;
            for (int i = 0; i < t.childCount; i++)
            {
                SplineNode[] found = t.GetChild(i).GetComponents<SplineNode>();
                if (found.Length > 0) nodes.Add(found[0]);
            }
            return nodes;
        }
    }

    public float Length
    {
        get
        {
            List<SplineNode> nodes = splineNodesArray;
            float len = 0f;
            for (int i = 1; i < nodes.Count; i++)
                len += Vector3.Distance(nodes[i - 1].transform.position, nodes[i].transform.position);
            return len;
        }
    }

    // Segment index and fraction within it for t in 0..1 (clamped) by arc length.
    bool locate(float t, List<SplineNode> nodes, out int seg, out float f)
    {
        seg = 0; f = 0f;
        if (nodes.Count < 2) return false;
        float total = 0f;
        float[] lens = new float[nodes.Count - 1];
        for (int i = 0; i < lens.Length; i++)
        {
            lens[i] = Vector3.Distance(nodes[i].transform.position, nodes[i + 1].transform.position);
            total += lens[i];
        }
        if (total <= 0f) return false;
        float d = Mathf.Clamp01(t) * total;
        for (seg = 0; seg < lens.Length - 1 && (d > lens[seg] || lens[seg] <= 0f); seg++) d -= lens[seg];
        f = lens[seg] > 0f ? Mathf.Clamp01(d / lens[seg]) : 1f;
        return true;
    }

    public Vector3 GetPositionOnSpline(float t)
    {
        List<SplineNode> nodes = splineNodesArray;
        int seg; float f;
        if (!locate(t, nodes, out seg, out f))
            return nodes.Count > 0 ? nodes[0].transform.position : transform.position;
        return Vector3.Lerp(nodes[seg].transform.position, nodes[seg + 1].transform.position, f);
    }

    // A rotation looking along the path at t (world up).
    public Quaternion GetOrientationOnSpline(float t)
    {
        List<SplineNode> nodes = splineNodesArray;
        int seg; float f;
        if (!locate(t, nodes, out seg, out f))
            return nodes.Count > 0 ? nodes[0].transform.rotation : transform.rotation;
        return Quaternion.LookRotation(nodes[seg + 1].transform.position - nodes[seg].transform.position, Vector3.up);
    }
}

public class SplineNode : MonoBehaviour
{
    public NodeParameterRegister Parameters { get { return new NodeParameterRegister(this); } }
}

namespace Spline2
{
    // This node's values on a given spline.
    public class NodeParameters
    {
        public float PosInSpline;  // normalized arc-length position of the node on the spline (0..1)
        public float Length;       // length of the segment from this node to the next (0 for the last)
    }

    public class NodeParameterRegister
    {
        private readonly SplineNode node;

        public NodeParameterRegister(SplineNode node) { this.node = node; }

        public NodeParameters this[Spline spline]
        {
            get
            {
                List<SplineNode> nodes = spline.splineNodesArray;
                float total = spline.Length, before = 0f;
                NodeParameters p = new NodeParameters();
                for (int i = 0; i < nodes.Count; i++)
                {
                    float seg = i + 1 < nodes.Count ? Vector3.Distance(nodes[i].transform.position, nodes[i + 1].transform.position) : 0f;
                    if (nodes[i] == node)
                    {
                        p.PosInSpline = total > 0f ? before / total : 0f;
                        p.Length = seg;
                        return p;
                    }
                    before += seg;
                }
                return p; // a node not on that spline
            }
        }
    }
}
