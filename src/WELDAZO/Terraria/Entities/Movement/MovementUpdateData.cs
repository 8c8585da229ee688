namespace WELDAZO.Terraria.Entities.Movement
{
    /// <summary>
    /// The input of one movement step: -1..1 on each axis.
    /// </summary>
    public struct MovementUpdateData
    {
        public float HorizontalInput;
        public float VerticalInput;
    }
}
