namespace WELDAZO.Terraria.Liquids
{
    /// <summary>
    /// Water rules for the shared processing steps; LavaProcessingAdapter overrides each for lava.
    /// </summary>
    public class ProcessingAdapter
    {
        public virtual bool IsObstacle(LiquidCell cell)
        {
            return cell.IsGround;
        }
        public virtual int GetLiquidAmount(LiquidCell cell)
        {
            return cell.Water;
        }
        public virtual void UpdateLiquidAmount(LiquidCell cell, int delta)
        {
            cell.Water += delta;
            if (delta != 0)
            {
                cell.IsDirty = true;
            }
        }
        /// <summary>
        /// A thin film goes when this cell and both side cells each hold less than 10.
        /// </summary>
        public virtual bool CanEvaporate(LiquidCell current, LiquidCell right, LiquidCell left)
        {
            return current.Water < 10 && right.Water < 10 && left.Water < 10;
        }
        /// <summary>
        /// Water never turns to obsidian by itself; lava does the work.
        /// </summary>
        public virtual bool TryTransitionToObsidian(LiquidCell current, LiquidCell next, LiquidCellState top, LiquidCellState bottom, LiquidCellState right, LiquidCellState left)
        {
            return false;
        }
    }
}
