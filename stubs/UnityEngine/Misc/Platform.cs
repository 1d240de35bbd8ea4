// Stand-in for Unity's platform helpers: the Java bridge and vibration only write to the console,
// TextEditor keeps its text (there is no clipboard).
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string _className;
        public AndroidJavaObject(string className, params object[] args) { _className = className; }

        public void Call(string methodName, params object[] args) { Debug.Log("AndroidJavaObject " + _className + "." + methodName); }
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
        public T GetStatic<T>(string fieldName) { Debug.Log("AndroidJavaObject " + _className + "." + fieldName); return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
    }

    public class TextEditor
    {
        public string text = "";
        public void SelectAll() { }
        public void Copy() { }
    }
}
