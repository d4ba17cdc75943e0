// Stand-in for Unity's Android bridge. There is no Java here: a call is logged and kept in Player.androidCalls.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected string className;
        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaObject " + className + "." + methodName);
            Player.androidCalls.Add(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject(className + "." + fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
