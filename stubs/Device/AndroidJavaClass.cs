// Stand-in for UnityEngine.AndroidJavaClass: a Java class of the device stand-in (see AndroidJavaObject).
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
