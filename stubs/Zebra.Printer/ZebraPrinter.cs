// Stand-in for the Zebra Link-OS printer SDK: a connection to a printer in Bluetooth range appends what it is sent to the file PRINTER_OUTPUT names (default printer-output.txt in the personal folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Zebra.Sdk.Comm
{
    public class ConnectionException : Exception
    {
        public ConnectionException(string message) : base(message)
        {
        }
    }

    public abstract class Connection
    {
        public static string OutputFile =>
            Environment.GetEnvironmentVariable("PRINTER_OUTPUT")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "printer-output.txt");

        /// <summary>Each printer's SGD settings, by address, as the printer keeps them.</summary>
        internal static readonly Dictionary<string, Dictionary<string, string>> Settings = new Dictionary<string, Dictionary<string, string>>();

        protected Connection(string address)
        {
            Address = address;
            if (!Settings.ContainsKey(address))
                Settings[address] = new Dictionary<string, string>();
        }

        public string Address { get; }
        public bool Connected { get; private set; }

        /// <summary>Connects to the printer at the address, which must be a device in Bluetooth range.</summary>
        public void Open()
        {
            if (!Android.Bluetooth.BluetoothAdapter.DefaultAdapter.InRange.Exists(d => d.Address == Address))
                throw new ConnectionException("Could not connect to device: " + Address);
            Connected = true;
        }

        public void Close() => Connected = false;

        public void Write(byte[] data)
        {
            if (!Connected)
                throw new ConnectionException("Connection is not open");
            // Writes the bytes as UTF-8 text plus a newline to a file in this stub, rather than
            // sending them raw to a printer.
            File.AppendAllText(OutputFile, Encoding.UTF8.GetString(data) + Environment.NewLine);
        }
    }

    public class BluetoothConnection : Connection
    {
        public BluetoothConnection(string macAddress) : base(macAddress)
        {
        }
    }
}

namespace Zebra.Sdk.Printer
{
    using Zebra.Sdk.Comm;

    public enum PrinterLanguage
    {
        ZPL,
        CPCL,
        LINE_PRINT
    }

    public class PrinterStatus
    {
        public bool IsReadyToPrint { get; internal set; }
    }

    public class ZebraPrinter
    {
        internal ZebraPrinter(Connection connection)
        {
            Connection = connection;
        }

        internal Connection Connection { get; }

        public PrinterLanguage PrinterControlLanguage =>
            "line_print".Equals(SGD.GET("device.languages", Connection), StringComparison.OrdinalIgnoreCase) ? PrinterLanguage.LINE_PRINT : PrinterLanguage.ZPL;

        public PrinterStatus GetCurrentStatus()
        {
            if (!Connection.Connected)
                throw new ConnectionException("Connection is not open");
            // Always reports ready in this stub once the connection is open, without asking the
            // printer.
            return new PrinterStatus { IsReadyToPrint = true };
        }
    }

    public class ZebraPrinterLinkOs : ZebraPrinter
    {
        internal ZebraPrinterLinkOs(Connection connection) : base(connection)
        {
        }
    }

    public static class ZebraPrinterFactory
    {
        /// <summary>
        /// This stub never contacts the printer here, whereas the SDK queries it for its control
        /// language.
        /// </summary>
        public static ZebraPrinter GetInstance(Connection connection) => new ZebraPrinter(connection);

        public static ZebraPrinterLinkOs CreateLinkOsPrinter(ZebraPrinter printer) => new ZebraPrinterLinkOs(printer.Connection);
    }

    /// <summary>Set-get-do commands: a SET is sent to the printer and kept as its setting.</summary>
    public static class SGD
    {
        public static string GET(string setting, Connection connection)
        {
            if (!connection.Connected)
                throw new ConnectionException("Connection is not open");
            return Connection.Settings[connection.Address].TryGetValue(setting, out var value) ? value : "";
        }

        public static void SET(string setting, string value, Connection connection)
        {
            connection.Write(Encoding.UTF8.GetBytes("! U1 setvar \"" + setting + "\" \"" + value + "\""));
            Connection.Settings[connection.Address][setting] = value;
        }
    }
}
