// Stand-in for Unity's engine: LayerMask and its layer names
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        internal static readonly string[] names = new string[32];

        static LayerMask() { ResetNames(); }

        /// <summary>
        /// Layer names live in this static table, reset to Unity's built-in layers and extended
        /// only through HostOnly.AddLayer, not read from project settings as in Unity.
        /// </summary>
        internal static void ResetNames()
        {
            Array.Clear(names, 0, names.Length);
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }
}
