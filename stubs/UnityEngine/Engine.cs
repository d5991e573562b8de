/*
 * Engine stand-in (not Unity): the frame loop that a start drives. Boot clears the scene, resets
 * time and the saved-prefs cache and runs every [RuntimeInitializeOnLoadMethod] of the game's
 * assembly. Each Step advances Time, calls Start before a component's first Update, then Update,
 * then resumes coroutines (WaitForSeconds on scaled time, null for the next frame), and last
 * rebuilds dirty graphics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Starts the program afresh: an empty scene, time at zero, start-up resets run.</summary>
        public static void Boot(string gameAssembly = "Assembly-CSharp")
        {
            foreach (GameObject gameObject in objects.ToArray()) Object.Destroy(gameObject);
            behaviours.Clear(); coroutines.Clear();
            Time.Reset();
            PlayerPrefs.values = null;
            var methods = Assembly.Load(gameAssembly).GetTypes()
                .SelectMany(type => type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(method => (method, attribute: method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(entry => entry.attribute != null)
                .OrderBy(entry => entry.attribute.loadType);
            foreach (var entry in methods) entry.method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>Runs one frame of the given real (unscaled) length.</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            for (int index = 0; index < behaviours.Count; index++)
            {
                MonoBehaviour behaviour = behaviours[index];
                if (behaviour.started || !behaviour.isActiveAndEnabled) continue;
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (behaviour.started && behaviour.isActiveAndEnabled) behaviour.Send("Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (coroutine.Due) coroutine.Step();
            coroutines.RemoveAll(coroutine => coroutine.done);
            RebuildGraphics();
            behaviours.RemoveAll(behaviour => behaviour.destroyed);
        }

        /// <summary>Runs frames of deltaTime until the given real time has passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (float elapsed = 0f; elapsed < seconds - deltaTime * 0.5f; elapsed += deltaTime) Step(deltaTime);
        }

        internal static void RebuildGraphics()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (behaviour is Graphic graphic && graphic.isActiveAndEnabled && graphic.verticesDirty) graphic.Rebuild();
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }

        internal static void Advance(float realDelta)
        {
            frameCount++;
            unscaledDeltaTime = realDelta; unscaledTime += realDelta;
            deltaTime = realDelta * timeScale; time += deltaTime;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: resumed once a frame after its wait is over, stopped with its object.</summary>
    public sealed class Coroutine
    {
        private readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private float resumeAt;
        private int lastFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Due
        {
            get
            {
                if (!owner || !owner.gameObject.activeInHierarchy) done = true;
                return !done && lastFrame != Time.frameCount && Time.time >= resumeAt;
            }
        }

        internal void Step()
        {
            lastFrame = Time.frameCount;
            if (!routine.MoveNext()) { done = true; return; }
            resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : float.NegativeInfinity;
        }
    }

    public enum RuntimeInitializeLoadType { SubsystemRegistration, BeforeSceneLoad, AfterSceneLoad }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public readonly RuntimeInitializeLoadType loadType;
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType = RuntimeInitializeLoadType.AfterSceneLoad)
        {
            this.loadType = loadType;
        }
    }
}
