// Stand-in for Unity's MonoBehaviour and its coroutines, yield instructions and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class WaitUntil : CustomYieldInstruction
    {
        Func<bool> f;
        public WaitUntil(Func<bool> f) { this.f = f; }
        public override bool keepWaiting { get { return !f(); } }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> waiting;
        internal bool endOfFrame;
        internal int frame;
        internal bool done;
        internal string methodName;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            coroutines.Add(co);
            Engine.Step(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? new object[0] : new object[] { value });
            Coroutine co = StartCoroutine(routine);
            co.methodName = methodName;
            return co;
        }
        public void StopCoroutine(Coroutine co) { if (co != null) co.done = true; }
        public void StopCoroutine(string methodName) { foreach (var co in coroutines) if (co.methodName == methodName) co.done = true; }
        public void StopAllCoroutines() { foreach (var co in coroutines) co.done = true; }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, time = Time.time + time });
        }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, time = Time.time + time, repeat = repeatRate });
        }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
        public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => i.owner == this && i.method == methodName); }
    }
}
