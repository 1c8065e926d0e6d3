/*
 * Lists the configurable settings, each with a DefaultValue attribute holding its default. The
 * type of that default varies by member: strings for text settings such as the language, prefixes
 * and formats, booleans for switches, and integers for counts, limits, hours, minutes, days and
 * percents. No member has an explicit number, so each value is its position, with SystemLanguage
 * at 0. Some member names are also the target strings in ObsoleteSystemParameter. A reader of
 * these defaults therefore gets a string, bool or int depending on the member.
 */
using System.ComponentModel;

namespace JsonDataClass
{
    public enum SystemParameter
    {
        [DefaultValue("en-GB")]
        SystemLanguage,

        [DefaultValue(false)]
        HideWarehouseInventoryPalletTab,

        [DefaultValue(true)]
        ShowSearch,

        [DefaultValue(false)]
        EnableReprintCompleted,

        [DefaultValue(false)]
        Enable_POC_Posting,

        [DefaultValue(false)]
        ShowUserGuide,

        [DefaultValue(false)]
        GlobalSearchSelectList,

        [DefaultValue(true)]
        EnableSameUserLogin,

        [DefaultValue(false)]
        EnableUserConnectionLimit,

        [DefaultValue(9999)]
        MaxUserConnection,

        /// <summary>
        /// ReplenishmentAlertIntervalMinutes is named by ObsoleteSystemParameter as
        /// ReplenishmentAlert, so renaming it means changing the matching string there too.
        /// </summary>
        [DefaultValue(120)]
        ReplenishmentAlertIntervalMinutes,

        [DefaultValue("RCV")]
        ReceivingPrefix,

        /// <summary>
        /// Every Format member has the same default pattern string and sits directly below the
        /// Prefix member of the same document kind.
        /// </summary>
        [DefaultValue("yyyyMMcccc")]
        ReceivingFormat,

        [DefaultValue(0)]
        ReceivingLabelRunningNo,

        [DefaultValue("ORD")]
        OrderPrefix,

        [DefaultValue("yyyyMMcccc")]
        OrderFormat,

        /// <summary>
        /// OrderCancelThresholdDays defaults to 3, while the delivery order, adjustment, disposal
        /// and write-off thresholds below default to -1.
        /// </summary>
        [DefaultValue(3)]
        OrderCancelThresholdDays,

        [DefaultValue("PCK")]
        PickingPrefix,

        [DefaultValue("yyyyMMcccc")]
        PickingFormat,

        [DefaultValue("DO")]
        DeliveryOrderPrefix,

        [DefaultValue("yyyyMMcccc")]
        DeliveryOrderFormat,

        [DefaultValue(-1)]
        DeliveryOrderCancelThresholdDays,

        [DefaultValue("WORD")]
        WarehouseOrderPrefix,

        [DefaultValue("yyyyMMcccc")]
        WarehouseOrderFormat,

        [DefaultValue("WPCK")]
        WarehousePickingPrefix,

        [DefaultValue("yyyyMMcccc")]
        WarehousePickingFormat,

        [DefaultValue(true)]
        EnableInterWarehouseIssuance,

        [DefaultValue(true)]
        EnableInterWarehouseReceiving,

        [DefaultValue(true)]
        EnableCancelInterWarehouseIssuance,

        [DefaultValue("ADJ")]
        AdjustmentPrefix,

        [DefaultValue("yyyyMMcccc")]
        AdjustmentFormat,

        [DefaultValue(-1)]
        AdjustmentCancelThresholdDays,

        [DefaultValue("DP")]
        DisposalPrefix,

        [DefaultValue(-1)]
        DisposalCancelThresholdDays,

        [DefaultValue("WRO")]
        WriteOffPrefix,

        [DefaultValue(-1)]
        WriteOffCancelThresholdDays,

        [DefaultValue("DCP")]
        DiscrepancyPrefix,

        [DefaultValue("yyyyMMcccc")]
        DiscreapncyFormat,

        [DefaultValue("STK")]
        StockCountPrefix,

        [DefaultValue(false)]
        EnableCreateNewUserButton,

        [DefaultValue(false)]
        EnableUploadNewUserTab,

        [DefaultValue(false)]
        EnableCustomDashboard,

        [DefaultValue("Standard")]
        DashboardType,

        [DefaultValue(2)]
        ReceivingKPIHours,

        [DefaultValue(2)]
        PutawayKPIHours,

        [DefaultValue(2)]
        PickingKPIHours,

        [DefaultValue(2)]
        IssuanceKPIHours,

        /// <summary>
        /// ReplenishmentGreenPercent defaults to 80 and ReplenishmentRedPercent to 20, so by
        /// default the green threshold sits above the red one.
        /// </summary>
        [DefaultValue(80)]
        ReplenishmentGreenPercent,

        [DefaultValue(20)]
        ReplenishmentRedPercent,

        [DefaultValue(2)]
        SOLSANODefaultLabelPrintCount,

        [DefaultValue(false)]
        Enable_Garvonia_Integration,

        [DefaultValue(0)]
        GarvoniaCustomLabelRunningNo,

        [DefaultValue(30)]
        GarvoniaWOApiRetryCount,

        [DefaultValue(false)]
        Enable_Ocean_Integration,

        [DefaultValue(false)]
        IsPelvilix,

        /// <summary>
        /// The Pelvilix document types default to short lowercase codes, while the IsPelvilix
        /// switch above defaults to false.
        /// </summary>
        [DefaultValue("po")]
        PelvilixNormalReceivingDocType,

        [DefaultValue("dodn")]
        PelvilixTransferReceivingDocType,

        [DefaultValue("pp")]
        PelvilixPickPackDocType,

        [DefaultValue(true)]
        EnableEditRepostQty,

        /// <summary>
        /// IntegrationRetryAttempt defaults to 1 and IntegrationRetryDelayMS to 0 milliseconds;
        /// ObsoleteSystemParameter.IntegrationRetryDelay names the latter.
        /// </summary>
        [DefaultValue(1)]
        IntegrationRetryAttempt,

        [DefaultValue(0)]
        IntegrationRetryDelayMS,

        [DefaultValue("")]
        OAuth2TokenResponse,

        /// <summary>
        /// DorvanixBririmexWHCode keeps its default as the string "4205", not an integer, so a
        /// reader of this default gets a string.
        /// </summary>
        [DefaultValue("4205")]
        DorvanixBririmexWHCode,
        [DefaultValue("")]
        ValritoMonitorSessionId,

        [DefaultValue("")]
        ValritoSupplierId,

        [DefaultValue("")]
        ValritoPurchaseOrderType,

        [DefaultValue("")]
        ValritoOrderRowType,

        [DefaultValue("")]
        ValritoCustomerOrderTypeId,

        [DefaultValue("")]
        ValritoLastPartId,

        [DefaultValue("QCO")]
        PelvaToQCOrderPrefix,

        /// <summary>
        /// RennotraUserLimit defaults to 0, and ObsoleteSystemParameter.UserLimit names it.
        /// </summary>
        [DefaultValue(0)]
        RennotraUserLimit,

        [DefaultValue("MP")]
        MigrationPrefix,

        [DefaultValue(false)]
        EnableOutgoingInvInfoView,

        [DefaultValue(false)]
        EnableIncomingInvInfoView,

        [DefaultValue(false)]
        EnableRegradedSerialNo,

        [DefaultValue(false)]
        EnableRegradedItemMasterId,

        [DefaultValue(true)]
        AllowEdit,

        [DefaultValue(true)]
        EnableReceivingGenerateTab,

        [DefaultValue(true)]
        EnableReceivingCreateButton,

        [DefaultValue(true)]
        EnableReceivingUploadButton,

        [DefaultValue(true)]
        EnableReceivingReceivingButton,

        /// <summary>
        /// This is the last member, so a setting added after it takes the next number without
        /// shifting any existing member.
        /// </summary>
        [DefaultValue(true)]
        NotRennotraHomeDashboard
    }
}
