using System;
using System.Net;
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

// IndexModel looks for the proxy of an index whose configuration has no WebProxySet by sending a request to an
// outside host; in the tests the default proxy points at a closed port of this machine, so that request goes nowhere.
static class NoOutsideHost
{
    [ModuleInitializer]
    internal static void PointTheDefaultProxyAtThisMachine()
    {
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9", true);
    }
}
