/*
 * Event data carrying a barcode's text and type. Both are set once in the constructor and exposed
 * read only.
 */
using System;

namespace RenlaLor.Models
{
	public class StatusEventArgs : EventArgs
	{
		public StatusEventArgs(string dataIn, string barcodeTypeIn)
		{
			barcodeData = dataIn;
			barcodeType = barcodeTypeIn;
		}

		private string barcodeData;
		private string barcodeType;

		public string Data
		{
			get { return barcodeData; }
		}

		public string BarcodeType
		{
			get { return barcodeType; }
		}
	}
}
