// PLACEHOLDER (issue 4): compile-only stand-in for ShareSDK; every member throws.
using System.Collections;

namespace cn.sharesdk.unity3d
{
    public enum ResponseState { Begin, Success, Fail, Cancel }
    public enum PlatformType { Unknown }
    public static class MiniJSON
    {
        public static string jsonEncode(object json) { throw new System.NotImplementedException(); }
    }
}
