using System;
using Terraria.ThreadPool;
using UnityEngine;

namespace WELDAZO.Terraria.ServiceLocator
{
    /// <summary>
    /// The game's clock: raises OnTick TicksInSecond times a second of game time and runs the
    /// thread processor's queues each frame.
    /// </summary>
    public class UnityEvents : MonoBehaviour
    {
        private double _elapsed;

        public int TicksInSecond => 20;

        /// <summary>
        /// Ticks since the game started; a day is 24000 ticks.
        /// </summary>
        public long Time { get; private set; }

        public event Action<long> OnTick;

        private void Update()
        {
            _elapsed += UnityEngine.Time.deltaTime;
            double tickLength = 1.0 / TicksInSecond;
            // The small margin keeps float frame times from dropping a tick.
            while (_elapsed >= tickLength - 1e-6)
            {
                _elapsed -= tickLength;
                Time++;
                OnTick?.Invoke(Time);
            }

            ThreadProcessor.Instance.Update();
        }
    }
}
