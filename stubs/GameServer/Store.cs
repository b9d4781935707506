// Plain stand-in for the game's server: the accounts and battles it keeps, in one JSON file, and the new-account data file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Account
	{
		public int Id;
		public string Login;
		public bool Bot;
		public string Name = "";
		public int Gems;
		public int Coins;
		public int Stamina;
		public long StaminaTime;
		public string BattleJson = "";
		public string TroopJson = "";
		public string GameState = "";
		public int Level = 1;
		public int Exp;
		public int Morale;
		public int AttackWin, AttackLost, DefenseWin, DefenseLost, WinCoins;
		public long HistorySeen;
	}

	// One finished fight; it is in the history of both its attacker and its defender.
	public class Battle
	{
		public int Id;
		public long Time;
		public int AttackerId;
		public int DefenderId;
		public int IsWin;
		public int WinCoins;
		public int AttackerMorale;
		public int DefenderMorale;
		public int MapType;
		public int MapWidth;
		public string AttackerJson = "";
		public string DefenderJson = "";
		public string BattleJson = "";
	}

	public class StoreData
	{
		public int NextId = 1;
		public int NextBattleId = 1;
		public List<Account> Accounts = new List<Account>();
		public List<Battle> Battles = new List<Battle>();
	}

	public class Store
	{
		private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		public readonly JsonObject Setup;   // newaccount.json
		public readonly JsonObject Rules;
		public StoreData Data;
		private readonly string file;

		public Store(string dataDir, string setupFile)
		{
			Setup = JsonNode.Parse(File.ReadAllText(setupFile)).AsObject();
			Rules = Setup["rules"].AsObject();
			Directory.CreateDirectory(dataDir);
			file = Path.Combine(dataDir, "accounts.json");
			Data = File.Exists(file) ? JsonSerializer.Deserialize<StoreData>(File.ReadAllText(file), Options) : new StoreData();
			SeedOpponents();
			Save();
		}

		public void Save()
		{
			File.WriteAllText(file + ".tmp", JsonSerializer.Serialize(Data, Options));
			File.Move(file + ".tmp", file, true);
		}

		public static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		public int Rule(string name)
		{
			return Num(Rules[name]);
		}

		public static int Num(JsonNode n)
		{
			return (int)Math.Round(Dbl(n));
		}

		public Account Find(int id)
		{
			return Data.Accounts.FirstOrDefault(a => a.Id == id);
		}

		public Account Login(string login)
		{
			Account a = Data.Accounts.FirstOrDefault(x => x.Login == login && !x.Bot);
			if (a != null)
				return a;
			JsonNode start = Setup["account"];
			a = NewAccount(login, Setup["battle"].ToJsonString());
			a.Coins = Num(start["coins"]);
			a.Gems = Num(start["gems"]);
			a.Morale = Num(start["morale"]);
			a.Level = Math.Max(1, Num(start["level"]));
			Save();
			return a;
		}

		private Account NewAccount(string login, string battleJson)
		{
			Account a = new Account { Id = Data.NextId++, Login = login, BattleJson = battleJson, StaminaTime = Now() };
			a.Stamina = Num(JsonNode.Parse(battleJson)["stamina"]?["max_stamina"]);
			Data.Accounts.Add(a);
			return a;
		}

		// The data file's opponents become stored accounts (once), each with the new-account army and its own troops placed.
		private void SeedOpponents()
		{
			foreach (JsonNode o in Setup["opponents"]?.AsArray() ?? new JsonArray())
			{
				string login = "bot:" + (string)o["name"];
				if (Data.Accounts.Any(a => a.Login == login))
					continue;
				JsonNode battle = Setup["battle"].DeepClone();
				battle["pass_tutorial"] = 1;
				if (o["base_hp"] != null)
					battle["base_hp"]["current"] = Num(o["base_hp"]);
				foreach (JsonNode t in o["troops"].AsArray())
				{
					string name = (string)t["name"];
					JsonNode cell = battle["elements"].AsArray().First(e => Num(e["row"]) == Num(t["row"]) && Num(e["column"]) == Num(t["column"]));
					cell["name"] = name;
					JsonNode troop = battle["troop_data"].AsArray().First(d => (string)d["name"] == name);
					int placed = o["troops"].AsArray().Count(x => (string)x["name"] == name);
					troop["count"] = Math.Max(Num(troop["count"]), placed);
				}
				Account a = NewAccount(login, battle.ToJsonString());
				a.Bot = true;
				a.Name = (string)o["name"];
				a.Coins = Num(o["coins"]);
				a.Gems = Num(o["gems"]);
				a.Morale = Num(o["morale"]);
				a.Exp = Num(o["exp"]);
				a.Level = Math.Max(1, Num(o["level"]));
			}
		}

		public IEnumerable<Battle> History(Account a)
		{
			return Data.Battles.Where(b => b.AttackerId == a.Id || b.DefenderId == a.Id).OrderByDescending(b => b.Id);
		}

		// Online level from experience: every exp_per_level points is one level.
		public int OnlineLevel(Account a)
		{
			return 1 + a.Exp / Math.Max(1, Rule("exp_per_level"));
		}

		public int PrevLevelExp(Account a)
		{
			return (OnlineLevel(a) - 1) * Rule("exp_per_level");
		}

		public int NextLevelExp(Account a)
		{
			return OnlineLevel(a) * Rule("exp_per_level");
		}

		// Power of an army from its troop-power JSON: attack + armor + range + hp/10 over every troop.
		public static int Power(Account a)
		{
			if (string.IsNullOrEmpty(a.TroopJson))
				return 0;
			JsonArray list = JsonNode.Parse(a.TroopJson)?["troop_power"]?.AsArray();
			if (list == null)
				return 0;
			double sum = 0;
			foreach (JsonNode t in list)
				sum += Dbl(t["attack"]) + Dbl(t["armor"]) + Dbl(t["range"]) + Dbl(t["hp"]) / 10;
			return (int)Math.Round(sum);
		}

		public static double Dbl(JsonNode n)
		{
			return n == null ? 0 : double.Parse(n.ToJsonString(), CultureInfo.InvariantCulture);
		}

		// Stamina grows by one every stamina_refresh seconds up to max_stamina, as the client's StaminaTimer counts it.
		public int CurrentStamina(Account a)
		{
			JsonNode st = JsonNode.Parse(a.BattleJson)?["stamina"];
			int max = Num(st?["max_stamina"]);
			int refresh = Num(st?["stamina_refresh"]);
			long now = Now();
			if (a.Stamina >= max || refresh <= 0)
			{
				a.StaminaTime = now;
				return a.Stamina;
			}
			long gained = (now - a.StaminaTime) / refresh;
			a.Stamina = (int)Math.Min(max, a.Stamina + gained);
			a.StaminaTime = a.Stamina >= max ? now : a.StaminaTime + gained * refresh;
			return a.Stamina;
		}

		public void SetStamina(Account a, int stamina)
		{
			a.Stamina = stamina;
			a.StaminaTime = Now();
		}

		// Coins to win from an opponent: win_coins_percent of their coins, at least win_coins_min.
		public int WinCoins(Account opp)
		{
			return Math.Max(Rule("win_coins_min"), opp.Coins * Rule("win_coins_percent") / 100);
		}

		// Morale won or lost: morale_base, moved by a tenth of the morale gap, kept within 1..2*morale_base.
		public int WinMorale(Account me, Account opp)
		{
			int b = Rule("morale_base");
			return Math.Clamp(b + (opp.Morale - me.Morale) / 10, 1, 2 * b);
		}

		public int LostMorale(Account me, Account opp)
		{
			int b = Rule("morale_base");
			return Math.Clamp(b - (opp.Morale - me.Morale) / 10, 1, 2 * b);
		}

		// The map of a fight, picked from the rules' list by the two players' ids.
		public JsonNode Map(Account me, Account opp)
		{
			JsonArray maps = Rules["maps"].AsArray();
			return maps[(me.Id + opp.Id) % maps.Count];
		}

		public static string DisplayName(Account a)
		{
			return string.IsNullOrEmpty(a.Name) ? "Player " + a.Id : a.Name;
		}

		public static string Ago(long time)
		{
			long s = Math.Max(0, Now() - time);
			if (s < 60)
				return "just now";
			if (s < 3600)
				return s / 60 + " min ago";
			if (s < 86400)
				return s / 3600 + " hours ago";
			return s / 86400 + " days ago";
		}

		// Applies a change to the account's stored battle JSON.
		public static void EditBattle(Account a, Action<JsonNode> edit)
		{
			JsonNode battle = JsonNode.Parse(a.BattleJson);
			edit(battle);
			a.BattleJson = battle.ToJsonString();
		}

		public static JsonNode Cell(JsonNode battle, int row, int column)
		{
			return battle["elements"].AsArray().FirstOrDefault(e => Num(e["row"]) == row && Num(e["column"]) == column);
		}
	}
}
