// Stand-in for the phone's screen and touch: starts the app from the launcher of stubs/Android's
// phone, prints the screen after each command and takes touches and push messages as commands.
using System;
using System.Linq;
using Android;
using Xamarin.Forms;

// Runs commands until end of input or quit, prints an exception's message as failed and redraws
// the screen after each known command.
var phone = new Phone(typeof(ElneRex.Droid.MainActivity).Assembly, args.Contains("--tablet"));
phone.Launch();
Print();
Console.WriteLine("commands: tap N, push TITLE|BODY, data KEY=VALUE ..., open, rotate, back, launch, quit");
for (string line; (line = Console.ReadLine()?.Trim()) != null && line != "quit";)
{
    var words = line.Split(' ', 2);
    var argument = words.ElementAtOrDefault(1) ?? "";
    try
    {
        switch (words[0])
        {
            case "tap": phone.Tap(int.Parse(argument)); break;
            case "push": var text = argument.Split('|', 2); phone.Push(text[0], text.ElementAtOrDefault(1)); break;
            // "data a=1 b" gives a=1 and an empty b; a repeated key throws.
            case "data": phone.Push(argument.Split(' ').Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.ElementAtOrDefault(1) ?? "")); break;
            case "open": phone.Open(); break;
            case "rotate": phone.Rotate(); break;
            case "back": phone.Back(); break;
            case "launch": phone.Launch(); break;
            default: Console.WriteLine("unknown command: " + line); continue;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("failed: " + e.Message);
    }
    Print();
}

void Print()
{
    var navigation = (NavigationPage)Xamarin.Forms.Application.Current.MainPage;
    var page = (ContentPage)navigation.CurrentPage;
    Console.WriteLine("+--------------------------------------------------");
    Console.WriteLine($"| {page.Title}   (bar {navigation.BarBackgroundColor.ToHex()}, text {navigation.BarTextColor.ToHex()})");
    Console.WriteLine($"| WebView: {((page.Content as WebView)?.Source as UrlWebViewSource)?.Url}");
    foreach (var button in phone.Activity.ContentViews.OfType<SatelliteMenu.SatelliteMenuButton>())
        Console.WriteLine("| Satellite: " + string.Join(", ", button.Items.Select(i => $"{i.Tag} {phone.ResourceName(i.ImgResourceId)}")));
    Console.WriteLine($"| Orientation: {phone.Orientation}, requested {phone.Activity.RequestedOrientation}");
    lock (phone.NotificationManager.Shown)
        foreach (var (id, n) in phone.NotificationManager.Shown)
            Console.WriteLine($"| Notification {id}: {n.Title} / {n.Text} ({phone.ResourceName(n.SmallIcon)}, {n.LargeIcon.Name}, {n.Defaults}{(n.AutoCancel ? ", auto-cancel" : "")})");
    Console.WriteLine($"| {phone.Activity.GetType().Name} {(phone.Activity.IsFinishing ? "finished" : "running")}");
    Console.WriteLine("+--------------------------------------------------");
}
