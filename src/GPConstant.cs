public class GPConstant
{
    /// <summary>
    /// Codes are strings because they arrive as message arguments. OnInitComplete compares against
    /// "1".
    /// </summary>
    public static class CodeMessage
    {

        /// <summary>
        /// code init complete
        /// </summary>
        public const string INIT_COMPLETE = "1";

        /// <summary>
        /// code init google plugin url failed.
        /// </summary>
        public const string INIT_URL_FAILED = "2";

        /// <summary>
        /// code init google plugin url failed.(network)
        /// </summary>
        public const string INIT_URL_FAILED_NETWORK = "3";
    }
}
