using System;

namespace WELDAZO.Terraria.Attributes
{
    /// <summary>
    /// Marks a method that an animation's events call, naming the animation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class AnimationEventCallAttribute : Attribute
    {
        public AnimationEventCallAttribute(string animationName)
        {
            AnimationName = animationName;
        }

        public string AnimationName { get; }
    }
}
