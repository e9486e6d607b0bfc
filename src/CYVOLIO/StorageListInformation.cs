using System.Runtime.InteropServices;

namespace CYVOLIO;

[StructLayout(LayoutKind.Sequential)]
public struct StorageListInformation
{
    /// <summary>
    /// Marshalled inline as StorageMaxNumber ints, which the native side fills in place.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = CacheStorageController.StorageMaxNumber)]
    public int[] indexies_;
    public int count_;
}
