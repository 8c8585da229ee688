/*
 * Holds a position together with a flag telling whether it holds.
 */
using UnityEngine;

namespace WELDAZO.Terraria.Entities.Drop
{
    public struct BlockUnderData
    {
        public bool IsOk;
        public Vector3 Position;
    }
}
