// Stand-in for the Android side (AndroidJavaObject/AndroidJavaClass): nothing is called, each static call is printed and recorded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string m_Name;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_Name = className;
        }

        // Object fields give a placeholder named "Class.field"; other types their default.
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(m_Name + "." + fieldName);
            }
            return default;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            string line = m_Name + "." + methodName + "(" + string.Join(", ", (args ?? Array.Empty<object>()).Select(a => a?.ToString() ?? "null")) + ")";
            Console.WriteLine("[Android] " + line);
            AndroidJavaClass.Calls.Add(line);
        }

        public override string ToString() => m_Name;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        // Stand-in record: one line per CallStatic, "Class.Method(arg, ...)".
        public static List<string> Calls { get; } = new List<string>();

        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
