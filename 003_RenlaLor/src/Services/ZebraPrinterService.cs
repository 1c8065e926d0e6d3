/*
 * Drives a Zebra printer through one static Connection that every method shares, so Connect must
 * succeed before Calibrate or Print can work. Each operation runs its blocking SDK calls inside
 * Task.Run. Connect replaces any previous connection and switches a printer reporting line_print
 * to zpl. Calibrate forces the label and gap media settings before sending a calibration command.
 * Errors inside the tasks are caught and discarded: Connect then returns false, Calibrate ends
 * silently, and Print reports a message.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using RenlaLor.Models;
using Xamarin.Forms;
using Zebra.Sdk.Comm;
using Zebra.Sdk.Printer;

namespace RenlaLor.Services
{
    public static class ZebraPrinterService
    {
        /// <summary>
        /// Null until Connect runs; each Connect call overwrites it, even when opening later fails.
        /// </summary>
        public static Connection connection = null;

        private const string DeviceLanguagesSgd = "device.languages";

        public static async Task<bool> Connect(string deviceAddress)
        {
            var success = false;
            // The result is captured from inside the task and read only after the await completes.
            await Task.Run(() => {
                try
                {
                    // Close previus connection, if any
                    try
                    {
                        // A failed close of the old connection is ignored so that the new one can
                        // still be created.
                        connection?.Close();
                    }
                    catch (ConnectionException)
                    {

                    }

                    // Instantiate connection for given Bluetooth MAC Address.
                    connection = DependencyService.Get<IConnectionManager>().GetBluetoothConnection(deviceAddress);

                    // Open the connection - physical connection is established here.
                    connection.Open();

                    var printer = ZebraPrinterFactory.GetInstance(connection);

                    var linkOsPrinter = ZebraPrinterFactory.CreateLinkOsPrinter(printer);

                    var status = (linkOsPrinter != null ? linkOsPrinter?.GetCurrentStatus() : printer.GetCurrentStatus());

                    var pl = ZebraPrinterFactory.GetInstance(connection).PrinterControlLanguage;

                    // Reads the printer's current language setting over the open connection using
                    // SGD.
                    string pl_string = SGD.GET(DeviceLanguagesSgd, connection);

                    // The comparison ignores case, so "LINE_PRINT" also triggers the switch to
                    // zpl. The printer objects are then rebuilt against the new setting.
                    if ("line_print".Equals(pl_string, StringComparison.OrdinalIgnoreCase))
                    {
                        SGD.SET(DeviceLanguagesSgd, "zpl", connection);
                        printer = ZebraPrinterFactory.GetInstance(connection);
                        linkOsPrinter = ZebraPrinterFactory.CreateLinkOsPrinter(printer);
                    }

                    // This is reached only if every earlier step succeeded. Any exception skips it
                    // and leaves the result false.
                    success = true;
                }
                catch (Exception ex)
                {

                }
            });

            return success;
        }

        /// <summary>
        /// Nothing checks connection first. Any SDK failure, including one on a missing connection,
        /// is swallowed, so the caller cannot tell whether calibration happened.
        /// </summary>
        public static async Task Calibrate()
        {
            await Task.Run(() => {
                try
                {
                    var printer = ZebraPrinterFactory.GetInstance(connection);

                    var linkOsPrinter = ZebraPrinterFactory.CreateLinkOsPrinter(printer);

                    var print_media_type_mode = SGD.GET("media.type", connection);
                    var print_gap_mode = SGD.GET("media.sense_mode", connection);

                    // These comparisons are exact and case-sensitive. A null reply throws and ends
                    // the method through the catch.
                    var isTypeLabel = print_media_type_mode.Equals("label");
                    var isModeGap = print_gap_mode.Equals("gap");

                    if (!isTypeLabel)
                    {
                        SGD.SET("media.type", "label", connection);
                        printer = ZebraPrinterFactory.GetInstance(connection);
                        linkOsPrinter = ZebraPrinterFactory.CreateLinkOsPrinter(printer);
                    }

                    if (!isModeGap)
                    {
                        SGD.SET("media.sense_mode", "gap", connection);
                        printer = ZebraPrinterFactory.GetInstance(connection);
                        linkOsPrinter = ZebraPrinterFactory.CreateLinkOsPrinter(printer);
                    }

                    // This runs only after both settings are applied, so calibration uses the
                    // label and gap values.
                    connection.Write(Encoding.UTF8.GetBytes("~jc^xa^jus^xz"));
                }
                catch (Exception ex)
                {

                }
            });
        }

        public static async Task<PrinterResponse> Print(string template)
        {
            var resp = new PrinterResponse();

            // The two failure messages separate "never connected or dropped" from "write threw".
            if (connection != null && connection.Connected is true)
            {
                await Task.Run(async () => {
                    try
                    {
                        connection.Write(Encoding.UTF8.GetBytes(template));
                        resp.Success = true;
                    }
                    catch (Exception e)
                    {

                    }
                });

                // Success stays at its default of false when the write throws, which selects the
                // failure message.
                if(resp.Success is false)
                {
                    resp.Success = false;
                    resp.Message = "Failed to print";
                }

            }
            else
            {
                resp.Success = false;
                resp.Message = "Printer is not connected";
            }



            return resp;
        }


    }
}
