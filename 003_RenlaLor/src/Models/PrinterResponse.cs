namespace RenlaLor.Models
{
    /// <summary>
    /// Printer Response
    /// </summary>
    public class PrinterResponse
    {
        /// <summary>
        /// Success or Not
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Message or responses
        /// </summary>
        public string Message { get; set; }

    }
}
