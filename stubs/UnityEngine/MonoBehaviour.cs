// Stand-in for UnityEngine.MonoBehaviour, Coroutine and WaitForSeconds (Unity engine), for running the game's scripts outside Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartRoutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.Method(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
                return null;
            }
            return Engine.StartRoutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopRoutines(r => r.owner == this && r.name == methodName);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, at = Time.time + time });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.owner == this && i.name == methodName);
        }
    }

    public sealed class Coroutine
    {
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    internal class Routine
    {
        public MonoBehaviour owner;
        public string name;
        public Stack<IEnumerator> stack = new Stack<IEnumerator>();
        public Coroutine handle = new Coroutine();
        public object wait;
        public float resumeAt;
        public int steppedFrame = -1;

        public bool Ready()
        {
            if (wait is WaitForSeconds)
            {
                return Time.time >= resumeAt;
            }
            if (wait is Coroutine)
            {
                return ((Coroutine)wait).done;
            }
            // A yielded WWW makes this check block the thread, up to 35 seconds, until the request
            // ends, and the routine then counts as ready. In Unity, the yield waits over frames
            // without blocking.
            if (wait is WWW)
            {
                ((WWW)wait).WaitDone();
            }
            return true;
        }

        public void Step()
        {
            steppedFrame = Time.frameCount;
            while (!handle.done)
            {
                IEnumerator e = stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    handle.done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    handle.done = stack.Count == 0;
                    continue;
                }
                wait = e.Current;
                if (wait is IEnumerator)
                {
                    stack.Push((IEnumerator)wait);
                    continue;
                }
                if (wait is Coroutine && ((Coroutine)wait).done)
                {
                    continue; // as Unity does, a coroutine that already ended is not waited for
                }
                if (wait is WaitForSeconds)
                {
                    resumeAt = Time.time + ((WaitForSeconds)wait).seconds;
                }
                return;
            }
        }
    }
}
