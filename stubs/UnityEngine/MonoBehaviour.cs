// Stand-in for Unity's MonoBehaviour and its coroutines, yield instructions and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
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

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> waiting;
        internal bool endOfFrame;
        internal int frame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // There is no check for an inactive GameObject, so the coroutine starts anyway,
            // whereas Unity refuses, logs an error and starts nothing.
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
            return StartCoroutine(routine);
        }
        public void StopCoroutine(Coroutine routine) { routine.done = true; coroutines.Remove(routine); }
        public void StopAllCoroutines() { foreach (Coroutine co in coroutines) co.done = true; coroutines.Clear(); }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, time = Time.time + time });
        }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
    }
}
