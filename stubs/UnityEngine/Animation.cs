// Stand-in for the game engine's API (UnityEngine), written for this project's scripts; not the engine.
// Animation: an animator with parameters and triggers, controllers, clips and clip events.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Holds float parameters. A trigger naming one of the controller's clips (ignoring case) plays that clip
    /// from the start; the Engine steps it each frame and fires its events on this GameObject's scripts.
    /// Playback rate is deltaTime * the "AttackSpeed" float (when that was set above 0).
    /// </summary>
    public class Animator : Behaviour
    {
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        private List<string> _pendingTriggers = new List<string>();
        private AnimationClip _playing;
        private double _clipTime;
        private bool _isFirstStep;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>No clip here depends on a bool, so it is not kept.</summary>
        public void SetBool(string name, bool value)
        {
        }

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out float value) ? value : 0f;

        public void SetTrigger(string name)
        {
            if (!_pendingTriggers.Contains(name))
            {
                _pendingTriggers.Add(name);
            }
        }

        /// <summary>Consumes pending triggers, advances the playing clip and fires the events it passed.</summary>
        internal void Step(float deltaTime)
        {
            foreach (string trigger in _pendingTriggers)
            {
                AnimationClip match = runtimeAnimatorController?.animationClips?.FirstOrDefault(
                    clip => clip != null && string.Equals(clip.name, trigger, System.StringComparison.OrdinalIgnoreCase));
                if (match != null)
                {
                    _playing = match;
                    _clipTime = 0;
                    _isFirstStep = true;
                }
            }
            _pendingTriggers.Clear();
            if (_playing == null)
            {
                return;
            }

            AnimationClip playing = _playing;
            bool isFirstStep = _isFirstStep;
            double previous = _clipTime;
            double factor = _floats.TryGetValue("AttackSpeed", out float attackSpeed) && attackSpeed > 0f ? attackSpeed : 1f;
            _clipTime = previous + deltaTime * factor;
            _isFirstStep = false;
            if (_clipTime >= playing.length)
            {
                _playing = null;
            }

            foreach (AnimationEvent animationEvent in playing.events.OrderBy(e => e.time))
            {
                bool reached = isFirstStep ? animationEvent.time >= previous : animationEvent.time > previous;
                if (reached && animationEvent.time <= _clipTime)
                {
                    foreach (Component component in gameObject.Components.ToArray())
                    {
                        if (component is MonoBehaviour behaviour && !behaviour.IsDestroyed)
                        {
                            Engine.Send(behaviour, animationEvent.functionName);
                        }
                    }
                }
            }
        }

        internal override Object CloneForInstantiate()
        {
            var copy = (Animator)base.CloneForInstantiate();
            copy._floats = new Dictionary<string, float>(_floats);
            copy._pendingTriggers = new List<string>();
            copy._playing = null;
            return copy;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController(params AnimationClip[] clips)
        {
            animationClips = clips ?? new AnimationClip[0];
        }

        public AnimationClip[] animationClips { get; set; }
    }

    public class AnimationClip : Object
    {
        private AnimationEvent[] _events = new AnimationEvent[0];

        public AnimationClip(string name, float length, params AnimationEvent[] events)
        {
            this.name = name;
            this.length = length;
            this.events = events;
        }

        /// <summary>Length in seconds.</summary>
        public float length { get; set; }

        public AnimationEvent[] events
        {
            get => _events;
            set => _events = value ?? new AnimationEvent[0];
        }
    }

    /// <summary>Calls the parameterless method functionName when the clip passes time (seconds).</summary>
    public class AnimationEvent
    {
        public AnimationEvent(string functionName, float time)
        {
            this.functionName = functionName;
            this.time = time;
        }

        public string functionName { get; set; }
        public float time { get; set; }
    }
}
