// Stand-in for UnityEngine.MonoBehaviour: scripts, their coroutines and Invoke. The engine finds the
// messages (Awake, Start, Update, OnClick...) by name, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Begin(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName);
            object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
            return Begin((IEnumerator)method.Invoke(this, args), methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(routine, methodName);
            coroutines.Add(coroutine);
            coroutine.Step(this);
            return coroutine;
        }

        /// <summary>
        /// Stops only the coroutines started by that method name.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.methodName == methodName)
                    c.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines)
                c.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// A running coroutine: a stack of enumerators and what its last yield waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly string methodName;
        internal bool done;
        float resumeTime = -1;
        object waitFor;
        int lastFrame = -1;

        internal Coroutine(IEnumerator routine, string methodName)
        {
            stack.Push(routine);
            this.methodName = methodName;
        }

        internal bool Due
        {
            get
            {
                if (done || lastFrame == Time.frameCount)
                    return false;
                Coroutine other = waitFor as Coroutine;
                if (other != null)
                    return other.done;
                AsyncOperation op = waitFor as AsyncOperation;
                if (op != null)
                    return op.isDone;
                return Time.time >= resumeTime;
            }
        }

        internal void Step(MonoBehaviour owner)
        {
            lastFrame = Time.frameCount;
            waitFor = null;
            resumeTime = -1;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    done = true;
                    Engine.LogException(e, owner);
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                        done = true;
                    continue;
                }
                object current = top.Current;
                WaitForSeconds wait = current as WaitForSeconds;
                IEnumerator nested = current as IEnumerator;
                if (wait != null)
                    resumeTime = Time.time + wait.seconds;
                else if (nested != null)
                {
                    stack.Push(nested);
                    continue;
                }
                else
                    waitFor = current;
                return;
            }
        }
    }
}
