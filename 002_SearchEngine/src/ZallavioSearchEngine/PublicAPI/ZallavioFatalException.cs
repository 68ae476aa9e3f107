namespace Zallavio.SearchEngine
{
  using System;

  /// <summary>
  /// Exception contains the root details of the error, plus details as to whether
  /// the exception was caused by thresholds being passed. In such a case the user
  /// may choose to take different post-processing action based on the error (for example
  /// choosing to keep an index that is incomplete rather than delete it).
  /// </summary>
  public class ZallavioFatalException : ApplicationException
  {
    public bool CausedByThresholdDBPassed, CausedByThresholdReaderPassed;
    /// <param name="message">The exception message.</param>
    /// <param name="innerException">The inner exception that caused the fatal exception</param>
    public ZallavioFatalException(string message, Exception innerException)
      : base(message, innerException)
    {
      CausedByThresholdDBPassed = false;
      CausedByThresholdReaderPassed = false;
    }

    /// <summary>
    /// Gets the exception message
    /// </summary>
    public override string Message
    {
      get
      {
        return base.Message;
      }
    }
  }
}
