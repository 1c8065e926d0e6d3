namespace RenlaLor.Models
{
	/// <summary>
	/// The operation the handheld is doing now; screens read it from GlobalVariables.OpMode.
	/// </summary>
	public enum OperationMode
	{
		Default,
		Pairing,
		UnPair,
		RfidPairing,
		RfidUnPair,
		StockTake,
		Receiving,
		TransferReceiving,
		TransferPairing,
		FactoryReceiving,
		ReturnReceiving,
		OutletDoReceiving,
		OutletPoReceiving,
		OutletGiReceiving,
		ReceivingAmend,
		Putaway,
		ReceivingPutaway,
		TransferPutaway,
		DiscrepancyPutaway,
		Picking,
		TransferPicking,
		Issuance,
		IssuancePrint,
		Print,
		TransferOutbound,
		EcommerceOutbound,
		STOCartonAmend,
		ECOMMOrderAmend,
		GICartonAmend,
		GIOrderAmend,
		RPOOrderAmend,
		RPOCartonAmend,
		RDOOutbound,
		Disposal,
		CreateDisposal,
		UpdateDisposal,
		Adjustment,
		Register,
		FreePairing,
		TagConversion,
		DiscMode,
		GoodReceive,
		GoodReturn,
		GoodTransfer,
		Merge,
		Palletize,
		ToteAssign,
		ToteReturn
	}

	public enum DeviceModel
	{
		Default,
		Chainway,
		ChainwayC72,
		ZebraTC20
	}

	/// <summary>
	/// How a list popup behaves: show only, return the chosen row, search, or return every row.
	/// </summary>
	public enum PopupMode
	{
		ViewOnly,
		ReturnSelection,
		Search,
		ReturnAll
	}
}
