// Stand-in for UnityEngine.LayerMask.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        /// <summary>
        /// Unity's value property is absent here.
        /// </summary>
        int m_Mask;
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int v) => new LayerMask { m_Mask = v };
    }
}
