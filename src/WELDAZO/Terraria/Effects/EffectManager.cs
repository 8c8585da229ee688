/*
 * Tracks the item effects on a creature, one per buff id. Apply stores the effect, raises
 * EffectActivated and starts a Task coroutine that removes it after Duration seconds and raises
 * EffectDeactivated. LivingCreature subscribes its EntityController to both events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Effects
{
    /// <summary>
    /// The effects on a creature; each lasts Duration seconds.
    /// </summary>
    public class EffectManager : IEffectManager
    {
        public const float Duration = 3f;

        private readonly List<Consumable> _effects = new List<Consumable>();

        public float MoveSpeedBonus { get; set; }
        public bool IsUmbrella { get; set; }

        public event Action<Consumable> EffectActivated;
        public event Action<Consumable> EffectDeactivated;

        /// <summary>
        /// A buff that is already on is not applied again.
        /// </summary>
        public void Apply(Consumable effect)
        {
            // The match is by BuffId, so a repeat hit with the same buff neither restarts nor
            // extends the running timer.
            if (_effects.Exists(active => active.Properties.BuffId == effect.Properties.BuffId))
            {
                return;
            }
            _effects.Add(effect);
            EffectActivated?.Invoke(effect);
            new Task(End(effect));
        }

        private IEnumerator End(Consumable effect)
        {
            // The wait is in scaled game seconds, so it runs on frames.
            yield return new WaitForSeconds(Duration);
            _effects.Remove(effect);
            EffectDeactivated?.Invoke(effect);
        }
    }
}
