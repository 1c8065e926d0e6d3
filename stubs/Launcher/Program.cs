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
            case "quit":
                return;
            default:
                Console.WriteLine("commands: show, type NAME TEXT, tap NAME, item NAME N, answer TEXT, back, tags EPC[:DISTANCE]..., trigger, barcode CODE, camera CODE, photo FILE, bluetooth NAME ADDRESS, quit");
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
