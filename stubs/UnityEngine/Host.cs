// A plain stand-in for the Unity engine written for this project: the host-facing side (not Unity API) that runs the frame loop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class EngineHost
    {
        // What the head points at: Physics.Raycast and EventSystem.RaycastAll answer with it.
        public static GameObject GazeTarget { get; set; }
        // Where Debug writes; null means Console.Out.
        public static TextWriter LogWriter { get; set; }
        // Every exception logged (by the engine's callbacks or Debug.LogException).
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // One frame: time, input, Start, Update, invokes, coroutines, LateUpdate, UI geometry, end-of-frame coroutines, destroys.
        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.BeginFrame();
            Engine.Frame();
        }

        static readonly List<Task> tracked = new List<Task>();
        // Background work (a device's download, say) that Run should wait for in real time, as it does for WWW.
        public static void Track(Task work) { lock (tracked) tracked.Add(work); }
        static bool Busy() { lock (tracked) { tracked.RemoveAll(t => t.IsCompleted); return tracked.Count > 0 || WWW.InFlight > 0; } }

        // Runs frames for the given simulated time; while a WWW or tracked work is pending each frame takes at least dt of real time.
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            var clock = Stopwatch.StartNew();
            for (float t = 0; t < seconds - 1e-4f; t += dt)
            {
                var start = clock.Elapsed.TotalSeconds;
                Step(dt);
                if (Busy())
                {
                    var left = dt - (clock.Elapsed.TotalSeconds - start);
                    if (left > 0) Thread.Sleep(TimeSpan.FromSeconds(left));
                }
            }
        }

        public static void Pause(bool paused)
        {
            Engine.Broadcast("OnApplicationPause", paused);
            Engine.Broadcast("OnApplicationFocus", !paused);
        }
        public static void Quit() => Application.Quit();

        // Drops every scene object (without callbacks), the Resources registry, time, input, gaze and analytics records.
        public static void Reset()
        {
            foreach (var go in Engine.objects.ToArray())
            {
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            Engine.Clear();
            UI.Graphic.ClearDirty();
            EventSystems.EventSystem.ClearAll();
            Resources.Clear();
            Input.Reset();
            Analytics.Analytics.Reset();
            Application.Reset();
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            GazeTarget = null;
            lock (Exceptions) Exceptions.Clear();
        }
    }
}
