// Starts the app on the stand-in phone against the stand-in backend; see README.
using System.Threading.Tasks;
using CustomerApi;

namespace Example
{
    public static class Program
    {
        public static async Task Main()
        {
            var phone = await PlatformHead.StartAsync();
            PlatformHead.LoadApplication(phone);
            phone.RunConsole();
            await CustomerApiServer.StopAsync();
        }
    }
}
