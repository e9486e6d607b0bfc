using System.Runtime.InteropServices;

namespace CYVOLIO;

[StructLayout(LayoutKind.Sequential)]
public struct StorageListInformation
{
    /// <summary>
    /// A managed array field does not marshal inline within a sequential layout.
    /// </summary>
    public int[] indexies_;
    public int count_;
}
