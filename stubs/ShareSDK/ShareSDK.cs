// Stand-in for ShareSDK: it shares the content it is given, here by keeping it, and answers through
// shareHandler: a success with the content, or a failure when the image to share is missing.
using System.Collections;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum ResponseState { Begin, Success, Fail, Cancel }
    public enum PlatformType { SystemShare = 0 }
    public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

    public class ShareContent
    {
        public Hashtable content = new Hashtable();
        public void SetText(string text) { content["text"] = text; }
        public void SetImagePath(string path) { content["imagePath"] = path; }
    }

    public class ShareSDK : MonoBehaviour
    {
        public EventHandler shareHandler;
        public Hashtable lastShared;
        int reqID;

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            ++reqID;
            if (!File.Exists((string)content.content["imagePath"]))
            {
                shareHandler?.Invoke(reqID, ResponseState.Fail, platform, new Hashtable { { "error_code", 1 }, { "error_msg", "no image" } });
                return reqID;
            }
            lastShared = content.content;
            shareHandler?.Invoke(reqID, ResponseState.Success, platform, content.content);
            return reqID;
        }
    }

    public static class MiniJSON
    {
        public static string jsonEncode(object json) { return JsonSerializer.Serialize(json); }
    }
}
