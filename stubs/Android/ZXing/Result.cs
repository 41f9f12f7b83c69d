// Stand-in for ZXing.Result: a decoded barcode.
namespace ZXing
{
    /// <summary>
    /// What a scan read.
    /// </summary>
    public sealed class Result
    {
        /// <summary>
        /// A result of the text.
        /// </summary>
        public Result(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Text of the barcode.
        /// </summary>
        public string Text { get; }
    }
}
