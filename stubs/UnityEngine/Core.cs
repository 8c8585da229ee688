// Stand-in for the game engine's API (UnityEngine), written for this project's scripts; not the engine.
// Static services (logging, random numbers, application state, frame time) and script attributes.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Random numbers from one shared generator; InitState makes the sequence repeatable.</summary>
    public static class Random
    {
        private static System.Random _generator = new System.Random();

        public static void InitState(int seed) => _generator = new System.Random(seed);

        /// <summary>An integer from min up to, but not including, maxExclusive (min when the range is empty).</summary>
        public static int Range(int min, int maxExclusive) => maxExclusive <= min ? min : _generator.Next(min, maxExclusive);

        /// <summary>A float from min to maxInclusive, both ends included.</summary>
        public static float Range(float min, float maxInclusive) => min + (maxInclusive - min) * value;

        /// <summary>A float from 0 to 1, both ends included.</summary>
        public static float value => (float)(_generator.Next() / (double)(int.MaxValue - 1));
    }

    public static class Application
    {
        public static bool isPlaying => true;
    }

    /// <summary>Frame clock; only the stand-in's Engine moves it.</summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    /// <summary>Components of these types are added first when the marked component is added.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(params Type[] requiredComponents)
        {
            RequiredTypes = requiredComponents ?? new Type[0];
        }

        public Type[] RequiredTypes { get; }
    }
}
