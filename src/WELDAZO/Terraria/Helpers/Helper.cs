/*
 * Converts Unity positions to tile coordinates and sets single bits in a byte.
 */
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Helpers
{
    public static class Helper
    {
        /// <summary>
        /// The tile that holds the point: each axis is floored, so (-0.5, 2.9) is tile (-1, 2).
        /// </summary>
        public static Vector2i ToV2i(this Vector2 position)
        {
            return new Vector2i(Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.y));
        }

        /// <summary>
        /// The z value is ignored.
        /// </summary>
        public static Vector2i ToV2i(this Vector3 position)
        {
            return new Vector2i(Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.y));
        }

        /// <summary>
        /// For value 0b0001 and bit 2, setting gives 0b0101 and clearing gives 0b0001 again; bits 8
        /// to 31 lie outside the byte and leave it unchanged.
        /// </summary>
        public static void SetBit(ref byte value, byte bit, bool isSet)
        {
            if (isSet)
            {
                value = (byte)(value | (1 << bit));
            }
            else
            {
                value = (byte)(value & ~(1 << bit));
            }
        }
    }
}
