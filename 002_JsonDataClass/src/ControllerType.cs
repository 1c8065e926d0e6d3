/*
 * Names each API area of the program as an integer-backed enum, with a Description attribute
 * giving display text for the members from ReceivingApi through OrderIntegrationApi and none for
 * the rest. Only the first thirteen members have fixed numbers; every later member takes the
 * previous value plus one, so its number depends on where it sits in the list.
 */
using System.ComponentModel;

namespace JsonDataClass
{
    public enum ControllerType
    {
        [Description("Receiving API")]
        ReceivingApi = 0,

        [Description("Picking API")]
        PickingApi = 1,

        [Description("Packing API")]
        PackingApi = 2,

        [Description("Loan & Return API")]
        LoanReturnApi = 3,

        [Description("Charge Out API")]
        ChargeOutApi = 4,

        [Description("Merge & Split API")]
        MergeSplitApi = 5,

        [Description("Disposal API")]
        DisposalApi = 6,

        [Description("Stock Take API")]
        StockTakeApi = 7,

        [Description("Putaway API")]
        PutawayApi = 8,

        [Description("Issuance API")]
        IssuanceApi = 9,

        [Description("Pallet API")]
        PalletApi = 10,

        [Description("Pairing API")]
        PairingApi = 11,

        [Description("Free Pairing API")]
        FreePairingApi = 12,

        /// <summary>
        /// TransferPickingApi has no explicit value, so it follows FreePairingApi as 13; from here
        /// on, inserting or reordering a member shifts the number of every member below it, and any
        /// value kept as a number would then map to a different member.
        /// </summary>
        [Description("Transfer Picking API")]
        TransferPickingApi,

        [Description("Mark & Sold API")]
        MarkSoldApi,

        [Description("Sales & Return API")]
        SalesReturnApi,

        [Description("Data API")]
        DataApi,

        [Description("Csr Pcr API")]
        CsrPcrApi,

        [Description("Generate API")]
        GenerateApi,

        [Description("Receiving Putaway API")]
        ReceivingPutawayApi,

        [Description("Transfer Putaway API")]
        TransferPutawayApi,

        [Description("Inventory API")]
        InventoryApi,

        [Description("Transfer API")]
        TransferApi,

        [Description("AdHoc Pairing API")]
        AdHocPairingApi,

        [Description("Order Integration API")]
        OrderIntegrationApi,

        /// <summary>
        /// No member from MovementSTApi (25) to the end has a Description attribute, so code that
        /// looks one up gets none for these; the last member, OutletRPOIssuanceApi, comes out as
        /// 55.
        /// </summary>
        MovementSTApi, BinSTApi, FullSTApi, SkuSTApi,

        MergeApi, SplitApi, SplitPairingApi,

        SoldApi, MarkReturnApi,

        MigrationApi,EnableCYVERA,
        EnableCYVERAReceiving,
        EnableIxrovelReceiving,
        EnableVSReceiving,

        AmendmentApi,

        SkuSearchApi,

        RegisterApi,
        TagConvertApi,

        GS1PairingApi,
        
        VendorReturnApi,

        LocalSyncApi,

        SubWhTransferApi,

        ReturnReceivingApi,

        CrossWarehouseMigrationApi,

        ECOMSalesReturnApi,

        STOIssuanceApi,
        ECOMIssuanceApi,
        WHRPOIssuanceApi,
        RDOIssuanceApi,
        GIIssuanceApi,
        OutletRPOIssuanceApi
    }
}
