/*
 * Runs the plug-ins against the stub server and checks what they print, what they write to XML
 * files and how they change the shared static lists. The constructor clears the server's players,
 * the accounts and the bans, and moves into a new temporary directory before each test, since all
 * of these outlive a single test. Console output goes to a StringWriter, and assertions search it
 * for the lines the stub prints.
 */
using System;
using System.IO;
using AdminTools;
using GTAServer;
using Xunit;

public class PluginTests
{
    private readonly StringWriter output = new StringWriter();
    private readonly GameServer server = GTAServer.Program.ServerInstance;

    public PluginTests()
    {
        // Start loads and the save methods write relative paths, so each test begins with no
        // Accounts.xml or Banlist.xml.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        Console.SetOut(output);
        server.Clients.Clear();
        Lists._accounts.Accounts.Clear();
        Lists._banlist.Clear();
    }

    /// <summary>
    /// Adds the player straight to the server list, without running any script's OnPlayerConnect.
    /// </summary>
    private Client Connect(string name, float x = 0)
    {
        var player = new Client(name, new Vector3(x, 0, 0));
        server.Clients.Add(player);
        return player;
    }

    private void Call(ServerCommand command, Client sender, string message) => command.OnCommandCalled(sender, message, message.Split(' '));

    private Client Register(string name, int level)
    {
        var player = Connect(name);
        Call(new AdminTools_register.AdminTools_register(), player, "/register pw");
        // GetAccount with authenticated true returns null unless the player's connection id is
        // listed, so this relies on /register logging the player in. The level is then written
        // directly.
        Accounts.GetAccount(player, true).Level = level;
        return player;
    }

    [Fact]
    public void NameKickerKicksBlockedNames()
    {
        var blocked = Connect("xRLDx");
        var clean = Connect("Clean");
        new NameKicker.NameKicker().OnPlayerConnect(blocked);
        new NameKicker.NameKicker().OnPlayerConnect(clean);
        Assert.Contains("-> xRLDx: kicked: Your name cannot contain RLD", output.ToString());
        Assert.Equal(new[] { clean }, server.Clients);
    }

    [Fact]
    public void RegisterSavesOneNormalAccount()
    {
        Register("Alice", Privilege.Normal);
        Call(new AdminTools_register.AdminTools_register(), server.Clients[0], "/register other");
        Assert.Contains("[ACCOUNT] Your account has been created!", output.ToString());
        Assert.Contains("[ERROR] You already have an account.", output.ToString());
        Assert.Contains("<Name>Alice</Name>", File.ReadAllText("Accounts.xml"));
        Assert.Contains("<Level>0</Level>", File.ReadAllText("Accounts.xml"));
        Assert.Single(Lists._accounts.Accounts);
    }

    [Fact]
    public void LoginChecksPasswordOfReloadedAccount()
    {
        Register("Alice", Privilege.Normal);
        // Clearing the in-memory list and running Start again means the password check must read
        // the account back from Accounts.xml.
        Lists._accounts.Accounts.Clear();
        new AdminTools2().Start();
        // A second Client with the same name gets a new connection id, so it has to log in before
        // the authenticated lookup finds it.
        var player = Connect("Alice");
        Call(new AdminTools_login.AdminTools_login(), player, "/login wrong");
        Assert.Contains("[ERROR] Wrong password.", output.ToString());
        Call(new AdminTools_login.AdminTools_login(), player, "/login pw");
        Assert.Contains("[ACCOUNT] Authentication successful!", output.ToString());
        Assert.NotNull(Accounts.GetAccount(player, true));
    }

    [Fact]
    public void TimeNeedsTrustedAndValidTime()
    {
        var normal = Register("Normal", Privilege.Normal);
        var trusted = Register("Trusted", Privilege.Trusted);
        Call(new AdminTools_time.AdminTools_time(), normal, "/time 12:30");
        Assert.Contains("-> Normal: [ACCESS DENIED]", output.ToString());
        Call(new AdminTools_time.AdminTools_time(), trusted, "/time 25:00");
        Assert.Contains("-> Trusted: [USAGE] /time [hours]:[minutes]", output.ToString());
        // Neither the denied call nor the out-of-range 25:00 may send any native call.
        Assert.DoesNotContain("native", output.ToString());
        Call(new AdminTools_time.AdminTools_time(), trusted, "/time 12:30");
        Assert.Equal(new TimeSpan(12, 30, 0), AdminTools2.ServerTime);
        Assert.Contains("-> Trusted: native SET_CLOCK_TIME(12, 30, 0)", output.ToString());
        Assert.Contains("-> Trusted: native PAUSE_CLOCK(True)", output.ToString());
    }

    [Fact]
    public void TpMovesSenderToTarget()
    {
        var sender = Register("Admin", Privilege.Trusted);
        Connect("Target", 5);
        Call(new AdminTools_tp.AdminTools_tp(), sender, "/tp tar");
        Assert.Contains("-> Admin: position 5 0 0", output.ToString());
    }

    [Fact]
    public void BanKicksAndHoldsAfterRestart()
    {
        var admin = Register("Admin", 2);
        Connect("Carol");
        Call(new AdminTools_ban.AdminTools_ban(), admin, "/ban Carol cheating");
        Assert.Equal(new[] { admin }, server.Clients);
        // After the clear, Carol's ban can only return through Start reading Banlist.xml, so the
        // test expects /ban to have saved it.
        Lists._banlist.Clear();
        var tools = new AdminTools2();
        tools.Start();
        Assert.False(tools.OnPlayerConnect(Connect("Carol")));
        Assert.Contains("-> Carol: kicked: You are banned: cheating", output.ToString());
        Assert.True(tools.OnPlayerConnect(Connect("Dave")));
    }
}
