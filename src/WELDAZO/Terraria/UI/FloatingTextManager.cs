/*
 * Keeps combat numbers on screen. ShowFloatingCombatText creates a text that lives for
 * TicksInSecond ticks and adds it to a list. On every OnTick, which the constructor subscribes to,
 * each text moves up. A text whose ticks have run out is removed and raises its Disposed event, so
 * whoever draws it can drop it. Callers may keep the returned text and add later hits to it
 * through UpdateDamageValue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.UI
{
    /// <summary>
    /// Shows combat numbers that float up for about a second and then go.
    /// </summary>
    public class FloatingTextManager
    {
        private readonly IMainInstance _mainInstance;
        private readonly List<FloatingCombatText> _texts = new List<FloatingCombatText>();

        public FloatingTextManager(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
            _mainInstance.UnityEvents.OnTick += OnTick;
        }

        public IReadOnlyList<FloatingCombatText> Texts => _texts;

        public FloatingCombatText ShowFloatingCombatText(string text, Vector3 position, Color color)
        {
            var floatingText = new FloatingCombatText(text, position, color, _mainInstance.UnityEvents.TicksInSecond);
            _texts.Add(floatingText);
            return floatingText;
        }

        private void OnTick(long tick)
        {
            // Walks backwards so that RemoveAt does not shift entries that have not yet been
            // visited.
            for (int i = _texts.Count - 1; i >= 0; i--)
            {
                if (!_texts[i].Float())
                {
                    FloatingCombatText text = _texts[i];
                    _texts.RemoveAt(i);
                    text.Dispose();
                }
            }
        }
    }

    public class FloatingCombatText
    {
        private const float RisePerTick = 0.05f;

        private int _value;
        private int _ticksLeft;

        public FloatingCombatText(string text, Vector3 position, Color color, int lifetimeInTicks)
        {
            Text = text;
            // A text that is not a whole number leaves _value at 0, so a later hit shows only the
            // added damage: "Miss" plus 12 becomes "12".
            int.TryParse(text, out _value);
            Position = position;
            Color = color;
            _ticksLeft = lifetimeInTicks;
        }

        public string Text { get; private set; }
        public Vector3 Position { get; private set; }
        public Color Color { get; }

        public event Action<FloatingCombatText> Disposed;

        /// <summary>
        /// Adds the damage of a further hit to the number shown.
        /// </summary>
        public void UpdateDamageValue(int damage)
        {
            _value += damage;
            Text = _value.ToString();
        }

        /// <summary>
        /// Moves the text up one tick; false once its time is over.
        /// </summary>
        public bool Float()
        {
            Position += new Vector3(0, RisePerTick, 0);
            // The count is decremented before the comparison. A lifetime of 60 gives 59 true
            // results and false on the 60th call; a lifetime of 0 or less gives false on the first
            // call.
            return --_ticksLeft > 0;
        }

        public void Dispose()
        {
            Disposed?.Invoke(this);
        }
    }
}
