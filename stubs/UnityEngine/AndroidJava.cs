// Part of the Unity engine stand-in: AndroidJavaObject and AndroidJavaClass. The player is never Android, so, as in a
// desktop Unity player, making one fails (callers guard with Application.platform or catch).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new Exception("AndroidJavaObject is only supported on Android: " + className);
        }

        public T GetStatic<T>(string fieldName) { throw new Exception("not on Android"); }
        public void CallStatic(string methodName, params object[] args) { throw new Exception("not on Android"); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
