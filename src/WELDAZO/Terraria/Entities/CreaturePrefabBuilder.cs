// Placeholder for the creature prefabs, which are engine assets: each is built in code, blank.
using System;
using System.Linq;
using System.Reflection;
using Anima2D;
using Terraria.Entities;
using UnityEngine;
using WELDAZO.Terraria.Attributes;

namespace WELDAZO.Terraria.Entities
{
    /// <summary>
    /// Builds a creature's GameObject as its prefab would be, with blank placeholders for the art:
    /// root (AudioSource with a hurt clip, EntityGO, Animator), container, sprite with its mesh and
    /// two arms, and a health bar container with a Canvas.
    /// </summary>
    public class CreaturePrefabBuilder
    {
        private readonly AudioClip _hurtClip = AudioClip.Create("hurt", 0.3f);
        private readonly RuntimeAnimatorController _animatorController = new RuntimeAnimatorController(Clip("attack"));
        private HealthbarViewer _healthbarViewerPrefab;

        public EntityGO Build(string name)
        {
            if (_healthbarViewerPrefab == null)
            {
                _healthbarViewerPrefab = new GameObject("HealthbarViewer").AddComponent<HealthbarViewer>();
            }
            GameObject root = new GameObject(name);
            root.SetActive(false);
            EntityGO entityGo = root.AddComponent<EntityGO>();
            root.GetComponent<AudioSource>().clip = _hurtClip;
            Animator animator = root.AddComponent<Animator>();
            animator.runtimeAnimatorController = _animatorController;
            GameObject container = Child("Container", root);
            GameObject sprite = Child("Sprite", container);
            sprite.AddComponent<SpriteMeshInstance>().sharedMaterial = new Material();
            GameObject healthbarContainer = Child("Healthbar", container);
            healthbarContainer.AddComponent<Canvas>();

            // The engine's loader fills the serialized fields by name.
            foreach ((string field, object value) in new (string, object)[]
            {
                ("ModelAnimator", animator), ("_spriteRenderer", sprite), ("_healthbarViewerPrefab", _healthbarViewerPrefab),
                ("_healthbarViewerContainer", healthbarContainer.transform), ("_container", container),
                ("_rightArmController", Child("RightArm", sprite).AddComponent<ArmController>()),
                ("_leftArmController", Child("LeftArm", sprite).AddComponent<ArmController>())
            })
            {
                typeof(EntityGO).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(entityGo, value);
            }
            root.SetActive(true);
            return entityGo;
        }

        private static GameObject Child(string name, GameObject parent)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// A one-second clip whose events, spread evenly up to its end, call the EntityGO methods
        /// marked for the animation of that name.
        /// </summary>
        private static AnimationClip Clip(string name)
        {
            MethodInfo[] methods = typeof(EntityGO).GetMethods().Where(method => method.GetCustomAttributes<AnimationEventCallAttribute>()
                .Any(call => call.AnimationName.Equals(name, StringComparison.OrdinalIgnoreCase))).ToArray();
            return new AnimationClip(name, 1f, methods.Select((method, i) => new AnimationEvent(method.Name, (i + 1f) / methods.Length)).ToArray());
        }
    }
}
