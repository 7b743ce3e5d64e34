// Stands in for the game's server (not rebuilt): accounts and friend relations kept in memory.
// GAME_SERVER_FILE, when set, names a JSON file loaded on first use:
// {"accounts":[{"id":"a","name":"Ann","data":"{...profile JSON...}"}],
//  "friends":[["a","b"]], "requests":[{"from":"a","to":"c"}], "reachable":false}
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	public class Account
	{
		public string id, displayName, data;
	}

	public class FriendLists
	{
		public List<Account> confirmed = new List<Account>(), requestedByMe = new List<Account>(), requestedOfMe = new List<Account>();
	}

	public class Server
	{
		static Server instance;
		public static Server Instance
		{
			get { return instance ?? (instance = new Server(Environment.GetEnvironmentVariable("GAME_SERVER_FILE"))); }
			set { instance = value; }
		}

		public bool Reachable = true;
		Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		HashSet<(string, string)> friends = new HashSet<(string, string)>(), requests = new HashSet<(string, string)>();

		public Server(string file = null)
		{
			if (string.IsNullOrEmpty(file))
				return;
			JsonElement root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
			JsonElement e;
			if (root.TryGetProperty("reachable", out e))
				Reachable = e.GetBoolean();
			if (root.TryGetProperty("accounts", out e))
			{
				foreach (JsonElement a in e.EnumerateArray())
				{
					JsonElement d;
					string data = !a.TryGetProperty("data", out d) ? null : d.ValueKind == JsonValueKind.String ? d.GetString() : d.GetRawText();
					accounts[a.GetProperty("id").GetString()] = new Account { id = a.GetProperty("id").GetString(), displayName = a.GetProperty("name").GetString(), data = data };
				}
			}
			if (root.TryGetProperty("friends", out e))
			{
				foreach (JsonElement p in e.EnumerateArray())
					Befriend(p[0].GetString(), p[1].GetString());
			}
			if (root.TryGetProperty("requests", out e))
			{
				foreach (JsonElement r in e.EnumerateArray())
					requests.Add((r.GetProperty("from").GetString(), r.GetProperty("to").GetString()));
			}
		}

		void Check()
		{
			if (!Reachable)
				throw new IOException("game server unreachable");
		}

		void Befriend(string a, string b)
		{
			friends.Add((a, b));
			friends.Add((b, a));
		}

		public bool AccountExists(string id)
		{
			Check();
			return id != null && accounts.ContainsKey(id);
		}

		public Account GetAccount(string id)
		{
			Check();
			Account a;
			return id != null && accounts.TryGetValue(id, out a) ? a : null;
		}

		public Account Login(string id)
		{
			return GetAccount(id);
		}

		public bool SaveData(string id, string data)
		{
			Account a = GetAccount(id);
			if (a == null)
				return false;
			a.data = data;
			return true;
		}

		public FriendLists GetFriendLists(string id)
		{
			Check();
			FriendLists f = new FriendLists();
			foreach (var p in friends)
				if (p.Item1 == id && accounts.ContainsKey(p.Item2))
					f.confirmed.Add(accounts[p.Item2]);
			foreach (var r in requests)
			{
				if (r.Item1 == id && accounts.ContainsKey(r.Item2))
					f.requestedByMe.Add(accounts[r.Item2]);
				if (r.Item2 == id && accounts.ContainsKey(r.Item1))
					f.requestedOfMe.Add(accounts[r.Item1]);
			}
			return f;
		}

		public bool AddFriendRequest(string from, string to)
		{
			if (from == to || !AccountExists(from) || !AccountExists(to) || friends.Contains((from, to)))
				return false;
			requests.Add((from, to));
			return true;
		}

		public bool Accept(string me, string other)
		{
			Check();
			if (!requests.Remove((other, me)))
				return false;
			requests.Remove((me, other));
			Befriend(me, other);
			return true;
		}

		// Declines their request or cancels mine.
		public bool Decline(string me, string other)
		{
			Check();
			return requests.Remove((other, me)) | requests.Remove((me, other));
		}

		public bool Delete(string me, string other)
		{
			Check();
			friends.Remove((other, me));
			return friends.Remove((me, other));
		}
	}
}
