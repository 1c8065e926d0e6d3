/*
 * The states a serial can be in, from NotReceived (0) to MissingStockTake (7), each with a
 * Description attribute holding its display text.
 */
using System.ComponentModel;

namespace JsonDataClass
{
    public enum SerialStatus
    {
        [Description("Not Received")]
        NotReceived,

        [Description("Received")]
        Received,

        [Description("Picked")]
        Picked,

        [Description("In Transit")]
        InTransit,

        [Description("Missing in Transit")]
        MissingTransit,

        [Description("Issued")]
        Issued,

        [Description("Mark Sold")]
        MarkSold,

        [Description("Missing from Stock Take")]
        MissingStockTake
    }
}
