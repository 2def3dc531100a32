// Stand-in for UnityHTTP's request logging flags (HTTP.Request).
namespace HTTP
{
    public class Request
    {
        public static bool LogAllRequests;
        public static bool VerboseLogging;
    }
}
