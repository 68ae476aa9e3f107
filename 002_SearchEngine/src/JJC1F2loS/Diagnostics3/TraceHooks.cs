namespace Diagnostics3 {

  /// <summary>
  /// Empty trace hooks.
  /// </summary>
  internal class TraceHooks {
    internal static void TraceMarker(string message) {}
    internal static void TraceStart() {}
    internal static void TraceEnd() {}
  }
}
