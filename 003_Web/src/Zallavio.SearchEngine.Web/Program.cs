/*
 * Starts an ASP.NET Core host that serves attribute-routed controllers, with JSON handled by
 * Newtonsoft.Json instead of the default serializer.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace Zallavio.SearchEngine.Web
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.AddControllers().AddNewtonsoftJson();
            var app = builder.Build();
            app.MapControllers();
            app.Run();
        }
    }
}
