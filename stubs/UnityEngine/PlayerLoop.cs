// Stand-in for the Unity engine's frame loop and coroutine scheduler: PlayerLoop, Coroutine and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object waitFor;
        float resumeAt;
        int steppedFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Ready
        {
            get
            {
                if (done || steppedFrame == Time.frameCount) return false;
                if (waitFor is WaitForSeconds) return Time.time >= resumeAt;
                if (waitFor is WWW) return ((WWW)waitFor).isDone;
                if (waitFor is Coroutine) return ((Coroutine)waitFor).done;
                return true;
            }
        }

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            try
            {
                if (!routine.MoveNext()) { done = true; return; }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
                return;
            }
            waitFor = routine.Current;
            if (waitFor is IEnumerator) waitFor = owner.StartCoroutine((IEnumerator)waitFor);
            if (waitFor is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)waitFor).seconds;
        }
    }

    public static class PlayerLoop
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool buildingAsset;

        public static List<GameObject> Objects { get { return objects.ToList(); } }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.live && b.enabled && b.gameObject.activeInHierarchy; }

        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour b in all)
                if (!b.started && Live(b)) { b.started = true; b.Call("Start"); }
            foreach (MonoBehaviour b in all)
                if (b.started && Live(b)) b.Call("Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready) c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in all)
                if (b.started && Live(b)) b.Call("LateUpdate");
            GUIHost.Begin();
            foreach (MonoBehaviour b in all)
                if (b.started && Live(b)) b.Call("OnGUI");
            GUIHost.End();
            Input.EndFrame();
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) Object.Destroy(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            Time.Reset();
            Input.Reset();
            GUIHost.Reset();
            Resources.Forget();
            PlayerPrefs.Forget();
        }
    }
}
