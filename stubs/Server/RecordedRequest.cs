// Stand-in for the game's server: one request as the server received it.
namespace GameServerStandIn
{
    public class RecordedRequest
    {
        public string Path { get; }
        public string Body { get; }

        public RecordedRequest(string path, string body)
        {
            Path = path;
            Body = body;
        }
    }
}
