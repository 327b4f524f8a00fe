/*
 * Registers an account for a player who has none: it rejects players that already have an account
 * and calls missing a password, hashes the password, adds a Normal-level account named after the
 * player, saves the list to Accounts.xml, then marks the connection as authenticated.
 */
using GTAServer;
using System;
using System.Xml.Serialization;
using System.Security.Cryptography;
using AdminTools;


namespace AdminTools_register
{
	public class AdminTools_register : ServerCommand
	{
		public override string Help
		{
			get { return "Register command for admins"; }
		}

		public override void OnCommandCalled(Client sender, string message, string[] args)
		{
			bool isAdmin = Accounts.GetAccount(sender, false) != null;
			
			if (isAdmin)
			{
				Program.ServerInstance.SendChatMessageToPlayer(sender, "ERROR", "You already have an account.");
				return;
			}
			
			// The password is read from args[1], so at least two elements are required; extra
			// words are ignored.
			if (args.Length <= 1)
			{
				Program.ServerInstance.SendChatMessageToPlayer(sender, "USAGE", "/register [Password]");
				return;
			}

			AdminTools2 tools = new AdminTools2();
			string hash = tools.GetHashSha256(args[1]);

			Account acc = new Account() { Level = Privilege.Normal, Name = sender.DisplayName, Password = hash, Ban = null };
			// The shared account list is locked only while adding, and the save runs after the
			// lock is released.
			lock (Lists._accounts.Accounts)
				Lists._accounts.Accounts.Add(acc);
			tools.SaveAccounts("Accounts.xml");
			lock (Lists._authenticatedUsers)
				Lists._authenticatedUsers.Add(sender.NetConnection.RemoteUniqueIdentifier);
			Program.ServerInstance.SendChatMessageToPlayer(sender, "ACCOUNT", "Your account has been created!");
			Console.WriteLine(String.Format("ADMINTOOLS: New player registered: {0}", acc.Name));
		}
	}
}
