/*
 * Tracks indexing failures in two static counters and, once a count reaches its limit, throws a
 * ZallavioFatalException. The exception's message comes from the assembly's resources, with the
 * count appended. Each path flags the thrown exception with which threshold was passed, and resets
 * its own counter before throwing. Instances only carry a Configuration, which GetConfiguration
 * returns.
 */
using System;
using System.Resources;

namespace Zallavio.SearchEngine.Utils
{
  /// <summary>
  /// Exception thrown when indexing process exceeds given thresholds
  /// (e.g page or file size)
  /// </summary>
  abstract class CountedException : ApplicationException
  {
    public Zallavio.SearchEngine.Configuration GetConfiguration()
    {
      return configuration;
    }

    public CountedException(Zallavio.SearchEngine.Configuration configuration)
    {
      this.configuration = configuration;
    }

    private Zallavio.SearchEngine.Configuration configuration;

    /// <summary>
    /// Both counters are static, so every caller in the process shares them and they outlive any
    /// single instance.
    /// </summary>
    private static int dbThresholdCount = 0;
    internal static int readerThresholdCount = 0;

    /// <summary>
    /// Handles thrown exceptions that are related to page extraction
    /// </summary>
    internal static void ThrowDbThresholdException(Exception e, Zallavio.SearchEngine.Configuration configuration)
    {
      dbThresholdCount++;
      if (dbThresholdCount >= 0)
      {
        System.Resources.ResourceManager rm = new System.Resources.ResourceManager("Zallavio.SearchEngine.ZallavioSearchEngine", System.Reflection.Assembly.GetExecutingAssembly());
        string message = rm.GetString("exceededPageIOExceptionCountMsg");
        message += (" " + dbThresholdCount.ToString());
        dbThresholdCount = 0;
        Zallavio.SearchEngine.ZallavioFatalException ke = new Zallavio.SearchEngine.ZallavioFatalException(message, e);
        ke.CausedByThresholdDBPassed = true;
        throw ke;
      }
    }

    /// <summary>
    /// Handles thrown exceptions that are related to page extraction
    /// </summary>
    internal static void incrementCountReader(Exception e, Zallavio.SearchEngine.Configuration configuration)
    {
      readerThresholdCount++;
      // With ReaderExceptionsThreshold 3, the first two calls only increment the counter; the
      // third builds a message ending in " 3" and throws.
      if (readerThresholdCount >= configuration.ReaderExceptionsThreshold)
      {
        System.Resources.ResourceManager rm = new System.Resources.ResourceManager("Zallavio.SearchEngine.ZallavioSearchEngine", System.Reflection.Assembly.GetExecutingAssembly());
        string message = rm.GetString("exceededTheLoadPageIOExceptionCountMsg");
        message += (" " + readerThresholdCount.ToString());
        // The counter is reset before the throw so that counting restarts from zero after the
        // fatal exception.
        readerThresholdCount = 0;
        Zallavio.SearchEngine.ZallavioFatalException ke = new Zallavio.SearchEngine.ZallavioFatalException(message, e);
        ke.CausedByThresholdReaderPassed = true;
        throw ke;
      }
    }
  }
}
