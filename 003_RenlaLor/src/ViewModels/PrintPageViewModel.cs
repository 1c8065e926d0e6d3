/*
 * Fetches the print templates for one trimmed serial number and sends each template to the Zebra
 * printer, LabelAmount times over, stopping at the first failed print.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JsonDataClass;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.Services;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// Prints the label of one serial on the connected printer, LabelAmount copies.
    /// </summary>
    public class PrintPageViewModel
    {
        public string SerialNo { get; set; }

        public async Task<PrinterResponse> SearchSerial()
        {
            var response = new PrinterResponse();
            // A blank serial returns at once, before any server call.
            if (string.IsNullOrWhiteSpace(SerialNo))
            {
                response.Message = "Search field is empty";
                return response;
            }
            try
            {
                var resp = await SyncService.GetPrintingTemplate("Serial", new List<JsonItemSerial> { new JsonItemSerial { SerialNo = SerialNo.Trim() } }, true);
                if (!resp.Success)
                {
                    response.Message = resp.Message;
                    return response;
                }
                foreach (var item in resp.ItemPrintList)
                {
                    // Each template is printed LabelAmount times: 2 templates with LabelAmount 3
                    // give 6 prints. With no templates or a LabelAmount of 0, the fresh response
                    // is returned unchanged.
                    for (int i = 0; i < GlobalSettings.LabelAmount; i++)
                    {
                        response = await ZebraPrinterService.Print(item.PrintCode);
                        if (!response.Success)
                            return response;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from the fetch or a print ends the loop and its message is
                // returned.
                response.Success = false;
                response.Message = ex.Message;
            }
            return response;
        }
    }
}
