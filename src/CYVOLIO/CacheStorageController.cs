/*
 * Keeps files in up to 50 numbered native storage slots, reached through the External functions,
 * and tracks in memory what each slot holds. RecordManager has one RecordController per slot: a
 * plain file joins a Record keyed by its name without version and extension, while a file whose
 * name starts with PreviewPack.NameStartWith becomes a member of a PreviewPack, whose members are
 * serialized together into one pack file. WriteFile writes plain files at once on the calling
 * thread; a changed pack is only marked, and FlushAll turns each marked pack into a StorageToken
 * that OnThreadUpdate later writes. waitTokens_ is the lock for that queue and for the token pool,
 * and Delete, DeleteAll and Terminate run the queue before they go on. Until Initialize has
 * succeeded, the instance calls that touch storage or records do nothing or report failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
		/// Pool of queue tokens: the flush callback takes them and OnThreadUpdate releases them, so
		/// both go through the waitTokens_ lock.
		/// </summary>
		private ObjectPool<StorageToken> pool_; // 0x10
		private ThreadController<StorageToken> thread_; // 0x18
		private const int StorageInvalidIndex = -1;
		private const int StorageMinIndex = 0;
		/// <summary>
		/// Slots run from 0 to 49, so StorageMaxNumber (50) sizes the controller array and the
		/// storage list buffer.
		/// </summary>
		private const int StorageMaxIndex = 49;
		public const int StorageMaxNumber = 50;
		/// <summary>
		/// A slot counts as full once its records would exceed StorageMaxSize minus
		/// StorageAvaliableBufferSize: 117440512 - 2097152 = 115343360 bytes.
		/// </summary>
		private const ulong StorageMaxSize = 117440512;
		private const ulong StorageAvaliableBufferSize = 2097152;
		private const string MountName = "MyIndexCache";
		/// <summary>
		/// GetFilePath places a name under the mount named by MountName: "song_3.acb" becomes
		/// "MyIndexCache:/song_3.acb".
		/// </summary>
		private const string FilePathFormat = "MyIndexCache:/{0}";
		private const ushort DefaultVersion = 1;
		private bool isInitialized_; // 0x20
		private bool isFinalized_; // 0x21
		/// <summary>
		/// Slots known to exist: those the native list reported at Initialize, plus any that Mount
		/// creates, minus any that Delete removes; DeleteAll clears it.
		/// </summary>
		private HashSet<int> storageIndexies_; // 0x28
		public const int ResultFailed = -1;
		public const int ResultNone = 0;
		public const int ResultSuccess = 1;
		/// <summary>
		/// The native Mount returns 5 for a slot that is already mounted, and both Mount and
		/// OnThreadUpdate accept that as success.
		/// </summary>
		public const int ResultAlreadyMounted = 5;
		public const int ResultFailedUsableSpaceNotEnough = 3;
		public const int ResultFailedNotExists = 11;
		private const string DllName = "__Internal";
		private const string Prefix = "CacheStorage_";
		private RecordManager recordMgr_; // 0x30
		/// <summary>
		/// Writer tokens waiting for the thread; also the lock for what the two threads share.
		/// </summary>
		private readonly List<StorageToken> waitTokens_ = new List<StorageToken>();

		/// <summary>
		/// Taken under the same lock that OnThreadUpdate holds while it releases tokens, so the
		/// pool is never used from both threads at once.
		/// </summary>
		private T GetToken<T>(ObjectPool<T> pool) where T : class, IObjectPoolToken, new()
		{
			lock (waitTokens_)
			{
				return pool.Get();
			}
		}

		/// <summary>
		/// Writes the tokens waiting, runs their callbacks and gives them back to the pool.
		/// </summary>
		public bool OnThreadUpdate()
		{
			// The whole pass holds the lock, so the flush callback can't add a token while the
			// list is walked and cleared.
			lock (waitTokens_)
			{
				if (waitTokens_.Count == 0)
				{
					return false;
				}
				foreach (StorageToken token in waitTokens_)
				{
					// Mounting again does no harm, because a slot that is already mounted answers
					// ResultAlreadyMounted. When a write fails, its callback is skipped, so the
					// pack stays marked and the next FlushAll queues it again. Every token goes
					// back to the pool either way.
					int mounted = External.Mount(token.index_);
					if (token.mode_ == StorageToken.Mode.Writer && (mounted == ResultSuccess || mounted == ResultAlreadyMounted) && WriteFileInternal(token.index_, token.fileName_, token.data_))
					{
						token.onFinishedCallback_.CallSafe(token.data_);
					}
					pool_.Release(token);
				}
				// Cleared only after the loop, since a list can't change while it is being
				// enumerated.
				waitTokens_.Clear();
				return true;
			}
		}

		public HashSet<int> StorageIndexies { get { return storageIndexies_; } }

		/// <summary>
		/// "song_3.acb" is version 3; a name without a version part is DefaultVersion.
		/// </summary>
		public static ushort GetFileVersion(string fileName)
		{
			// The extension is removed first, so the version is the last part: "bgm_12.awb"
			// becomes "bgm_12" and gives 12. A name with one part, or whose last part is not a
			// number from 0 to 65535 (such as "song_70000"), gets DefaultVersion.
			RemoveExtension(ref fileName);
			string[] parts = fileName.Split(ApplicationUtility.SeparatorUnderBars, StringSplitOptions.None);
			ushort version;
			if (parts.Length > 1 && ushort.TryParse(parts[parts.Length - 1], out version))
			{
				return version;
			}
			return DefaultVersion;
		}

		/// <summary>
		/// Drops the last part only when it parses as a version, and joins the rest with the first
		/// separator: "song_3" becomes "song", while "song_a" stays as it is.
		/// </summary>
		private static void RemoveVersion(ref string fileName)
		{
			string[] parts = fileName.Split(ApplicationUtility.SeparatorUnderBars, StringSplitOptions.None);
			ushort version;
			if (parts.Length > 1 && ushort.TryParse(parts[parts.Length - 1], out version))
			{
				fileName = string.Join(ApplicationUtility.SeparatorUnderBars[0], parts, 0, parts.Length - 1);
			}
		}

		private static void RemoveExtension(ref string fileName)
		{
			// Cuts at the last dot only, so "a.b.acb" becomes "a.b"; a name with no dot is kept
			// whole.
			int dot = fileName.LastIndexOf('.');
			if (dot >= 0)
			{
				fileName = fileName.Substring(0, dot);
			}
		}

		/// <summary>
		/// The item a file belongs to: its name without version and extension.
		/// </summary>
		private static string GetRecordName(string fileName)
		{
			// The extension must go before the version: in the other order, the last part of
			// "song_3.acb" would be "3.acb", which doesn't parse, and the version would stay.
			RemoveExtension(ref fileName);
			RemoveVersion(ref fileName);
			return fileName;
		}

		/// <summary>
		/// Pins the array for the length of the native call, then logs any result other than
		/// ResultSuccess by its Result name.
		/// </summary>
		protected bool WriteFileInternal(int index, string fileName, byte[] data)
		{
			int result;
			unsafe
			{
				fixed (byte* pData = data)
				{
					result = WriteFileInternal(index, fileName, (IntPtr)pData, (ulong)data.Length);
				}
			}
			if (result != ResultSuccess)
			{
				DebugLogFormat("CacheStorage: writing {0} to storage {1} failed ({2})", fileName, index, (Result)result);
			}
			return result == ResultSuccess;
		}

		/// <summary>
		/// Allocates size bytes for the native side to fill; ReadFile takes the size from
		/// ExistsFile, and AddRecord takes it from its caller. On failure data is null, never a
		/// partly filled buffer.
		/// </summary>
		protected bool ReadFileInternal(int index, string fileName, ulong size, out byte[] data)
		{
			data = new byte[size];
			int result;
			unsafe
			{
				fixed (byte* pData = data)
				{
					result = ReadFileInternal(index, fileName, (IntPtr)pData, size);
				}
			}
			if (result != ResultSuccess)
			{
				data = null;
				return false;
			}
			return true;
		}

		/// <summary>
		/// True only for a plain file whose stored version is at least the one in the name. With
		/// "song_3" stored, "song_2.acb" gives true and "song_4.acb" gives false, because
		/// TryGetIndex matches the item whatever version it holds.
		/// </summary>
		public bool IsDownloadedSong(string songFileName)
		{
			int index;
			if (RecordManager.IsInPreviewPack(songFileName) || !TryGetIndex(songFileName, out index))
			{
				return false;
			}
			Record record = recordMgr_.Find(index, songFileName) as Record;
			return record != null && record.GetVersion(songFileName) >= GetFileVersion(songFileName);
		}

		/// <summary>
		/// The same test for a preview member, looked up in its pack by item name.
		/// </summary>
		public bool IsDownloadedPreview(string previewFileName)
		{
			int index;
			if (!RecordManager.IsInPreviewPack(previewFileName) || !TryGetIndex(previewFileName, out index))
			{
				return false;
			}
			PreviewPack pack = recordMgr_.Find(index, previewFileName) as PreviewPack;
			return pack != null && pack.GetVersion(previewFileName) >= GetFileVersion(previewFileName);
		}

		public static bool IsInRangeIndex(int index)
		{
			return StorageMinIndex <= index && index <= StorageMaxIndex;
		}

		/// <summary>
		/// index is set first, so it holds StorageInvalidIndex whenever the call returns false.
		/// Before Initialize, recordMgr_ is null, and the &amp;&amp; keeps it from being touched.
		/// </summary>
		private bool TryGetIndex(string fileName, out int index)
		{
			index = StorageInvalidIndex;
			return isInitialized_ && recordMgr_.TryGetIndex(fileName, out index);
		}

		/// <summary>
		/// Returns the first slot from nextIndex onward that can take dataSize more bytes. Gives
		/// StorageInvalidIndex before Initialize or when every slot is too full.
		/// </summary>
		public int FindIndex(ulong dataSize, int nextIndex = 0)
		{
			return isInitialized_ ? recordMgr_.FindIndex(dataSize, nextIndex) : StorageInvalidIndex;
		}

		/// <summary>
		/// Into the slot that holds the item, else the first with room. Another version replaces the stored one;
		/// a preview member goes into a preview pack, written later by FlushAll.
		/// </summary>
		public bool WriteFile(string fileName, byte[] data)
		{
			if (!isInitialized_ || data == null)
			{
				return false;
			}
			bool isPreview = RecordManager.IsInPreviewPack(fileName);
			// Contents.Write stores a name in FileNameLength (32) bytes, so a longer UTF-8 preview
			// name is refused here rather than failing during serialization.
			if (isPreview && Encoding.UTF8.GetByteCount(fileName) > PreviewPack.Contents.FileNameLength)
			{
				DebugLogFormat("CacheStorage: {0} is longer than {1}", fileName, PreviewPack.Contents.FileNameLength);
				return false;
			}
			ulong size = (ulong)data.Length;
			int index;
			// An item already stored stays in its slot whatever its version; only a new item looks
			// for room. When no slot has room, FindIndex gives StorageInvalidIndex, and Mount then
			// refuses it.
			if (!TryGetIndex(fileName, out index))
			{
				index = FindIndex(size);
			}
			if (!Mount(index))
			{
				return false;
			}
			ushort version = GetFileVersion(fileName);
			if (isPreview)
			{
				// The data is only copied into a pack and the pack marked; nothing reaches storage
				// until FlushAll queues the pack and OnThreadUpdate writes it.
				recordMgr_.Add(index, fileName, size, version, data);
				return true;
			}
			RecordBase record = recordMgr_.Find(index, fileName);
			// Another version replaces all of the item's files, so those are deleted first:
			// writing "song_4.acb" over a record of "song_3.acb" and "song_3.awb" deletes both.
			if (record != null && record.GetVersion(fileName) != version)
			{
				foreach (string name in record.FileNames)
				{
					DeleteFileInternal(index, name);
				}
			}
			if (!WriteFileInternal(index, fileName, data))
			{
				return false;
			}
			// AddRecord sees a plain name and passes it to RecordManager.Add. That overwrites the
			// record when the version changed, and adds the file beside the others when the
			// version matches.
			AddRecord(index, fileName, size);
			return true;
		}

		public bool ReadFile(string fileName, out byte[] data)
		{
			data = null;
			int index;
			if (!TryGetIndex(fileName, out index) || !Mount(index))
			{
				return false;
			}
			RecordBase record = recordMgr_.Find(index, fileName);
			PreviewPack pack = record as PreviewPack;
			if (pack != null)
			{
				PreviewPack.Contents contents;
				// A pack looks members up by item name, so the stored member must match the exact
				// name asked for. The clone keeps callers from changing the pack's own data.
				if (!pack.contentsDict_.TryGetValue(GetRecordName(fileName).GetHashCode(), out contents) || contents.fileName_ != fileName)
				{
					return false;
				}
				data = (byte[])contents.data_.Clone();
				return true;
			}
			// A record matched by item may hold another version: asking for "song_2.acb" while
			// "song_3.acb" is stored finds the record but not the name.
			if (record == null || Array.IndexOf(record.FileNames, fileName) < 0)
			{
				return false;
			}
			long size = 0;
			unsafe
			{
				// The size the native side reports for the file sets the length of the read
				// buffer.
				if (External.ExistsFile(index, GetFilePath(fileName), &size) != ResultSuccess)
				{
					return false;
				}
			}
			return ReadFileInternal(index, fileName, (ulong)size, out data);
		}

		public void Initialize()
		{
			if (isInitialized_)
			{
				return;
			}
			// Global setup must succeed before any state is built; on failure isInitialized_ stays
			// false and the guarded calls stay inactive.
			int result = InitializeGlobalInternal(MountName);
			if (result != ResultSuccess)
			{
				DebugLogFormat("CacheStorage: InitializeGlobal failed ({0})", (Result)result);
				return;
			}
			isInitialized_ = true;
			isFinalized_ = false;
			storageIndexies_ = new HashSet<int>();
			StorageListInformation info = new StorageListInformation { indexies_ = new int[StorageMaxNumber] };
			// The buffer has room for StorageMaxNumber indices, and only the first count_ of them
			// are read.
			if (TryGetStorageList(ref info))
			{
				for (int i = 0; i < info.count_; i++)
				{
					storageIndexies_.Add(info.indexies_[i]);
				}
			}
			// RecordController.FlushAll calls this for each pack marked for writing. It runs on
			// the caller's thread and only queues the pack; OnThreadUpdate writes it later.
			recordMgr_ = new RecordManager((index, pack) =>
			{
				byte[] buffer;
				// A pack with no members gives no buffer, so nothing is queued. Otherwise the
				// buffer is a fresh serialization, so later changes to the pack don't alter what
				// gets written.
				if (!pack.TryGetWriteBuffer(out buffer))
				{
					return;
				}
				int flushCount = pack.flushCount_;
				StorageToken token = GetToken(pool_);
				token.mode_ = StorageToken.Mode.Writer;
				token.index_ = index;
				token.fileName_ = pack.previewPackFileName_;
				token.data_ = buffer;
				// A pack changed after its buffer was taken stays marked for the next FlushAll; cleared before the
				// count is read, so a Flush on the other thread meanwhile is never undone.
				token.onFinishedCallback_ = written =>
				{
					pack.flush_ = false;
					if (pack.flushCount_ != flushCount)
					{
						pack.flush_ = true;
					}
				};
				lock (waitTokens_)
				{
					waitTokens_.Add(token);
				}
			});
			// The callback only reaches pool_ once FlushAll runs, and that happens after
			// Initialize returns.
			pool_ = new ObjectPool<StorageToken>();
			thread_ = new ThreadController<StorageToken>(this);
			thread_.StartThread(true);
		}

		/// <summary>
		/// Writes what is waiting, unmounts the slots and releases the thread.
		/// </summary>
		public void Terminate()
		{
			if (!isInitialized_)
			{
				return;
			}
			// The order matters: FlushAll queues the marked packs and OnThreadUpdate writes them
			// on this thread. Only then are the slots unmounted and the native layer finalized, so
			// no pending pack is dropped.
			FlushAll();
			OnThreadUpdate();
			UnmountAll();
			thread_.Release();
			FinalizeGlobalInternal();
			isInitialized_ = false;
			isFinalized_ = true;
		}

		public bool Exists(string fileName)
		{
			return isInitialized_ && recordMgr_.Contains(fileName);
		}

		public void ReleaseAll()
		{
			if (!isInitialized_)
			{
				return;
			}
			// Queued writes finish before the records, packs among them, go back to their pools,
			// since each write's callback still refers to its pack.
			OnThreadUpdate();
			recordMgr_.ReleaseAll();
		}

		public void Remove(string fileName)
		{
			int index;
			if (TryGetIndex(fileName, out index))
			{
				DeleteFile(index, fileName);
			}
		}

		/// <summary>
		/// A file leaves with its record; a preview member leaves its pack, which is rewritten, or deleted
		/// when it is left empty.
		/// </summary>
		public void DeleteFiles(int storageIndex, string[] fileNames)
		{
			if (fileNames == null || !Mount(storageIndex))
			{
				return;
			}
			foreach (string fileName in fileNames)
			{
				RecordBase record = recordMgr_.Find(storageIndex, fileName);
				PreviewPack pack = record as PreviewPack;
				if (pack == null)
				{
					// Deleting any file a record lists deletes all of the record's files. A name
					// the record doesn't list, such as another version, deletes only that path,
					// and recordMgr_.Remove then finds no exact match and leaves the record.
					string[] names = record != null && Array.IndexOf(record.FileNames, fileName) >= 0 ? record.FileNames : new[] { fileName };
					foreach (string name in names)
					{
						DeleteFileInternal(storageIndex, name);
					}
					recordMgr_.Remove(fileName);
				}
				else if (pack.contentsNames_.Contains(fileName) && pack.contentsNames_.Count == 1)
				{
					// The pack's last member takes the pack file with it; the file name is read
					// first because Remove hands the pack back to its pool.
					string packFileName = pack.previewPackFileName_;
					// Queued writes, this pack's among them, finish first, so none of them can
					// recreate the pack file after it is deleted.
					OnThreadUpdate();
					recordMgr_.Remove(fileName);
					DeleteFileInternal(storageIndex, packFileName);
				}
				else
				{
					// When the pack holds the name, Remove takes the member out and marks the
					// pack, and the FlushAll below queues the rewrite.
					recordMgr_.Remove(fileName);
				}
			}
			FlushAll();
		}

		public void DeleteFile(int storageIndex, string fileName)
		{
			DeleteFiles(storageIndex, new[] { fileName });
		}

		public void Delete(int storageIndex)
		{
			if (!isInitialized_ || !IsInRangeIndex(storageIndex))
			{
				return;
			}
			// Queued writes finish before the slot is deleted, so none of them lands in it
			// afterwards.
			OnThreadUpdate();
			DeleteInternal(storageIndex);
			// ToArray copies the names, because each removal rebuilds the controller's name set.
			recordMgr_.Remove(recordMgr_.GetController(storageIndex).FileNames.ToArray());
			storageIndexies_.Remove(storageIndex);
		}

		public void DeleteAll()
		{
			if (!isInitialized_)
			{
				return;
			}
			OnThreadUpdate();
			// After the native delete, every record goes back to its pool and every controller is
			// emptied.
			DeleteAllInternal();
			recordMgr_.ReleaseAll();
			storageIndexies_.Clear();
		}

		public void Reset()
		{
			if (isInitialized_)
			{
				// Empties every controller without handing records back to the pools, unlike
				// ReleaseAll.
				recordMgr_.Reset();
			}
		}

		public bool TryGetStorageList(ref StorageListInformation info)
		{
			return isInitialized_ && External.TryGetStorageList(ref info);
		}

		/// <summary>
		/// Creates the slot when it doesn't exist; a slot already mounted counts as mounted. Its records
		/// whose files are gone are dropped.
		/// </summary>
		public bool Mount(int storageIndex)
		{
			if (!isInitialized_ || !IsInRangeIndex(storageIndex))
			{
				return false;
			}
			// A slot that doesn't exist yet is created and noted in storageIndexies_ before it is
			// mounted.
			if (ExistsInternal(storageIndex) != ResultSuccess)
			{
				if (External.Create(storageIndex) != ResultSuccess)
				{
					return false;
				}
				storageIndexies_.Add(storageIndex);
			}
			int result = External.Mount(storageIndex);
			if (result != ResultSuccess && result != ResultAlreadyMounted)
			{
				return false;
			}
			// Each mount drops the slot's records whose files are gone, so the records follow what
			// storage actually holds.
			recordMgr_.GetController(storageIndex).Verify();
			return true;
		}

		public bool Unmount(int storageIndex)
		{
			return isInitialized_ && IsInRangeIndex(storageIndex) && External.Unmount(storageIndex) == ResultSuccess;
		}

		public bool UnmountAll()
		{
			return isInitialized_ && External.UnmountAll() == ResultSuccess;
		}

		/// <summary>
		/// Hands each preview pack marked for writing to the thread.
		/// </summary>
		public void FlushAll()
		{
			if (isInitialized_)
			{
				recordMgr_.FlushAll();
			}
		}

		private static string GetStorageDirectoryName(int storageIndex)
		{
			return storageIndex.ToString();
		}

		private static string GetTemporaryCacheDirectory(string storageDirName)
		{
			return Path.Combine(ApplicationUtility.temporaryCachePath, storageDirName);
		}

		public static string GetFilePath(string fileName)
		{
			return string.Format(FilePathFormat, fileName);
		}

		protected static int InitializeGlobalInternal(string storageMountName)
		{
			return External.InitializeGlobal(storageMountName);
		}

		protected static int FinalizeGlobalInternal()
		{
			return External.FinalizeGlobal();
		}

		protected static int ExistsInternal(int storageIndex)
		{
			return External.Exists(storageIndex);
		}

		protected static int DeleteFileInternal(int storageIndex, string fileName)
		{
			return External.DeleteFile(storageIndex, GetFilePath(fileName));
		}

		protected static int DeleteInternal(int storageIndex)
		{
			return External.Delete(storageIndex);
		}

		protected static int DeleteAllInternal()
		{
			int deleteCount = 0;
			unsafe
			{
				return External.DeleteAll(&deleteCount);
			}
		}

		protected static bool ExistsFileInternal(int storageIndex, string fileName)
		{
			long fileSize = 0;
			unsafe
			{
				return External.ExistsFile(storageIndex, GetFilePath(fileName), &fileSize) == ResultSuccess;
			}
		}

		protected static int WriteFileInternal(int storageIndex, string fileName, IntPtr pData, ulong size)
		{
			return External.WriteFile(storageIndex, GetFilePath(fileName), pData, (int)size);
		}

		protected static int ReadFileInternal(int storageIndex, string fileName, IntPtr pData, ulong size)
		{
			long fileSize = (long)size;
			unsafe
			{
				return External.ReadFile(storageIndex, GetFilePath(fileName), pData, &fileSize);
			}
		}

		private static void DebugLogFormat(string format, params object[] args)
		{
			UnityEngine.Debug.LogFormat(format, args);
		}

		/// <summary>
		/// Records a file that is already in the slot; a preview pack's file is read and its members restored.
		/// </summary>
		public void AddRecord(int storageIndex, string fileName, ulong size)
		{
			if (!isInitialized_ || !IsInRangeIndex(storageIndex))
			{
				return;
			}
			int number;
			// Only the prefix followed by a whole number, such as "PreviewPackage7", is a pack
			// file. Any other name is a plain file, recorded with the version taken from its name.
			if (!fileName.StartsWith(PreviewPack.NameStartWith, StringComparison.Ordinal) || !int.TryParse(fileName.Substring(PreviewPack.NameStartWith.Length), out number))
			{
				recordMgr_.Add(storageIndex, fileName, size, GetFileVersion(fileName));
				return;
			}
			byte[] data;
			PreviewPack pack = new PreviewPack { refIndex_ = number, previewPackFileName_ = fileName };
			// The pack file holds every member's data, so it is read whole and parsed; if any step
			// fails, the pack is not recorded.
			if (Mount(storageIndex) && ReadFileInternal(storageIndex, fileName, size, out data) && pack.Read(data))
			{
				recordMgr_.GetController(storageIndex).Add(pack);
			}
		}

		public ushort GetRecordVersion(string fileName)
		{
			int index;
			// Gives 0 when no slot holds the item; otherwise the stored version, which may differ
			// from the one in fileName.
			return TryGetIndex(fileName, out index) ? recordMgr_.Find(index, fileName).GetVersion(fileName) : (ushort)0;
		}

		public void AppendDrawableLines(StringBuilder builder)
		{
			if (isInitialized_)
			{
				recordMgr_.AppendDrawableLines(builder);
			}
		}

		public class PreviewPack : RecordBase
		{
			/// <summary>
			/// Members are files whose names start with this prefix; a pack's own file is the
			/// prefix plus its number, built with NameFormat.
			/// </summary>
			internal const string NameStartWith = "PreviewPackage";
			internal const string NameFormat = "PreviewPackage{0}";
			/// <summary>
			/// Each pack has 16 member places, and IsLimitOver reports when all of them are taken.
			/// </summary>
			internal const int ContentsLimit = 16;
			/// <summary>
			/// Fixed places kept in file order; a freed place is null and GetFreeContents reuses
			/// it.
			/// </summary>
			internal Contents[] contentsArray_; // 0x20
			/// <summary>
			/// Members keyed by the hash of their item name, so a pack holds at most one member per
			/// item.
			/// </summary>
			internal Dictionary<int, Contents> contentsDict_; // 0x28
			/// <summary>
			/// The exact member file names, versions included.
			/// </summary>
			internal HashSet<string> contentsNames_; // 0x30
			/// <summary>
			/// The number in the pack's file name; RecordManager.Add picks the lowest number not
			/// yet used in the slot.
			/// </summary>
			internal int refIndex_; // 0x38
			/// <summary>
			/// Set by Flush and cleared by the write callback. RecordController.FlushAll queues the
			/// packs where it is set, and Verify keeps them.
			/// </summary>
			internal bool flush_; // 0x3C
			/// <summary>
			/// Counts the calls to Flush, so a write can tell whether the pack changed after its buffer was taken.
			/// </summary>
			internal int flushCount_;
			internal string previewPackFileName_; // 0x40

			/// <summary>
			/// The size of the file the pack serializes to, which counts toward the slot's total.
			/// </summary>
			public override ulong Size { get { return (ulong)GetTotalSize(); } }

			public override string[] FileNames { get { return contentsNames_.ToArray(); } }

			/// <summary>
			/// hashCode is the hash of an item's name without version and extension.
			/// </summary>
			public override bool HasHashCode(int hashCode)
			{
				return contentsDict_.ContainsKey(hashCode);
			}

			public override ushort GetVersion(string fileName)
			{
				Contents contents;
				// Gives 0 when the pack holds no member of that item.
				return contentsDict_.TryGetValue(GetRecordName(fileName).GetHashCode(), out contents) ? contents.version_ : (ushort)0;
			}

			public override void Add(string fileName, ulong length, ushort ver)
			{
				// When all 16 places are taken, nothing is added. RecordManager.Add calls this
				// only when the item isn't in the pack yet, since Dictionary.Add throws on a key
				// that is already present.
				Contents contents = GetFreeContents();
				if (contents == null)
				{
					return;
				}
				contentsDict_.Add(GetRecordName(fileName).GetHashCode(), contents);
				Overwrite(fileName, length, ver);
			}

			public override void Overwrite(string fileName, ulong length, ushort ver)
			{
				Contents contents;
				if (!contentsDict_.TryGetValue(GetRecordName(fileName).GetHashCode(), out contents))
				{
					return;
				}
				// The old name, possibly of another version, leaves the name set; the member's
				// data is left for Copy to set.
				contentsNames_.Remove(contents.fileName_);
				contents.fileName_ = fileName;
				contents.dataSize_ = (uint)length;
				contents.version_ = ver;
				contentsNames_.Add(fileName);
			}

			/// <summary>
			/// Takes the member out of the pack.
			/// </summary>
			internal void Remove(string fileName)
			{
				Contents contents;
				int hashCode = GetRecordName(fileName).GetHashCode();
				if (!contentsDict_.TryGetValue(hashCode, out contents))
				{
					return;
				}
				contentsDict_.Remove(hashCode);
				contentsNames_.Remove(contents.fileName_);
				// Clearing the place lets GetFreeContents reuse it; IndexOf finds this same
				// object.
				contentsArray_[Array.IndexOf(contentsArray_, contents)] = null;
			}

			protected override void InitializeFields()
			{
				// Runs when the pack goes back to its pool, so a pack taken again starts empty.
				Array.Clear(contentsArray_, 0, contentsArray_.Length);
				contentsDict_.Clear();
				contentsNames_.Clear();
				refIndex_ = 0;
				flush_ = false;
				previewPackFileName_ = null;
			}

			public bool IsLimitOver()
			{
				return contentsDict_.Count >= ContentsLimit;
			}

			private Contents GetFreeContents()
			{
				// Takes the first null place in array order.
				for (int i = 0; i < contentsArray_.Length; i++)
				{
					if (contentsArray_[i] == null)
					{
						return contentsArray_[i] = new Contents();
					}
				}
				return null;
			}

			public void Copy(string fileName, byte[] data)
			{
				Contents contents;
				if (contentsDict_.TryGetValue(GetRecordName(fileName).GetHashCode(), out contents))
				{
					// Cloned, so later changes to the caller's array don't reach the pack.
					contents.data_ = (byte[])data.Clone();
					contents.dataSize_ = (uint)data.Length;
				}
			}

			public void Flush()
			{
				++flushCount_;
				flush_ = true;
			}

			/// <summary>
			/// The size of the pack's file: the count, then each contents.
			/// </summary>
			internal int GetTotalSize()
			{
				// 4 bytes for the count, plus 38 bytes and the data for each member: members of
				// 100 and 200 bytes give 4 + 138 + 238 = 380.
				int size = sizeof(int);
				foreach (Contents contents in contentsDict_.Values)
				{
					size += contents.GetBufferSize();
				}
				return size;
			}

			internal bool Read(byte[] data)
			{
				try
				{
					using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
					{
						int count;
						if (!reader.ReadSafe(out count, 0, ContentsLimit))
						{
							return false;
						}
						for (int i = 0; i < count; i++)
						{
							Contents contents = new Contents();
							contents.Read(reader);
							// Add and then Copy, the same steps RecordManager.Add uses, rebuild
							// each member as it was written.
							Add(contents.fileName_, contents.dataSize_, contents.version_);
							Copy(contents.fileName_, contents.data_);
						}
						return true;
					}
				}
				catch (EndOfStreamException)
				{
					// A file that is cut short ends the reading with EndOfStreamException, and the
					// whole read then fails.
					return false;
				}
			}

			internal bool TryGetWriteBuffer(out byte[] data)
			{
				data = null;
				if (contentsDict_.Count == 0)
				{
					return false;
				}
				data = new byte[GetTotalSize()];
				using (BinaryWriter writer = new BinaryWriter(new MemoryStream(data)))
				{
					// Writes the count first, then the members in place order, which is the layout
					// Read expects.
					writer.WriteSafe(contentsDict_.Count);
					foreach (Contents contents in contentsArray_)
					{
						if (contents != null)
						{
							contents.Write(writer);
						}
					}
				}
				return true;
			}

			public PreviewPack()
			{
				contentsArray_ = new Contents[ContentsLimit];
				contentsDict_ = new Dictionary<int, Contents>();
				contentsNames_ = new HashSet<string>();
			}

			internal class Contents
			{
				internal const int FileNameLength = 32;
				internal string fileName_; // 0x10
				internal byte[] data_; // 0x18
				internal uint dataSize_; // 0x20
				internal ushort version_; // 0x24

				internal void Read(BinaryReader reader)
				{
					// Write pads the name with zero bytes, and those are trimmed off here.
					fileName_ = Encoding.UTF8.GetString(reader.ReadBytes(FileNameLength)).TrimEnd('\0');
					reader.ReadSafe(out version_);
					reader.ReadSafe(out dataSize_);
					data_ = reader.ReadBytes((int)dataSize_);
				}

				/// <summary>
				/// The name in a field of FileNameLength bytes, the version, the size, then the data.
				/// </summary>
				internal void Write(BinaryWriter writer)
				{
					byte[] name = new byte[FileNameLength];
					// Encoding.GetBytes throws when the name needs more than FileNameLength bytes;
					// WriteFile refuses such preview names before this point. Unused bytes stay
					// zero.
					Encoding.UTF8.GetBytes(fileName_, 0, fileName_.Length, name, 0);
					writer.Write(name);
					writer.WriteSafe(version_);
					writer.WriteSafe(dataSize_);
					writer.Write(data_, 0, (int)dataSize_);
				}

				internal int GetBufferSize()
				{
					// 32 + 2 + 4 plus the data length, so 100 bytes of data take 138 bytes.
					return FileNameLength + sizeof(ushort) + sizeof(uint) + (int)dataSize_;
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

			public void OnPoolCreate() { }

			public void OnPoolGet() { }

			/// <summary>
			/// A record released to the pool is cleared through InitializeFields.
			/// </summary>
			public void OnPoolRelease()
			{
				InitializeFields();
			}

			public void OnPoolDestroy() { }
		}

		public class Record : RecordBase
		{
			public const int NameCapacity = 70;
			private string filename_; // 0x20
			public ulong size_; // 0x28
			public ushort version_; // 0x30
			/// <summary>
			/// Hash of the item name, cached by the FileName setter and compared in HasHashCode.
			/// </summary>
			public int hashCode_; // 0x34
			private string[] fileNames_; // 0x38
			/// <summary>
			/// The size of each file, in the order of fileNames_.
			/// </summary>
			private ulong[] fileSizes_;

			/// <summary>
			/// The item's name without version and extension.
			/// </summary>
			public string FileName
			{
				get { return filename_; }
				set
				{
					filename_ = value;
					hashCode_ = value.GetHashCode();
				}
			}

			public int HashCode { get { return hashCode_; } }

			public override ulong Size { get { return size_; } }

			public override string[] FileNames { get { return fileNames_; } }

			public override bool HasHashCode(int hashCode)
			{
				return hashCode_ == hashCode;
			}

			public override ushort GetVersion(string fileName)
			{
				// A record holds one version for all of its files, so the name is not consulted.
				return version_;
			}

			/// <summary>
			/// Another file of the same version, e.g. "song_3.awb" beside "song_3.acb".
			/// </summary>
			public override void Add(string fileName, ulong length, ushort ver)
			{
				// A new name grows both arrays by one, with size 0, so the sum below adds its full
				// length. "song_3.acb" at 100 bytes, then "song_3.awb" at 500, gives 600; writing
				// the .acb again at 150 gives 600 - 100 + 150 = 650.
				int index = Array.IndexOf(fileNames_, fileName);
				if (index < 0)
				{
					Array.Resize(ref fileNames_, fileNames_.Length + 1);
					Array.Resize(ref fileSizes_, fileSizes_.Length + 1);
					index = fileNames_.Length - 1;
					fileNames_[index] = fileName;
				}
				// The new size replaces the file's old one.
				size_ = size_ - fileSizes_[index] + length;
				fileSizes_[index] = length;
				version_ = ver;
			}

			public override void Overwrite(string fileName, ulong length, ushort ver)
			{
				// On another version, the record is reset to this single file; the item name and
				// its hash stay the same.
				fileNames_ = new[] { fileName };
				fileSizes_ = new[] { length };
				size_ = length;
				version_ = ver;
			}

			protected override void InitializeFields()
			{
				filename_ = null;
				size_ = 0;
				version_ = 0;
				hashCode_ = 0;
				fileNames_ = new string[0];
				fileSizes_ = new ulong[0];
			}

			public Record()
			{
				// The arrays start empty rather than null, so Add can search and resize them right
				// away.
				InitializeFields();
			}
		}

		public class RecordController
		{
			/// <summary>
			/// The records of one slot; Refresh derives recordNames_ and totalSize_ from them.
			/// </summary>
			private HashSet<RecordBase> records_; // 0x10
			private HashSet<string> recordNames_; // 0x18
			private int storageIndex_; // 0x20
			private ulong totalSize_; // 0x28
			/// <summary>
			/// Hands a pack marked for writing to the controller's thread.
			/// </summary>
			private Action<int, PreviewPack> onFlush_;

			public RecordController(int storageIndex, Action<int, PreviewPack> onFlush)
			{
				storageIndex_ = storageIndex;
				onFlush_ = onFlush;
				InitializeField();
			}

			public ulong TotalSize { get { return totalSize_; } }

			public int StorageIndex { get { return storageIndex_; } }

			public HashSet<string> FileNames { get { return recordNames_; } }

			public HashSet<RecordBase> Records { get { return records_; } }

			public void FlushAll()
			{
				foreach (RecordBase r in records_)
				{
					PreviewPack pack = r as PreviewPack;
					if (pack != null && pack.flush_)
					{
						onFlush_(storageIndex_, pack);
					}
				}
			}

			public bool IsLimitSizeOver(ulong postDataSize = 0)
			{
				// For example, a total of 115000000 plus 400000 more makes 115400000, which is
				// over the 115343360 limit, so the slot is full for that data.
				return totalSize_ + postDataSize > StorageMaxSize - StorageAvaliableBufferSize;
			}

			private void InitializeField()
			{
				records_ = new HashSet<RecordBase>();
				recordNames_ = new HashSet<string>();
				totalSize_ = 0;
			}

			/// <summary>
			/// Renews the total and the file names after a record changed.
			/// </summary>
			private void Refresh()
			{
				// Recomputed from scratch, because a record's size and names may have changed in
				// place.
				totalSize_ = 0;
				recordNames_.Clear();
				foreach (RecordBase r in records_)
				{
					totalSize_ += r.Size;
					recordNames_.UnionWith(r.FileNames);
				}
			}

			public void AddRange(Record[] records)
			{
				foreach (Record r in records)
				{
					Add(r);
				}
			}

			/// <summary>
			/// Also called again for a record already held, once it has changed.
			/// </summary>
			public void Add(RecordBase r)
			{
				records_.Add(r);
				Refresh();
			}

			public void Remove(Record r)
			{
				records_.Remove(r);
				Refresh();
			}

			public bool Exists(string fileName)
			{
				return recordNames_.Contains(fileName);
			}

			/// <summary>
			/// The record of the file's item, whatever version it holds.
			/// </summary>
			public RecordBase Find(string fileName)
			{
				// Matches by item hash and returns the first record that has it.
				int hashCode = GetRecordName(fileName).GetHashCode();
				foreach (RecordBase r in records_)
				{
					if (r.HasHashCode(hashCode))
					{
						return r;
					}
				}
				return null;
			}

			/// <summary>
			/// Removes the record that holds the item; nothing goes back to a pool here.
			/// </summary>
			public void Remove(string fileName)
			{
				RecordBase r = Find(fileName);
				if (r != null)
				{
					records_.Remove(r);
					Refresh();
				}
			}

			/// <summary>
			/// Drops the records whose files are gone; a pack still to be written is kept.
			/// </summary>
			public void Verify()
			{
				records_.RemoveWhere(r =>
				{
					PreviewPack pack = r as PreviewPack;
					if (pack != null)
					{
						return !pack.flush_ && !ExistsFileInternal(storageIndex_, pack.previewPackFileName_);
					}
					// A record is dropped when any one of its files is gone: if "song_3.awb" is
					// missing, the record of both files goes.
					return Array.Exists(r.FileNames, name => !ExistsFileInternal(storageIndex_, name));
				});
				Refresh();
			}

			public void Reset()
			{
				InitializeField();
			}

			public void AppendDrawableLines(StringBuilder builder)
			{
				// One header line per slot, then one line per record, or one per member for a
				// pack.
				builder.AppendFormat("Storage {0}: {1} bytes", storageIndex_, totalSize_).AppendLine();
				foreach (RecordBase r in records_)
				{
					Record record = r as Record;
					if (record != null)
					{
						builder.AppendFormat("  {0} ver.{1} {2} bytes", record.FileName, record.version_, record.size_).AppendLine();
						continue;
					}
					// Controllers only hold Record or PreviewPack, so anything that is not a
					// Record is a pack.
					PreviewPack pack = (PreviewPack)r;
					foreach (PreviewPack.Contents contents in pack.contentsDict_.Values)
					{
						builder.AppendFormat("  {0}/{1} ver.{2} {3} bytes", pack.previewPackFileName_, contents.fileName_, contents.version_, contents.dataSize_).AppendLine();
					}
				}
			}
		}

		public class RecordManager
		{
			/// <summary>
			/// Records and packs come from these pools and go back through Release.
			/// </summary>
			private ObjectPool<Record> recordPools_; // 0x10
			private ObjectPool<PreviewPack> packPools_; // 0x18
			private HashSet<string> fileNames_; // 0x20
			private RecordController[] controllers_; // 0x28

			public RecordManager(Action<int, PreviewPack> onFlush)
			{
				recordPools_ = new ObjectPool<Record>();
				packPools_ = new ObjectPool<PreviewPack>();
				fileNames_ = new HashSet<string>();
				// One controller per slot, indexed by slot number.
				controllers_ = new RecordController[StorageMaxNumber];
				for (int i = StorageMinIndex; i <= StorageMaxIndex; i++)
				{
					controllers_[i] = new RecordController(i, onFlush);
				}
			}

			public RecordController GetController(int index)
			{
				return controllers_[index];
			}

			public static bool IsInPreviewPack(string fileName)
			{
				// The ordinal comparison keeps culture from changing the answer.
				return fileName.StartsWith(PreviewPack.NameStartWith, StringComparison.Ordinal);
			}

			private RecordBase GetRecordBase(string fileName)
			{
				int index;
				return TryGetIndex(fileName, out index) ? Find(index, fileName) : null;
			}

			public RecordBase Find(int index, string fileName)
			{
				return controllers_[index].Find(fileName);
			}

			/// <summary>
			/// The slot that holds this very file.
			/// </summary>
			protected int FindIndex(string fileName)
			{
				// Matches the exact name: with "song_3.acb" stored, "song_4.acb" gives
				// StorageInvalidIndex here, while TryGetIndex finds the item's slot.
				for (int i = StorageMinIndex; i <= StorageMaxIndex; i++)
				{
					if (controllers_[i].Exists(fileName))
					{
						return i;
					}
				}
				return StorageInvalidIndex;
			}

			private void Release(RecordBase r)
			{
				Record record = r as Record;
				if (record != null)
				{
					recordPools_.Release(record);
				}
				else
				{
					packPools_.Release((PreviewPack)r);
				}
			}

			public void Remove(RecordBase r)
			{
				foreach (RecordController controller in controllers_)
				{
					if (controller.Records.Contains(r))
					{
						// Removal goes through the record's first file name, which is read before
						// Release hands the record back to its pool.
						controller.Remove(r.FileNames[0]);
						Release(r);
						return;
					}
				}
			}

			public void Remove(string[] fileNames)
			{
				foreach (string fileName in fileNames)
				{
					Remove(fileName);
				}
			}

			/// <summary>
			/// A file's record goes with it; a preview member leaves its pack, marked for writing again, and the
			/// last one takes the pack with it.
			/// </summary>
			public void Remove(string fileName)
			{
				// Needs the exact name, so a file of another version is not removed.
				int index = FindIndex(fileName);
				if (index == StorageInvalidIndex)
				{
					return;
				}
				PreviewPack pack = Find(index, fileName) as PreviewPack;
				if (pack != null && pack.contentsNames_.Count > 1)
				{
					pack.Remove(fileName);
					pack.Flush();
					// Added again so the slot's total and names are refreshed after the pack
					// changed.
					controllers_[index].Add(pack);
					return;
				}
				Remove(Find(index, fileName));
			}

			public bool Contains(string fileName)
			{
				return FindIndex(fileName) != StorageInvalidIndex;
			}

			/// <summary>
			/// The slot that holds the file's item, whatever version.
			/// </summary>
			public bool TryGetIndex(string fileName, out int index)
			{
				// Matches by item, so any stored version finds the slot.
				for (index = StorageMinIndex; index <= StorageMaxIndex; index++)
				{
					if (controllers_[index].Find(fileName) != null)
					{
						return true;
					}
				}
				index = StorageInvalidIndex;
				return false;
			}

			public bool HasRecord(int storageIndex)
			{
				return controllers_[storageIndex].Records.Count != 0;
			}

			public int FindIndex(ulong dataSize, int nextIndex = 0)
			{
				// Math.Max turns a negative nextIndex into slot 0, and slots are tried in order:
				// when slot 0 is full, slot 1 comes next.
				for (int i = Math.Max(nextIndex, StorageMinIndex); i <= StorageMaxIndex; i++)
				{
					if (!controllers_[i].IsLimitSizeOver(dataSize))
					{
						return i;
					}
				}
				return StorageInvalidIndex;
			}

			public bool IsLimitSizeOver(int index)
			{
				return controllers_[index].IsLimitSizeOver();
			}

			/// <summary>
			/// A preview member: into the pack that holds its item, else one not full, else a new one named with
			/// the lowest free number, and marked for writing.
			/// </summary>
			public void Add(int index, string fileName, ulong length, ushort ver, byte[] data)
			{
				RecordController controller = controllers_[index];
				PreviewPack pack = controller.Find(fileName) as PreviewPack;
				if (pack == null)
				{
					pack = controller.Records.OfType<PreviewPack>().FirstOrDefault(p => !p.IsLimitOver());
				}
				// Uses the lowest number that no pack in the slot has: with packs 0 and 2 present
				// and both full, a new pack 1 named "PreviewPackage1" is made.
				for (int number = 0; pack == null; number++)
				{
					if (!controller.Records.OfType<PreviewPack>().Any(p => p.refIndex_ == number))
					{
						pack = packPools_.Get();
						pack.refIndex_ = number;
						pack.previewPackFileName_ = string.Format(PreviewPack.NameFormat, number);
					}
				}
				// A member of the same item, whatever its version, is replaced in place rather
				// than taking a second place.
				if (pack.HasHashCode(GetRecordName(fileName).GetHashCode()))
				{
					pack.Overwrite(fileName, length, ver);
				}
				else
				{
					pack.Add(fileName, length, ver);
				}
				pack.Copy(fileName, data);
				pack.Flush();
				// Adds a new pack to the slot, or refreshes the total for a pack the slot already
				// holds.
				controller.Add(pack);
			}

			/// <summary>
			/// Another version overwrites the item's record; the same version adds the file to it.
			/// </summary>
			public void Add(int index, string fileName, ulong length, ushort ver)
			{
				Record record = controllers_[index].Find(fileName) as Record;
				if (record == null)
				{
					record = recordPools_.Get();
					// The record's name and hash come from the item, so every version of that item
					// finds this record.
					record.FileName = GetRecordName(fileName);
					record.Add(fileName, length, ver);
				}
				else if (record.GetVersion(fileName) != ver)
				{
					record.Overwrite(fileName, length, ver);
				}
				else
				{
					record.Add(fileName, length, ver);
				}
				controllers_[index].Add(record);
			}

			public void ReleaseAll()
			{
				// Each record goes back to its pool before the controller's sets are replaced.
				foreach (RecordController controller in controllers_)
				{
					foreach (RecordBase r in controller.Records)
					{
						Release(r);
					}
					controller.Reset();
				}
			}

			public void Reset()
			{
				foreach (RecordController controller in controllers_)
				{
					controller.Reset();
				}
			}

			public void FlushAll()
			{
				foreach (RecordController controller in controllers_)
				{
					controller.FlushAll();
				}
			}

			public void AppendDrawableLines(StringBuilder builder)
			{
				foreach (RecordController controller in controllers_)
				{
					if (controller.Records.Count != 0)
					{
						controller.AppendDrawableLines(builder);
					}
				}
			}
		}

		/// <summary>
		/// Names for the native result codes; the Result constants above carry the same values.
		/// </summary>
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
			FailedUnmountedAvaliableReferenceCount = 12,
			NotMounted = 13
		}

		/// <summary>
		/// The native entry points; each int they return is a Result code.
		/// </summary>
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

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_TryGetStorageList")]
			internal static extern bool TryGetStorageList(ref StorageListInformation info);

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_Exists")]
			internal static extern int Exists(int storageIndex);

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_Delete")]
			internal static extern int Delete(int storageIndex);

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_DeleteAll")]
			internal static extern unsafe int DeleteAll(int* pDeleteCount);

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_ExistsFile")]
			internal static extern unsafe int ExistsFile(int storageIndex, string path, long* pFileSize);

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_WriteFile")]
			internal static extern int WriteFile(int storageIndex, string path, IntPtr pData, int size);

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_ReadFile")]
			internal static extern unsafe int ReadFile(int storageIndex, string path, IntPtr pData, long* pFileSize);

			[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CacheStorage_DeleteFile")]
			internal static extern int DeleteFile(int storageIndex, string path);
		}
	}
}
