// Stand-in for UnityEngine's AndroidJavaClass/AndroidJavaObject (no Android here): only the activity's intent, whose "notifData" extra the host sets.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal AndroidJavaObject() { }

        public FieldType GetStatic<FieldType>(string fieldName) => (FieldType)(object)new AndroidJavaObject();

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            if (methodName == "getStringExtra")
                return (ReturnType)(object)("notifData".Equals(args[0]) ? AndroidJavaClass.IntentNotifData : null);
            // Any other method returns a new empty object instead of calling into Java, as Unity
            // does.
            return (ReturnType)(object)new AndroidJavaObject();
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "removeExtra" && "notifData".Equals(args[0]))
                AndroidJavaClass.IntentNotifData = null;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public static string IntentNotifData;

        public AndroidJavaClass(string className) { }
    }
}
