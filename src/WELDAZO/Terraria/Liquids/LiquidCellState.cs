/*
 * Double-buffers one cell: Current is the state read during a step and Next is the state written.
 * SyncAndCompare copies Next into Current and reports any change.
 */
namespace WELDAZO.Terraria.Liquids
{
    public class LiquidCellState
    {
        public LiquidCell Current;
        public LiquidCell Next;

        public LiquidCellState(int x, int y)
        {
            Current = new LiquidCell(x, y);
            Next = new LiquidCell(x, y);
        }

        public bool SyncAndCompare()
        {
            return Current.TryUpdate(Next);
        }
        public void Update(LiquidCell cell)
        {
            // Next is overwritten only when Current changed, so an unchanged source keeps pending
            // edits in Next.
            if (Current.TryUpdate(cell))
            {
                Next.TryUpdate(cell);
            }
        }
        public void Clear()
        {
            Current.Clear();
            Next.Clear();
        }
        public override string ToString()
        {
            return $"C={Current}, N={Next}";
        }
    }
}
