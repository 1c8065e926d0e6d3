/*
 * Pairs older setting names with current ones. Each member's DefaultValue attribute holds a string
 * that matches, character for character, the name of a SystemParameter member, rather than a
 * default setting. The compiler does not check these strings, so renaming a SystemParameter member
 * leaves its string here naming nothing.
 */
using System.ComponentModel;

namespace JsonDataClass
{
    public enum ObsoleteSystemParameter
    {
        [DefaultValue("OrderCancelThresholdDays")]
        OrderCancelThreshold,

        [DefaultValue("DeliveryOrderCancelThresholdDays")]
        DeliveryOrderCancelThreshold,

        [DefaultValue("AdjustmentCancelThresholdDays")]
        AdjustmentCancelThreshold,

        [DefaultValue("DisposalCancelThresholdDays")]
        DisposalCancelThreshold,

        [DefaultValue("WriteOffCancelThresholdDays")]
        WriteOffCancelThreshold,

        [DefaultValue("EnableCancelInterWarehouseIssuance")]
        EnableCancelIssuance,

        [DefaultValue("ReplenishmentAlertIntervalMinutes")]
        ReplenishmentAlert,

        /// <summary>
        /// The member name and its target can differ in casing and wording, as hidepallettab does;
        /// only the string has to match the SystemParameter name.
        /// </summary>
        [DefaultValue("HideWarehouseInventoryPalletTab")]
        hidepallettab,

        [DefaultValue("NotRennotraHomeDashboard")]
        NotRennotra,

        [DefaultValue("RennotraUserLimit")]
        UserLimit,

        [DefaultValue("SOLSANODefaultLabelPrintCount")]
        LabelPrint,

        [DefaultValue("EnableCustomDashboard")]
        CustomDashboard,

        [DefaultValue("ReceivingKPIHours")]
        ReceivingKPI,

        [DefaultValue("PutawayKPIHours")]
        PutawayKPI,

        [DefaultValue("PickingKPIHours")]
        PickingKPI,

        [DefaultValue("IssuanceKPIHours")]
        IssuanceKPI,

        [DefaultValue("ReplenishmentGreenPercent")]
        ReplenishmentGreen,

        [DefaultValue("ReplenishmentRedPercent")]
        ReplenishmentRed,

        [DefaultValue("GarvoniaCustomLabelRunningNo")]
        LabelRunningNo,

        [DefaultValue("PelvilixNormalReceivingDocType")]
        NormalReceiving,

        [DefaultValue("PelvilixTransferReceivingDocType")]
        TransferReceiving,

        [DefaultValue("PelvilixPickPackDocType")]
        PickPack,

        /// <summary>
        /// EnableEditRepostQty has the same name on both sides, so its string equals its own member
        /// name.
        /// </summary>
        [DefaultValue("EnableEditRepostQty")]
        EnableEditRepostQty,

        [DefaultValue("DorvanixBririmexWHCode")]
        BririmexWHCode,

        [DefaultValue("ValritoMonitorSessionId")]
        MonitorSessionId,

        [DefaultValue("PelvaToQCOrderPrefix")]
        QualityControlOrderPrefix,

        /// <summary>
        /// IntegrationRetryDelay points at the millisecond delay setting, whose default in
        /// SystemParameter is 0.
        /// </summary>
        [DefaultValue("IntegrationRetryDelayMS")]
        IntegrationRetryDelay
    }
}
