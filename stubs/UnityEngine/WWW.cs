// Stand-in for Unity's WWW: a real HTTP GET, off the main thread, through Player's URL mapping.
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<string> request;

        public WWW(string url)
        {
            request = client.GetStringAsync(Player.Map(url));
        }

        public override bool keepWaiting { get { return !request.IsCompleted; } }
        public string text { get { return request.IsCompletedSuccessfully ? request.Result : ""; } }
    }
}
