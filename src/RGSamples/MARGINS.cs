/*
 * Four int widths laid out sequentially in declared order, suited to passing to native code.
 */
using System.Runtime.InteropServices;

namespace RGSamples
{
    [StructLayout(LayoutKind.Sequential)]
    public struct MARGINS
    {
        public int cxLeftWidth;
        public int cxRightWidth;
        public int cyTopHeight;
        public int cyBottomHeight;
    }
}
