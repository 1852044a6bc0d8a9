// Stand-in for the engine's event types (written for this project, not Unity's code).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_Calls;

        private List<PersistentCall> Persistent => m_PersistentCalls ??= new List<PersistentCall>();
        private protected List<Delegate> Calls => m_Calls ??= new List<Delegate>();

        public int GetPersistentEventCount()
        {
            return Persistent.Count;
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        internal void AddPersistent(Delegate call)
        {
            if (!(call?.Target is Object target))
            {
                throw new ArgumentException("A persistent listener must be a method of a UnityEngine.Object.");
            }
            Persistent.Add(new PersistentCall { target = target, methodName = call.Method.Name });
        }

        private protected void InvokeAll(object[] args, Action<Delegate> run)
        {
            foreach (var p in Persistent.ToArray())
            {
                if (p.target == null)
                {
                    continue;
                }
                // Every listener, persistent or runtime, runs in its own try block, and an
                // exception is passed to Engine.ReportException before the next listener runs.
                // Unity's event does not catch, so there a throwing listener ends the call and the
                // listeners after it never run.
                try
                {
                    // The method is matched by name and parameter count only, trying the event's
                    // argument count first and then no arguments. Unity's persistent calls instead
                    // keep an argument mode and types, so this stub can pick a different overload
                    // than Unity would.
                    var m = Find(p.target.GetType(), p.methodName, args.Length) ?? Find(p.target.GetType(), p.methodName, 0);
                    if (m == null)
                    {
                        throw new MissingMethodException(p.target.GetType().Name, p.methodName);
                    }
                    m.Invoke(p.target, m.GetParameters().Length == 0 ? null : args);
                }
                catch (TargetInvocationException e)
                {
                    Engine.ReportException(e.InnerException ?? e);
                }
                catch (Exception e)
                {
                    Engine.ReportException(e);
                }
            }
            foreach (var d in Calls.ToArray())
            {
                try
                {
                    run(d);
                }
                catch (Exception e)
                {
                    Engine.ReportException(e);
                }
            }
        }

        private static MethodInfo Find(Type type, string name, int count)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == count)
                    {
                        return m;
                    }
                }
            }
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        public void Invoke()
        {
            InvokeAll(Array.Empty<object>(), d => ((UnityAction)d)());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
        }
    }
}

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEventBase unityEvent, UnityAction call)
        {
            unityEvent.AddPersistent(call);
        }

        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call)
        {
            unityEvent.AddPersistent(call);
        }
    }
}
