/*
 * A value type for integer tile coordinates with component-wise addition and equality, usable as a
 * dictionary key, as CobwebManager does with tile positions.
 */
using System;

namespace Utilities
{
    /// <summary>
    /// Integer tile coordinates; y grows upwards.
    /// </summary>
    public struct Vector2i : IEquatable<Vector2i>
    {
        public int x;
        public int y;

        public Vector2i(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2i Zero => new Vector2i(0, 0);

        public static Vector2i operator +(Vector2i a, Vector2i b) => new Vector2i(a.x + b.x, a.y + b.y);
        public static bool operator ==(Vector2i a, Vector2i b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2i a, Vector2i b) => !(a == b);

        public bool Equals(Vector2i other) => this == other;
        public override bool Equals(object obj) => obj is Vector2i other && this == other;
        /// <summary>
        /// Each axis is multiplied by its own constant and the two are XORed, so equal vectors
        /// always hash alike.
        /// </summary>
        public override int GetHashCode() => x * 73856093 ^ y * 19349663;
    }
}
