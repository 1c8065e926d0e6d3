// Stand-in for the Android device a person holds: starts the app through MainActivity and takes the person's commands from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Com.Zebra.Rfid.Api3;
using StandIn.Devices;
using StandIn.Host;

var home = args.SkipWhile(a => a != "--home").Skip(1).FirstOrDefault();
if (home != null)
{
    Directory.CreateDirectory(home);
    Environment.SetEnvironmentVariable("HOME", Path.GetFullPath(home));
}

AndroidHost.Start(typeof(RenlaLor.Droid.MainActivity).Assembly);
Console.WriteLine(Screen.Show());

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
    if (words.Count == 0)
        continue;
    string Rest(int from) => string.Join(" ", words.Skip(from));
    try
    {
        switch (words[0])
        {
            case "show":
                break;
            case "type":
                Screen.Type(words[1], Rest(2));
                break;
            case "tap":
                Screen.Tap(Rest(1));
                break;
            case "item":
                Screen.Item(words[1], int.Parse(words[2]));
                break;
            case "answer":
                Screen.Answer(Rest(1));
                break;
            case "back":
                Screen.Back();
                break;
            case "tags":
                RfidField.Put(words.Skip(1).Select(w => w.Split(':')).Select(p => new FieldTag { Epc = p[0], Distance = p.Length > 1 ? int.Parse(p[1]) : 100 }));
                break;
            case "trigger":
                Screen.Do(() => Hardware.PullTrigger());
                break;
            case "barcode":
                Screen.Do(() => Hardware.Barcode(words[1]));
                break;
            case "camera":
                Camera.See(words[1]);
                break;
            case "bluetooth":
                Android.Bluetooth.BluetoothAdapter.DefaultAdapter.Declare(words[1], words[2]);
                break;
            case "photo":
                Camera.Photo(Path.GetFullPath(words[1]));
                break;
            case "draw":
                Screen.Draw(words[1], words.Skip(2).Select(w => w.Split(',')).Select(p => new Xamarin.Forms.Point(double.Parse(p[0]), double.Parse(p[1]))));
                break;
            case "open":
                Open(words[1], words[2], Regex.Match(line, "^\\s*open\\s+\\S+\\s+\\S+\\s*(.*)$").Groups[1].Value);
                break;
            case "quit":
                return;
            default:
                Console.WriteLine("commands: show, type NAME TEXT, tap NAME, item NAME N, answer TEXT, back, tags EPC[:DISTANCE]..., trigger, barcode CODE, camera CODE, photo FILE, bluetooth NAME ADDRESS, draw NAME X,Y..., open MODE PAGE [ARG | ARG...], quit");
                continue;
        }
        if (AndroidHost.Activity.IsFinishing)
        {
            Console.WriteLine("(the app has closed)");
            return;
        }
        Screen.Do(() => { });
        Console.WriteLine(Screen.Show());
    }
    catch (Exception ex)
    {
        Console.WriteLine("! " + (ex.InnerException ?? ex).Message);
    }
    lock (AndroidHost.Crashes)
    {
        foreach (var crash in AndroidHost.Crashes)
            Console.WriteLine("! app error: " + crash.Message);
        AndroidHost.Crashes.Clear();
    }
}

// Stands in for the caller of a screen that no route reaches: sets the operation mode and pushes the page
// built from the arguments (text, a number, or JSON for the parameter's type).
static void Open(string mode, string pageName, string rest)
{
    var args = rest.Trim() == "" ? new string[0] : rest.Split('|').Select(a => a.Trim()).ToArray();
    var type = typeof(RenlaLor.App).Assembly.GetTypes().SingleOrDefault(t => t.Name == pageName && typeof(Xamarin.Forms.Page).IsAssignableFrom(t))
        ?? throw new InvalidOperationException($"No page called '{pageName}'");
    object Convert(string arg, Type to) =>
        to == typeof(string) ? arg
        : to.IsEnum ? Enum.Parse(to, arg)
        : to.IsPrimitive || to == typeof(decimal) ? System.Convert.ChangeType(arg, to, System.Globalization.CultureInfo.InvariantCulture)
        : Newtonsoft.Json.JsonConvert.DeserializeObject(arg, to);
    object[] values = null;
    var constructor = type.GetConstructors().Where(c => c.GetParameters().Length == args.Length).FirstOrDefault(c =>
    {
        try
        {
            values = c.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }) ?? throw new InvalidOperationException($"{pageName} takes no such arguments: " + string.Join(" or ", type.GetConstructors().Select(c => "(" + string.Join(", ", c.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name)) + ")")));
    Screen.Do(() =>
    {
        RenlaLor.Data.GlobalVariables.OpMode = Enum.Parse<RenlaLor.Models.OperationMode>(mode);
        return AndroidHost.VisiblePage().Navigation.PushAsync((Xamarin.Forms.Page)constructor.Invoke(values));
    });
}
