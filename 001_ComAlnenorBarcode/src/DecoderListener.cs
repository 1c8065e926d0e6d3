using System;
using Android.Runtime;

namespace Com.Alnenor.Barcode {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.alnenor.barcode']/interface[@name='DecoderListener']"
	[Register ("com/alnenor/barcode/DecoderListener", "", "Com.Alnenor.Barcode.IDecoderListenerInvoker")]
	public interface IDecoderListener : IJavaObject, IDisposable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.alnenor.barcode']/interface[@name='DecoderListener']/method[@name='onKeepGoingCallback' and count(parameter)=0]"
		[Register ("onKeepGoingCallback", "()Z", "GetOnKeepGoingCallbackHandler:Com.Alnenor.Barcode.IDecoderListenerInvoker, DeviceAPI")]
		bool OnKeepGoingCallback ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.alnenor.barcode']/interface[@name='DecoderListener']/method[@name='onMultiReadCallback' and count(parameter)=0]"
		[Register ("onMultiReadCallback", "()Z", "GetOnMultiReadCallbackHandler:Com.Alnenor.Barcode.IDecoderListenerInvoker, DeviceAPI")]
		bool OnMultiReadCallback ();

	}
}
