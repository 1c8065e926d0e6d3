/*
 * Lists the actions recorded against a document, and each member's Description attribute gives the
 * past-tense text shown for it, which often differs from the member name, such as New shown as
 * Created or PickSerial as Picked.
 */
using System.ComponentModel;

namespace JsonDataClass
{
    public enum OperationType
    {
        [Description("Created")]
        New,

        [Description("Edited")]
        Edit,

        [Description("Doc Cancelled")]
        CancelDoc,

        [Description("Line Cancelled")]
        CancelLine,

        [Description("Closed")]
        Close,

        [Description("Printed")]
        Print,

        [Description("Received")]
        Receive,

        [Description("Receive Cancelled")]
        CancelReceive,

        [Description("Putaway")]
        Putaway,

        [Description("Partial Received")]
        PartialReceive,

        [Description("Generated")]
        Generate,

        [Description("Partial Generated")]
        PartialGenerate,

        [Description("Delivery Order Issued")]
        IssueDO,

        [Description("Picking Cancelled")]
        CancelPicking,

        [Description("Picked")]
        PickSerial,

        [Description("Order Issued")]
        IssueOrder,

        /// <summary>
        /// The three Dorvanix members come last, as 16 to 18; the trailing comma after DorvanixPost
        /// is legal C#.
        /// </summary>
        [Description("PGI Cancelled")]
        DorvanixCancelPGI,

        [Description("PGR Cancelled")]
        DorvanixCancelPGR,

        [Description("Posted")]
        DorvanixPost,
    }
}
