// Stand-in for the Unity engine, not part of the game: coroutines and what they can yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    /// <summary>
    /// A routine run up to its first yield when started, then resumed by the frame loop once what
    /// it yielded is over; a yielded IEnumerator runs nested in it.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        Func<bool> ready;
        int frame;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
            Advance();
        }

        internal void Tick()
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                finished = true;
            }
            if (!finished && frame < Engine.frame && ready())
            {
                Advance();
            }
        }

        void Advance()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                frame = Engine.frame;
                switch (top.Current)
                {
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case WaitForSeconds wait:
                        float end = Time.time + wait.seconds;
                        ready = () => Time.time >= end;
                        return;
                    case Coroutine other:
                        ready = () => other.finished;
                        return;
                    default:
                        ready = () => true;
                        return;
                }
            }
            finished = true;
        }
    }
}
