/*
 * Declares a partial class holding many per-instance state fields (tables, diagnostic lists,
 * counters and flags) plus a few static fields shared across instances. A static accessor creates
 * one default instance with a null constructor argument on first use and returns that same object
 * afterwards.
 */
using System.Collections;
using CacheTables;
using Labels;

namespace FontEncoding;

internal partial class CMapCache
{
	private NumberedLabel[] rules;

	private Tables2.IntegerMap sourceStart;

	private Tables2.IntegerMap charMapper;

	private LookupTable leftNode;

	private LookupTable rightNode;

	private LookupTable cache2;

	private LookupTable childNode;

	private ResultLists.ResultList lastDiagnostic;

	private LookupTable firstNode;

	private LookupTable previousNode;

	private LookupTable nextNode;

	private string sessionId;

	private int lineNumber;

	private int columnNumber;

	private int depth;

	private int retryCount;

	private int errorCount;

	private int warningCount;

	private bool isClosed;

	private bool isDisposed;

	private bool isReadOnly;

	private bool isStrict;

	private bool isLocked;

	private aj6xFv3oJiGSxMpteWH.ErrorCode errorCode;

	private LookupTable rootNode;

	private ResultLists.ResultList startDiagnostic;

	private ResultLists.ResultList endDiagnostic;

	private bool hasPendingErrors;

	private bool hasFatalError;

	private bool isPrepared;

	private bool isCompleted;

	private bool isCancelled;

	private bool isSuspended;

	private rDU01i3m1uEoBmMegpe.ScanMode scanMode;

	private bool isIdentity;

	private bool isEmpty;

	private ResultLists.ResultList currentDiagnostic;

	private string fileName;

	private bool hasHeader;

	private bool isEncrypted;

	private bool isCompressed;

	private bool isSigned;

	private string userName;

	private string contentType;

	private bool isExpired;

	private bool isRevoked;

	private bool isSuppressed;

	private Buffers2.SlotTable headerConfig;

	private Buffers2.SlotTable footerConfig;

	/// <summary>
	/// Static, so this array, the loader, the hashtable and the stamp below are shared by every
	/// instance, the default one included.
	/// </summary>
	private static Items.CacheEntry[] cachedEntries;

	private static RecentItemCache.ResourceCache builtinLoader;

	private static Hashtable cache;

	private static string buildStamp;

	/// <summary>
	/// Stays null until the first call to get_Instance fills it.
	/// </summary>
	private static CMapCache defaultInstance;

	private Caching.MruCache context;

	internal static CMapCache get_Instance()
	{
		// The assignment expression stores the new instance and also yields it, so the first
		// caller and every later caller get the same object.
		return defaultInstance ?? (defaultInstance = new CMapCache(null));
	}
}
