// Stand-in for the utility library's native types: the Win32 RECT structure.
using System.Runtime.InteropServices;

namespace Cyrofen.Utilities.NativeTypes
{
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
