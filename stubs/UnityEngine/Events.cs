// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new();

        // A copy for Instantiate: listeners on objects of the copied hierarchy are pointed at their copies.
        internal UnityEventBase Copy(Func<object, object> remap)
        {
            var e = (UnityEventBase)MemberwiseClone();
            e.calls = calls.ConvertAll(d => d.Target is Object o && !ReferenceEquals(remap(o), o) ? Delegate.CreateDelegate(d.GetType(), remap(o), d.Method) : d);
            return e;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction a in calls.ToArray()) a();
        }
    }
}
