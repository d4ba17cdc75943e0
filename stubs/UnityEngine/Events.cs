// Stand-in for UnityEngine.Events. Runtime listeners are delegates; the listeners a scene binds in the editor
// (a target object and a method name, with an optional fixed argument) are added by the host with Bind and
// point at the copies when the object is instantiated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        List<(Object target, string method, object argument)> persistent = new List<(Object, string, object)>();

        public void Bind(Object target, string method, object argument = null) { persistent.Add((target, method, argument)); }

        internal UnityEventBase CloneWith(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.persistent = persistent.Select(p => (remap(p.target), p.method, p.argument)).ToList();
            copy.Reset();
            return copy;
        }

        protected abstract void Reset();

        protected void InvokePersistent(object dynamicArgument)
        {
            foreach (var p in persistent.ToArray())
                if (p.target) Lifecycle.Call((Component)p.target, p.method, p.argument ?? dynamicArgument);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        protected override void Reset() { calls = new List<UnityAction>(); }
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var c in calls.ToArray()) c();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        protected override void Reset() { }
        public void Invoke(T0 arg0) { InvokePersistent(arg0); }
    }
}
