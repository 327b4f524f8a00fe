// Plays the game server's part: starts the plug-ins, then reads players and their chat from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GTAServer;

var server = GTAServer.Program.ServerInstance;
// Start and OnPlayerConnect run in this array order, so NameKicker handles each new player before
// AdminTools checks the ban list.
var scripts = new ServerScript[] { new NameKicker.NameKicker(), new AdminTools.AdminTools2() };
var commands = new Dictionary<string, ServerCommand>
{
    ["/register"] = new AdminTools_register.AdminTools_register(),
    ["/login"] = new AdminTools_login.AdminTools_login(),
    ["/ban"] = new AdminTools_ban.AdminTools_ban(),
    ["/time"] = new AdminTools_time.AdminTools_time(),
    ["/tp"] = new AdminTools_tp.AdminTools_tp(),
};
foreach (var script in scripts)
{
    Console.WriteLine("Starting " + script.Name);
    script.Start();
}

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ');
    if (words[0] == "connect" && words.Length > 1)
    {
        // Coordinates after the name are optional, because three zeros are appended: "connect Bob
        // 1.5" gives 1.5, 0, 0. Parsing uses the invariant culture, and a word that is not a
        // number throws.
        var at = words.Skip(2).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).Concat(new float[3]).ToArray();
        var player = new Client(words[1], new Vector3(at[0], at[1], at[2]));
        lock (server.Clients)
            server.Clients.Add(player);
        foreach (var script in scripts)
            script.OnPlayerConnect(player);
        continue;
    }
    // Any other line is a player's name followed by chat, and the first connected player whose
    // DisplayName matches is the sender.
    var sender = server.Clients.FirstOrDefault(c => c.DisplayName == words[0]);
    var message = line.Substring(words[0].Length).Trim();
    var parts = message.Split(' ');
    // Command lookup is exact and case-sensitive. "Bob /tp al" calls /tp with message "/tp al" and
    // args ["/tp", "al"], while /help sends each command's Help text to the sender, labelled with
    // the command name.
    if (sender == null)
        Console.WriteLine("Unknown player: " + words[0]);
    else if (parts[0] == "/help")
        foreach (var command in commands)
            server.SendChatMessageToPlayer(sender, command.Key, command.Value.Help);
    else if (commands.TryGetValue(parts[0], out var called))
        called.OnCommandCalled(sender, message, parts);
    else if (message.StartsWith("/"))
        Console.WriteLine("Unknown command: " + parts[0]);
    else
        Console.WriteLine(sender.DisplayName + ": " + message);
}
