// Stand-in for the Unity engine: the frame loop that a host or a test drives in place of the
// engine's player, with coroutines and the records of what the app asked the device to do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double clock;
        static bool inFrame;

        public static float FrameStep = 0.05f;
        public static string SceneRequested;
        public static List<string> OpenedUrls = new List<string>();
        public static List<string> SoundsPlayed = new List<string>();
        public static int Vibrations;
        // Textures made and not yet destroyed.
        public static int LiveTextures;
        public static string[] CameraImages = new string[0];
        public static string PersistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "persistent");

        public static float time
        {
            get { return (float)clock; }
        }

        public static int frameCount { get; private set; }

        // The frame now running, or for code run between frames, the one before the next.
        internal static int currentFrame
        {
            get { return inFrame ? frameCount : frameCount - 1; }
        }

        public static void RunFrame()
        {
            inFrame = true;
            try
            {
                // An exception from Start, Update or a coroutine ends the frame here, where Unity
                // logs it and goes on with the other scripts.
                Step();
            }
            finally
            {
                inFrame = false;
                // Each frame adds exactly FrameStep seconds, unlike Unity, whose time follows the
                // real time between frames.
                clock += FrameStep;
                frameCount++;
            }
        }

        static void Step()
        {
            MonoBehaviour[] current = behaviours.ToArray();
            foreach (MonoBehaviour behaviour in current)
            {
                if (!behaviour.started && behaviour.enabled)
                {
                    behaviour.started = true;
                    if (Call(behaviour, "Start") is IEnumerator routine)
                    {
                        StartCoroutine(routine);
                    }
                }
            }
            foreach (MonoBehaviour behaviour in current)
            {
                if (behaviour.started && behaviour.enabled)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && coroutine.IsDue())
                {
                    Advance(coroutine);
                }
            }
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                RunFrame();
            }
        }

        public static bool Settle(int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames && coroutines.Count > 0; i++)
            {
                if (WWW.inFlight > 0)
                {
                    Thread.Sleep(5);
                }
                RunFrame();
            }
            return coroutines.Count == 0;
        }

        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            clock = 0;
            frameCount = 0;
            SceneRequested = null;
            OpenedUrls.Clear();
            SoundsPlayed.Clear();
            Vibrations = 0;
            Camera.mainCamera = null;
            EventSystems.EventSystem.instance = null;
        }

        internal static Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        // Runs the routine (and the routines it yields) up to the next thing it waits for.
        static void Advance(Coroutine coroutine)
        {
            try
            {
                while (coroutine.stack.Count > 0)
                {
                    IEnumerator top = coroutine.stack.Peek();
                    if (!top.MoveNext())
                    {
                        coroutine.stack.Pop();
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        coroutine.stack.Push(nested);
                        continue;
                    }
                    coroutine.Wait(top.Current);
                    return;
                }
            }
            catch
            {
                coroutine.stack.Clear();
                throw;
            }
            finally
            {
                if (coroutine.stack.Count == 0)
                {
                    coroutine.done = true;
                    coroutines.Remove(coroutine);
                }
            }
        }

        // Calls a parameterless method of that name declared on the component's own classes, if any.
        internal static object Call(Component target, string name)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t.Assembly != typeof(Player).Assembly; t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = method;
            }
            return method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitingFor;
        int waitFrame;
        double resumeAt;

        internal Coroutine(IEnumerator routine)
        {
            stack.Push(routine);
        }

        internal void Wait(object instruction)
        {
            waitingFor = instruction;
            waitFrame = Player.currentFrame;
            if (instruction is WaitForSeconds wait)
            {
                resumeAt = Player.clock + wait.seconds;
            }
        }

        // Never in the frame it yielded; then as its yield instruction says.
        internal bool IsDue()
        {
            if (Player.currentFrame <= waitFrame)
            {
                return false;
            }
            switch (waitingFor)
            {
                case WaitForSeconds _:
                    return Player.clock >= resumeAt - 1e-6;
                case WWW www:
                    return www.isDone;
                case Coroutine other:
                    return other.done;
                default:
                    return true;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
