namespace DMA.Common.Enums
{
    /// <summary>
    /// Value type of an asset additional field.
    /// </summary>
    public enum AdditionalFieldType
    {
        Bool,
        Date,
        DateTime,
        Decimal,
        Duration,
        Integer,
        Memo,
        MeterType,
        String,
        TimeInMinutes,
        Url
    }
}
