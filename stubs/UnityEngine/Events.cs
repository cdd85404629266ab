// Stand-in for Unity's UnityEvent: persistent calls (wired by a scene, cloned and remapped by Instantiate) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // One scene-wired call: plain serialized data, so Instantiate copies it and remaps target to the clone.
    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        // Runtime listeners are not serialized: a clone starts with none, as in Unity.
        [NonSerialized] private List<Delegate> m_Calls;

        private List<Delegate> Calls => m_Calls ??= new List<Delegate>();

        // Host API: what a scene's inspector wiring does. The method is found by reflection on Invoke.
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            (m_PersistentCalls ??= new List<PersistentCall>()).Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void AddCall(Delegate d)
        {
            if (d != null)
            {
                Calls.Add(d);
            }
        }

        /// <summary>
        /// List.Remove drops only the first equal delegate, so a listener added twice is still
        /// called once afterwards; Unity's RemoveListener removes every registration of that target
        /// and method.
        /// </summary>
        protected void RemoveCall(Delegate d) => Calls.Remove(d);

        // Persistent calls first, then runtime listeners (a snapshot, so listeners may change the list).
        protected void InvokeAll(bool hasArg, object arg, Action<Delegate> runtime)
        {
            if (m_PersistentCalls != null)
            {
                foreach (var call in m_PersistentCalls.ToArray())
                {
                    if (call == null || call.target == null || string.IsNullOrEmpty(call.methodName))
                    {
                        continue;
                    }
                    if (!Resolve(call, hasArg, arg, out MethodInfo method, out object[] args))
                    {
                        Debug.LogError("UnityEvent: no method " + call.methodName + " fitting the call on " + call.target.GetType().Name);
                        continue;
                    }
                    try
                    {
                        method.Invoke(call.target, args);
                    }
                    catch (TargetInvocationException e) when (e.InnerException != null)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
            foreach (var d in Calls.ToArray())
            {
                runtime(d);
            }
        }

        // The call's own argument if given, else the event's argument for a one-parameter method, else no argument.
        private static bool Resolve(PersistentCall call, bool hasArg, object arg, out MethodInfo method, out object[] args)
        {
            var candidates = new List<MethodInfo>();
            for (var t = call.target.GetType(); t != null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == call.methodName && !m.ContainsGenericParameters)
                    {
                        candidates.Add(m);
                    }
                }
            }
            // Unity stores each persistent call's mode and argument type with it; here the method
            // is chosen at every Invoke by name, trying one-parameter overloads with the value
            // converted (an int argument 2 fits a float parameter as 2f), then a parameterless
            // one.
            if (call.argument != null || hasArg)
            {
                object value = call.argument != null ? call.argument : arg;
                foreach (var m in candidates)
                {
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && TryConvert(ps[0].ParameterType, value, out object converted))
                    {
                        method = m;
                        args = new[] { converted };
                        return true;
                    }
                }
            }
            method = call.argument == null ? candidates.Find(m => m.GetParameters().Length == 0) : null;
            args = Array.Empty<object>();
            return method != null;
        }

        private static bool TryConvert(Type type, object value, out object result)
        {
            result = value;
            if (value == null)
            {
                return !type.IsValueType;
            }
            if (type.IsInstanceOfType(value))
            {
                return true;
            }
            try
            {
                result = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeAll(false, null, d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        /// <summary>
        /// Unlike Unity's UnityEvent&lt;T0&gt;, this one has no RemoveListener, and neither event
        /// class here has RemoveAllListeners.
        /// </summary>
        public void Invoke(T0 arg0) => InvokeAll(true, arg0, d => ((UnityAction<T0>)d)(arg0));
    }
}
