// Stand-in for UnityEngine.UI mesh effects (BaseMeshEffect, VertexHelper, UIVertex): vertices kept in a list.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> verts;
        // Stand-in only: a mesh made of these vertices; run an effect with effect.ModifyMesh(helper).
        public VertexHelper(IEnumerable<UIVertex> vertices) { verts = new List<UIVertex>(vertices); }
        public int currentVertCount => verts.Count;
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(verts); }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
