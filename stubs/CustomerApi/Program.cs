// Stand-in backend: runs the in-memory server alone, e.g.
//   dotnet run --project stubs/CustomerApi -- http://127.0.0.1:5080
using System.Threading.Tasks;

namespace CustomerApi
{
    public static class Program
    {
        public static Task Main(string[] args) => CustomerApiServer.RunAsync(args);
    }
}
