/*
 * Adapts the generic liquid processing to lava. Ground and obsidian cells count as obstacles.
 * Amounts are read from and written to the Lava field, and contact with water turns into obsidian.
 * Water in the top cell is checked first, then water in the bottom cell; a hit in either returns
 * at once, so side contact is examined only when neither holds water. Changes go to the Next side
 * of the cell states, leaving Current as read.
 */
namespace WELDAZO.Terraria.Liquids
{
    public class LavaProcessingAdapter : ProcessingAdapter
    {
        public override bool IsObstacle(LiquidCell cell)
        {
            return cell.IsGround;
        }
        public override int GetLiquidAmount(LiquidCell cell)
        {
            return cell.Lava;
        }
        public override void UpdateLiquidAmount(LiquidCell cell, int delta)
        {
            cell.Lava += delta;
            // A zero delta leaves IsDirty untouched, so no-op updates do not mark the cell.
            if (delta != 0)
            {
                cell.IsDirty = true;
            }
        }
        public override bool CanEvaporate(LiquidCell current, LiquidCell right, LiquidCell left)
        {
            // Evaporation is allowed only when this cell and both side cells each hold under 10
            // lava; for example, 9/9/9 passes, while 9/10/9 does not.
            return current.Lava < 10 && right.Lava < 10 && left.Lava < 10;
        }
        public override bool TryTransitionToObsidian(LiquidCell current, LiquidCell next, LiquidCellState top, LiquidCellState bottom, LiquidCellState right, LiquidCellState left)
        {
            // Across all four branches, the water above is cleared in its next state. This cell
            // turns to obsidian only when that water is at least 1000, whatever the lava amount.
            if (top.Current.Water > 0)
            {
                var isWaterStrongest = top.Current.Water >= 1000;
                var isLavaStrongest = current.Lava >= 1000;
                if (isWaterStrongest && isLavaStrongest)
                {
                    top.Next.Water = 0;
                    next.SetObsidian();
                }
                else if (isWaterStrongest && !isLavaStrongest)
                {
                    top.Next.Water = 0;
                    next.SetObsidian();
                }
                else if (!isWaterStrongest && isLavaStrongest)
                {
                    top.Next.Water = 0;
                }
                else
                {
                    top.Next.Water = 0;
                }
                return true;
            }
            // In every branch, this cell's next lava is cleared. The water cell below becomes
            // obsidian only when this lava is at least 1000, whatever the water amount.
            if (bottom.Current.Water > 0)
            {
                var isWaterStrongest = bottom.Current.Water >= 1000;
                var isLavaStrongest = current.Lava >= 1000;
                if (isWaterStrongest && isLavaStrongest)
                {
                    bottom.Next.SetObsidian();
                    next.Lava = 0;
                }
                else if (isWaterStrongest && !isLavaStrongest)
                {
                    next.Lava = 0;
                }
                else if (!isWaterStrongest && isLavaStrongest)
                {
                    bottom.Next.SetObsidian();
                    next.Lava = 0;
                }
                else
                {
                    next.Lava = 0;
                }
                return true;
            }
            // Each side holding water is cleared, and this cell becomes obsidian; both sides can
            // apply in one call, and the result reports whether either did.
            var hasChanges = false;
            if (right.Current.Water > 0)
            {
                right.Next.Water = 0;
                next.SetObsidian();
                hasChanges = true;
            }
            if (left.Current.Water > 0)
            {
                left.Next.Water = 0;
                next.SetObsidian();
                hasChanges = true;
            }
            return hasChanges;
        }
    }
}
