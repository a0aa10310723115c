/*
 * Declares one native entry point in crlinterop.dll, called with the C (Cdecl) calling convention.
 */
namespace Connect
{
    public class CrlInterOpAPI
    {
        [System.Runtime.InteropServices.DllImport(@"crlinterop.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void InitSafeDllLoads();
    }
}
