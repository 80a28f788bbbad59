// Stand-in for the engine's MonoBehaviour, coroutines and their yield instructions. Plain: Host runs
// what is started here, frame by frame.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        internal bool awoken;
        [NonSerialized]
        internal bool isOn;
        [NonSerialized]
        internal bool started;

        /// <summary>
        /// Runs the routine at once up to its first yield; Host resumes it in later frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                coroutine.done = true;
                return coroutine;
            }
            Host.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in Host.coroutines)
            {
                if (coroutine.owner == this)
                {
                    coroutine.done = true;
                }
            }
        }

        /// <summary>
        /// Calls the named method of this behaviour, private ones too, after delay seconds of game time.
        /// </summary>
        public void Invoke(string methodName, float delay)
        {
            Host.invokes.Add(new Host.PendingInvoke { owner = this, method = methodName, due = Time.time + delay });
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        int resumeFrame;
        float resumeTime;
        Coroutine waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready
        {
            get { return !done && Time.frameCount >= resumeFrame && Time.time >= resumeTime && (waitingOn == null || waitingOn.done); }
        }

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                Host.Report(e);
                return;
            }
            object yielded = routine.Current;
            resumeFrame = Time.frameCount + 1;
            waitingOn = yielded as Coroutine;
            resumeTime = yielded is WaitForSeconds ? Time.time + ((WaitForSeconds)yielded).seconds : 0f;
        }
    }
}
