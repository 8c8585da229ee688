/*
 * Base for parametric curves whose parameter stays within 0 to 1. Update advances it by Delta and
 * wraps it at either end. Current evaluates the subclass's Evaluate at that value.
 */
using UnityEngine;

namespace Utilities.Curves
{
    public abstract class Curve
    {
        public Curve(float phase, float delta)
        {
            Delta = delta;
            // Goes through the setter, so an out-of-range phase wraps instead of being stored.
            Parameter = phase;
        }

        public float Delta;
        private float _parameter;
        public float Parameter
        {
            get { return _parameter; }
            set
            {
                // Wraps rather than clamps: with Delta 0.01, 1.005 becomes 0, and a negative step
                // past 0 becomes 1.
                if (value > 1) _parameter = 0;
                else if (value < 0) _parameter = 1;
                else _parameter = value;
            }
        }

        public Vector3 Current 
        {
			get { return Evaluate(_parameter); }
        }
        
        public abstract Vector2 Direction { get; }
        
		public abstract Vector3 Evaluate(float t);

        public void Update()
        {
	        Parameter += Delta;
        }

    }
}
