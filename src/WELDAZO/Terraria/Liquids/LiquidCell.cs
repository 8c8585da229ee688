/*
 * Holds one grid position's water and lava amounts plus ground and obsidian flags. Obsidian also
 * counts as ground. Comparisons treat amounts that differ by less than 1 as equal, and copying
 * from another cell zeroes both liquids whenever the result is ground.
 */
using System;

namespace WELDAZO.Terraria.Liquids
{
    public class LiquidCell
    {
        private bool _isGround;
        private bool _isObsidian;

        public LiquidCell(int x, int y)
        {
            X = x;
            Y = y;

            Clear();
        }

        public LiquidCell(int x, int y, int water, int lava, bool isGround, bool isObsidian)
        {
            X = x;
            Y = y;
            Water = water;
            Lava = lava;
            _isGround = isGround;
            _isObsidian = isObsidian;
        }

        public int X { get; }
        public int Y { get; }
        public int Water { get; set; }
        public int Lava { get; set; }

        /// <summary>
        /// Obsidian also reports as ground, so obstacle checks that test IsGround stop at obsidian
        /// too.
        /// </summary>
        public bool IsGround => _isGround || _isObsidian;
        public bool IsObsidian => _isObsidian;

        /// <summary>
        /// IsDirty is set by the processing adapter; neither Clear nor TryUpdate resets it.
        /// </summary>
        public bool IsDirty;

        /// <summary>
        /// Amounts are integers, so these checks mean exactly zero.
        /// </summary>
        public bool IsEmptyWater => Math.Abs(Water) < 1;
        public bool IsEmptyLava => Math.Abs(Lava) < 1;
        public bool IsEmpty => IsEmptyWater && IsEmptyLava;
        public bool IsFullWater => Water >= 10000;
        public bool IsFullLava => Lava >= 10000;

        public void SetObsidian()
        {
            Water = Lava = 0;
            _isGround = _isObsidian = true;
        }
        public void Clear()
        {
            Water = Lava = 0;
            _isObsidian = _isGround = false;
        }
        /// <summary>
        /// The flags are copied before IsGround is tested, so the incoming state decides; for
        /// example, copying a ground cell holding Water=500 leaves Water=0. The call returns false
        /// when nothing differs.
        /// </summary>
        public bool TryUpdate(LiquidCell cell)
        {
            if (Equals(cell))
            {
                return false;
            }
            _isGround = cell._isGround;
            _isObsidian = cell._isObsidian;
            if (IsGround)
            {
                Water = 0;
                Lava = 0;
            }
            else
            {
                Water = cell.Water;
                Lava = cell.Lava;
            }
            return true;
        }

        public bool Equals(LiquidCell other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // X and Y are not compared, so two cells at different positions with the same contents
            // are equal.
            return Math.Abs(Water - other.Water) < 1
                && Math.Abs(Lava - other.Lava) < 1
                && IsGround == other.IsGround
                && IsObsidian == other.IsObsidian;
        }
        public override string ToString()
        {
            return $"[({X},{Y})=(W={Water},L={Lava},G={IsGround},O={IsObsidian})]";
        }
    }
}
