using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Prirobex;
using UnityEngine;

namespace CYVOLIO
{
	public class CacheStorageController : IThreadUpdater
	{
		/// <summary>
		/// Pooled tokens are reused, so a token must not be held after it goes back to the pool.
		/// </summary>
		private ObjectPool<StorageToken> pool_; // 0x10
		private ThreadController<StorageToken> thread_; // 0x18
		/// <summary>
		/// Marks "no slot" and lies outside 0..49, so it can never match a real slot.
		/// </summary>
		private const int StorageInvalidIndex = -1;
		private const int StorageMinIndex = 0;
		/// <summary>
		/// Valid slot indices run from StorageMinIndex to StorageMaxIndex inclusive, 0..49, which
		/// gives the StorageMaxNumber of 50 slots.
		/// </summary>
		private const int StorageMaxIndex = 49;
		public const int StorageMaxNumber = 50;
		/// <summary>
		/// 117440512 bytes is 112 MiB (112 × 1048576), the size limit per storage slot.
		/// </summary>
		private const ulong StorageMaxSize = 117440512;
		/// <summary>
		/// 2097152 bytes is 2 MiB, a margin kept alongside the per-slot limit of 112 MiB.
		/// </summary>
		private const ulong StorageAvaliableBufferSize = 2097152;
		private const string MountName = "MyIndexCache";
		/// <summary>
		/// The mount name followed by ":/" and the file name, so "a.bin" becomes
		/// "MyIndexCache:/a.bin". The text before the colon must stay equal to MountName.
		/// </summary>
		private const string FilePathFormat = "MyIndexCache:/{0}";
		private const ushort DefaultVersion = 1;
		private bool isInitialized_; // 0x20
		private bool isFinalized_; // 0x21
		/// <summary>
		/// A set, so a slot index appears at most once however many times it is added.
		/// </summary>
		private HashSet<int> storageIndexies_; // 0x28
		/// <summary>
		/// These integer results carry the same values as the matching Result members, so native
		/// return codes can be compared against them directly. Keep both sets in step when either
		/// changes.
		/// </summary>
		public const int ResultFailed = -1;
		public const int ResultNone = 0;
		public const int ResultSuccess = 1;
		public const int ResultAlreadyMounted = 5;
		public const int ResultFailedUsableSpaceNotEnough = 3;
		public const int ResultFailedNotExists = 11;
		/// <summary>
		/// "__Internal" binds to symbols linked into the player binary itself rather than to a
		/// separate library.
		/// </summary>
		private const string DllName = "__Internal";
		/// <summary>
		/// Every native entry point in External begins with this prefix. Renaming it means changing
		/// each EntryPoint as well.
		/// </summary>
		private const string Prefix = "CacheStorage_";
		private RecordManager recordMgr_; // 0x30

		private T GetToken<T>(ObjectPool<T> pool) where T : class, IObjectPoolToken, new()
		{
			return default(T);
		}

		private bool OnThreadUpdate()
		{
			return false;
		}

		public HashSet<int> StorageIndexies { get; }

		public static ushort GetFileVersion(string fileName)
		{
			return 0;
		}

		private static void RemoveVersion(ref string fileName) { }

		private static void RemoveExtension(ref string fileName) { }

		protected bool WriteFileInternal(int index, string fileName, byte[] data)
		{
			return false;
		}

		protected bool ReadFileInternal(int index, string fileName, ulong size, out byte[] data)
		{
			data = null;
			return false;
		}

		public bool IsDownloadedSong(string songFileName)
		{
			return false;
		}

		public bool IsDownloadedPreview(string previewFileName)
		{
			return false;
		}

		public static bool IsInRangeIndex(int index)
		{
			return false;
		}

		private bool TryGetIndex(string fileName, out int index)
		{
			index = 0;
			return false;
		}

		/// <summary>
		/// The search begins at nextIndex and looks for a slot that can take dataSize more bytes.
		/// </summary>
		public int FindIndex(ulong dataSize, int nextIndex = 0)
		{
			return 0;
		}

		public bool WriteFile(string fileName, byte[] data)
		{
			return false;
		}

		public bool ReadFile(string fileName, out byte[] data)
		{
			data = null;
			return false;
		}

		public void Initialize() { }

		public void Terminate() { }

		public bool Exists(string fileName)
		{
			return false;
		}

		public void ReleaseAll() { }

		public void Remove(string fileName) { }

		public void DeleteFiles(int storageIndex, string[] fileNames) { }

		public void DeleteFile(int storageIndex, string fileName) { }

		public void Delete(int storageIndex) { }

		public void DeleteAll() { }

		public void Reset() { }

		public bool TryGetStorageList(ref StorageListInformation info)
		{
			return false;
		}

		public bool Mount(int storageIndex)
		{
			return false;
		}

		public bool Unmount(int storageIndex)
		{
			return false;
		}

		public bool UnmountAll()
		{
			return false;
		}

		public void FlushAll() { }

		private static string GetStorageDirectoryName(int storageIndex)
		{
			return null;
		}

		private static string GetTemporaryCacheDirectory(string storageDirName)
		{
			return null;
		}

		public static string GetFilePath(string fileName)
		{
			return null;
		}

		protected static int InitializeGlobalInternal(string storageMountName)
		{
			return 0;
		}

		protected static int FinalizeGlobalInternal()
		{
			return 0;
		}

		protected static int ExistsInternal(int storageIndex)
		{
			return 0;
		}

		protected static int DeleteFileInternal(int storageIndex, string fileName)
		{
			return 0;
		}

		protected static int DeleteInternal(int storageIndex)
		{
			return 0;
		}

		protected static int DeleteAllInternal()
		{
			return 0;
		}

		protected static bool ExistsFileInternal(int storageIndex, string fileName)
		{
			return false;
		}

		protected static int WriteFileInternal(int storageIndex, string fileName, IntPtr pData, ulong size)
		{
			return 0;
		}

		protected static int ReadFileInternal(int storageIndex, string fileName, IntPtr pData, ulong size)
		{
			return 0;
		}

		private static void DebugLogFormat(string format, params object[] args) { }

		public void AddRecord(int storageIndex, string fileName, ulong size) { }

		public ushort GetRecordVersion(string fileName)
		{
			return 0;
		}

		public void AppendDrawableLines(StringBuilder builder) { }

		public class PreviewPack : RecordBase
		{
			/// <summary>
			/// File names beginning with this text are treated as preview package members rather
			/// than as standalone records.
			/// </summary>
			internal const string NameStartWith = "PreviewPackage";
			/// <summary>
			/// Formatted with a number, so 3 gives "PreviewPackage3".
			/// </summary>
			internal const string NameFormat = "PreviewPackage{0}";
			/// <summary>
			/// A single pack holds at most 16 contents entries.
			/// </summary>
			internal const int ContentsLimit = 16;
			internal Contents[] contentsArray_; // 0x20
			/// <summary>
			/// Looked up by an int key, which sits beside the ordered contentsArray_ for the same
			/// entries.
			/// </summary>
			internal Dictionary<int, Contents> contentsDict_; // 0x28
			/// <summary>
			/// A set, so each contents name is counted once per pack.
			/// </summary>
			internal HashSet<string> contentsNames_; // 0x30
			internal int refIndex_; // 0x38
			/// <summary>
			/// Set by Flush and checked before writing, so an unchanged pack is not written again.
			/// </summary>
			internal bool flush_; // 0x3C
			internal string previewPackFileName_; // 0x40

			public override ulong Size { get; }

			public override string[] FileNames { get; }

			public override bool HasHashCode(int hashCode)
			{
				return false;
			}

			public override ushort GetVersion(string fileName)
			{
				return 0;
			}

			public override void Add(string fileName, ulong length, ushort ver) { }

			public override void Overwrite(string fileName, ulong length, ushort ver) { }

			protected override void InitializeFields() { }

			public bool IsLimitOver()
			{
				return false;
			}

			private Contents GetFreeContents()
			{
				return null;
			}

			public void Copy(string fileName, byte[] data) { }

			public void Flush() { }

			internal int GetTotalSize()
			{
				return 0;
			}

			internal bool Read(byte[] data)
			{
				return false;
			}

			internal bool TryGetWriteBuffer(out byte[] data)
			{
				data = null;
				return false;
			}

			public PreviewPack() { }

			internal class Contents
			{
				/// <summary>
				/// Width reserved for a contents file name in the pack's binary layout. Names
				/// written there must fit within 32.
				/// </summary>
				internal const int FileNameLength = 32;
				internal string fileName_; // 0x10
				internal byte[] data_; // 0x18
				/// <summary>
				/// A uint, so one contents entry can describe at most about 4 GiB.
				/// </summary>
				internal uint dataSize_; // 0x20
				internal ushort version_; // 0x24

				internal void Read(BinaryReader reader) { }

				internal void Write(BinaryWriter writer) { }

				internal int GetBufferSize()
				{
					return 0;
				}
			}
		}

		public class RecordBase : IObjectPoolToken
		{
			public virtual ulong Size { get; }

			public virtual string[] FileNames { get; }

			public virtual bool HasHashCode(int hashCode)
			{
				return false;
			}

			public virtual ushort GetVersion(string fileName)
			{
				return 0;
			}

			public virtual void Add(string fileName, ulong length, ushort ver) { }

			public virtual void Overwrite(string fileName, ulong length, ushort ver) { }

			protected virtual void InitializeFields() { }

			/// <summary>
			/// These hooks follow the object pool lifecycle of create, get, release and destroy.
			/// State that survives reuse has to be cleared here or in InitializeFields.
			/// </summary>
			private void OnPoolCreate() { }

			private void OnPoolGet() { }

			private void OnPoolRelease() { }

			private void OnPoolDestroy() { }
		}

		public class Record : RecordBase
		{
			/// <summary>
			/// Capacity reserved for a record's file name.
			/// </summary>
			public const int NameCapacity = 70;
			private string filename_; // 0x20
			public ulong size_; // 0x28
			public ushort version_; // 0x30
			/// <summary>
			/// Lets HasHashCode compare an int instead of the full name string.
			/// </summary>
			public int hashCode_; // 0x34
			private string[] fileNames_; // 0x38

			public string FileName { get; set; }

			public int HashCode { get; }

			public override ulong Size { get; }

			public override string[] FileNames { get; }

			public override bool HasHashCode(int hashCode)
			{
				return false;
			}

			public override ushort GetVersion(string fileName)
			{
				return 0;
			}

			public override void Add(string fileName, ulong length, ushort ver) { }

			public override void Overwrite(string fileName, ulong length, ushort ver) { }

			protected override void InitializeFields() { }

			public Record() { }
		}

		public class RecordController
		{
			/// <summary>
			/// Holds both single-file records and preview packs through their shared base type.
			/// </summary>
			private HashSet<RecordBase> records_; // 0x10
			private HashSet<string> recordNames_; // 0x18
			private int storageIndex_; // 0x20
			/// <summary>
			/// Running byte total for this slot, checked by IsLimitSizeOver against the per-slot
			/// limit.
			/// </summary>
			private ulong totalSize_; // 0x28

			public ulong TotalSize { get; }

			public int StorageIndex { get; }

			public HashSet<string> FileNames { get; }

			public HashSet<RecordBase> Records { get; }

			public void FlushAll() { }

			/// <summary>
			/// postDataSize is the size of a write still to come. A value of 0 checks only what is
			/// already stored.
			/// </summary>
			public bool IsLimitSizeOver(ulong postDataSize = 0)
			{
				return false;
			}

			private void InitializeField() { }

			public void AddRange(Record[] records) { }

			public void Add(RecordBase r) { }

			public void Remove(Record r) { }

			public bool Exists(string fileName)
			{
				return false;
			}

			public RecordBase Find(string fileName)
			{
				return null;
			}

			public void Remove(string fileName) { }

			public void Verify() { }

			public void Reset() { }

			public void AppendDrawableLines(StringBuilder builder) { }
		}

		public class RecordManager
		{
			private ObjectPool<Record> recordPools_; // 0x10
			private ObjectPool<PreviewPack> packPools_; // 0x18
			private HashSet<string> fileNames_; // 0x20
			/// <summary>
			/// One controller per storage slot, one for each index 0..49.
			/// </summary>
			private RecordController[] controllers_; // 0x28

			public static bool IsInPreviewPack(string fileName)
			{
				return false;
			}

			private RecordBase GetRecordBase(string fileName)
			{
				return null;
			}

			public RecordBase Find(int index, string fileName)
			{
				return null;
			}

			protected int FindIndex(string fileName)
			{
				return 0;
			}

			public void Remove(RecordBase r) { }

			public void Remove(string[] fileNames) { }

			public void Remove(string fileName) { }

			public bool Contains(string fileName)
			{
				return false;
			}

			public bool TryGetIndex(string fileName, out int index)
			{
				index = 0;
				return false;
			}

			public bool HasRecord(int storageIndex)
			{
				return false;
			}

			/// <summary>
			/// nextIndex sets where the slot search starts, so a caller can retry after a slot that
			/// was rejected.
			/// </summary>
			public int FindIndex(ulong dataSize, int nextIndex = 0)
			{
				return 0;
			}

			public bool IsLimitSizeOver(int index)
			{
				return false;
			}

			public void Add(int index, string fileName, ulong length, ushort ver, byte[] data) { }

			public void Add(int index, string fileName, ulong length, ushort ver) { }

			public void ReleaseAll() { }

			public void Reset() { }

			public void FlushAll() { }

			public void AppendDrawableLines(StringBuilder builder) { }
		}

		public enum Result
		{
			Failed = -1,
			None = 0,
			Success = 1,
			FailedOpenList = 2,
			FailedUsableSpaceNotEnough = 3,
			FailedAlreadyExists = 4,
			FailedAlreadyMounted = 5,
			FailedMounted = 6,
			FailedCreate = 7,
			FailedOpen = 8,
			FailedRead = 9,
			FailedWriteFlush = 10,
			FailedNotExists = 11,
			/// <summary>
			/// The native layer reports an unmounted slot as its own code rather than as Failed.
			/// </summary>
			FailedUnmountedAvaliableReferenceCount = 12,
			NotMounted = 13
		}

		public static class External
		{
			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_InitializeGlobal")]
			internal static extern int InitializeGlobal(string mountName);

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_FinalizeGlobal")]
			internal static extern int FinalizeGlobal();

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_IsMounted")]
			internal static extern bool IsMounted(int storageIndex);

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_Mount")]
			internal static extern int Mount(int storageIndex);

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_Unmount")]
			internal static extern int Unmount(int storageIndex);

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_UnmountAll")]
			internal static extern int UnmountAll();

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_Create")]
			internal static extern int Create(int storageIndex);

			/// <summary>
			/// The list is filled in place through the ref struct, and the bool reports whether it
			/// was obtained.
			/// </summary>
			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_TryGetStorageList")]
			internal static extern bool TryGetStorageList(ref StorageListInformation info);

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_Exists")]
			internal static extern int Exists(int storageIndex);

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_Delete")]
			internal static extern int Delete(int storageIndex);

			/// <summary>
			/// The native side writes the number of deleted storages into the int that pDeleteCount
			/// points to.
			/// </summary>
			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_DeleteAll")]
			internal static extern unsafe int DeleteAll(int* pDeleteCount);

			/// <summary>
			/// The size of the found file comes back through pFileSize.
			/// </summary>
			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_ExistsFile")]
			internal static extern unsafe int ExistsFile(int storageIndex, string path, long* pFileSize);

			/// <summary>
			/// Size crosses to the native side as a 32-bit int.
			/// </summary>
			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_WriteFile")]
			internal static extern int WriteFile(int storageIndex, string path, IntPtr pData, int size);

			/// <summary>
			/// pFileSize passes the buffer size in and receives the size that was read.
			/// </summary>
			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_ReadFile")]
			internal static extern unsafe int ReadFile(int storageIndex, string path, IntPtr pData, long* pFileSize);

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_DeleteFile")]
			internal static extern int DeleteFile(int storageIndex, string path);
		}
	}
}
