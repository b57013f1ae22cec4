// Stands in for the phone: the device doing Android's part. The program's start: it points the
// app's folders at .device/ in the working folder, launches the Android head and prints the screen,
// then runs commands (from the file given as first argument, then standard input), printing the
// screen again after each.
using System;
using System.IO;

namespace SyraLix.Device
{
    public static class Program
    {
        public const string Help =
@"commands (N is a number from the screen, or a text of it, quoted when it has spaces):
  tap N              press a button, toolbar item, list row, tab, dialog button, switch;
                     on an entry or search box: press enter
  type N TEXT        set an entry's (editor's, search box's) text
  pick N ITEM        choose in a picker by item text or its number
  answer TEXT        answer the dialog by button text (yes/no: first/second button; a prompt: the text)
  back               the back key (cancels a dialog when one shows)
  menu               show or hide the side menu
  map LAT LNG        tap the map at a point
  push TEXT          deliver a push message (extra ""message""; KEY=VALUE sets another extra)
  wait SECONDS       wait, then show the screen
  screen             show the screen again
  quit";

        public static int Main(string[] args)
        {
            Phone.UseAppFolder(Path.Combine(Directory.GetCurrentDirectory(), ".device"));
            var phone = Phone.Start();
            Show(phone);
            var script = args.Length > 0 ? new StreamReader(args[0]) : null;
            while (!phone.QuitRequested)
            {
                var fromScript = script != null;
                var line = script?.ReadLine();
                if (line == null) { script?.Dispose(); script = null; line = Console.ReadLine(); }
                if (line == null) break;
                if (fromScript || Console.IsInputRedirected) Console.WriteLine("> " + line);
                var command = line.Trim();
                if (command.Length == 0 || command.StartsWith("#")) continue;
                if (command == "help" || command == "?") { Console.WriteLine(Help); continue; }
                try { phone.Do(command); }
                catch (ArgumentException e) { Console.WriteLine("? " + e.Message); continue; }
                catch (Exception e) { Console.WriteLine("! " + e.GetType().Name + ": " + e.Message); }
                if (!phone.QuitRequested) Show(phone);
            }
            return 0;
        }

        static void Show(Phone phone)
        {
            Console.Write(phone.Screen());
            if (!phone.LastWaitSettled) Console.WriteLine("(still busy after " + phone.Timeout.TotalSeconds + " s)");
            Console.WriteLine();
        }
    }
}
