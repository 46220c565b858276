// Stand-in for the core of CN Controls (CnControls.VirtualAxis, CnControls.CnInputManager): named
// virtual axes; reading an axis sums the values of the registered axes of that name.
using System.Collections.Generic;

namespace CnControls
{
    public class VirtualAxis
    {
        public string Name { get; set; }
        public float Value { get; set; }

        public VirtualAxis(string name) { Name = name; }
    }

    public static class CnInputManager
    {
        internal static readonly List<VirtualAxis> axes = new List<VirtualAxis>();

        public static void RegisterVirtualAxis(VirtualAxis virtualAxis) { axes.Add(virtualAxis); }
        public static void UnregisterVirtualAxis(VirtualAxis virtualAxis) { axes.Remove(virtualAxis); }

        public static float GetAxis(string axisName)
        {
            float sum = 0f;
            foreach (VirtualAxis axis in axes) {
                if (axis.Name == axisName) sum += axis.Value;
            }
            return sum;
        }
    }
}
