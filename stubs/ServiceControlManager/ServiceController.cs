// STAND-IN for the Windows service control manager, a host this machine lacks.
// Mono's System.ServiceProcess.ServiceController throws NotImplementedException for every member, and the
// Windows Service screen (Content.WindowsService.WindowsService) builds one in its constructor. This class of the
// same name, in the screen's own namespace, takes its place there: each named service is taken as installed and
// Stopped; Start and Stop just set its status for this process. No service is run.
using System.Collections.Generic;
using System.ServiceProcess;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.WindowsService
{
    public class ServiceController
    {
        private static readonly Dictionary<string, ServiceControllerStatus> services = new Dictionary<string, ServiceControllerStatus>();

        public string ServiceName { get; set; }

        public ServiceControllerStatus Status
        {
            get
            {
                lock (services)
                {
                    ServiceControllerStatus status;
                    return services.TryGetValue(ServiceName, out status) ? status : ServiceControllerStatus.Stopped;
                }
            }
        }

        public void Refresh()
        {
        }

        public void Start()
        {
            lock (services)
                services[ServiceName] = ServiceControllerStatus.Running;
        }

        public void Stop()
        {
            lock (services)
                services[ServiceName] = ServiceControllerStatus.Stopped;
        }
    }
}
