namespace DMA.Common.Enums
{
    /// <summary>
    /// Kind of a part movement. The home screen opens a movement as input, output or inventory; the
    /// screens and the service test the same kinds under the names of the movements they stand for.
    /// </summary>
    public enum AppMovementType
    {
        ON_STEP = 1,
        INPUT_PART_MOVEMENT = ON_STEP,
        Receipt = ON_STEP,
        InputReturnStock = ON_STEP,
        StockOutput = ON_STEP,

        OUT_STEP = 2,
        OUTPUT_PART_MOVEMENT = OUT_STEP,
        Output = OUT_STEP,
        Picking = OUT_STEP,
        ConsumptionSchedule = OUT_STEP,

        INV_STEP = 3,
        INVENTORY_PART_MOVEMENT = INV_STEP,
        Transfert = INV_STEP,

        ALL_USE_STEP = 4
    }
}
