// Stand-in for the game engine's API (UnityEngine), written for this project's scripts; not the engine.
// Static services (logging, application state, frame time) and script attributes.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>The engine's random numbers; the scripts only name the type.</summary>
    public static class Random
    {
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
