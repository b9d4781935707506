// Plain stand-in for the game's server: one client connection, its handshake and the answer to each request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Session
	{
		// Server to client (MessageTags / MessageExtTags in the client).
		const int SC_VALIDATION_CODE = 0x10000001, SC_USER_INFO = 0x10000002, SC_PING_RSP = 0x10000003;
		const int SCE_RANK = 0x10000003, SCE_INIT_INFO = 0x10000008, SCE_JOIN_ARENA = 0x1000F000, SCE_FIND_MATCH = 0x1000F001,
			SCE_START_FIGHT = 0x1000F002, SCE_NOT_FOUND = 0x1000F004, SCE_HISTORY = 0x1000F005, SCE_REPLAY = 0x1000F007,
			SCE_REVENGE = 61448, SCE_ACCOUNT_INFO = 0x000F0009, SCE_GAME_STATE = 0x10000006;
		// Client to server, extension tags (header appId = game id).
		const int RANK = 4, USE_GEM_COIN = 6, LEVEL_COMPLETE = 8, LEVEL_START = 16, GAME_STATE = 19, JOIN_ARENA = 61440, SAVE_BATTLE = 61441,
			FIND_MATCH = 61442, START_FIGHT = 61443, FINISH_FIGHT = 61444, BUY_TROOP = 61445, UNLOCK_ELEMENT = 61446,
			BUY_CASTLE_HP = 61447, BATTLE_HISTORY = 61448, SAVE_TROOP = 61449, REPLAY = 61600, REVENGE = 61601,
			UPDATE_GEM_COINS = 61602, ACCOUNT_INFO = 61603, SHORTEN_AGE_TIME = 61604, UPDATE_FULLNAME = 61606,
			UPGRADE_ELEMENT = 61607, TAPJOY_EARN = 61608, UPDATE_STAMINA = 61609;

		private readonly TcpClient client;
		private readonly NetworkStream stream;
		private readonly Store store;
		private readonly int appId;
		private readonly int key;
		private int sequence;
		private Account me;
		private int lastOfferedId;
		private Account offered;
		private int offeredWinCoins, offeredWinMorale, offeredLostMorale;

		public Session(TcpClient client, Store store, int appId)
		{
			this.client = client;
			this.stream = client.GetStream();
			this.store = store;
			this.appId = appId;
			key = Random.Shared.Next(1, 256);
		}

		public void Run()
		{
			try
			{
				// The validation code goes in the clear; the client XORs everything after it with this key.
				Write(new PacketOut(SC_VALIDATION_CODE, 0).Int(key), 0);
				PacketIn p;
				while ((p = PacketIn.Read(stream, key)) != null)
				{
					lock (store)
					{
						if (p.AppId == 0)
							Core(p);
						else if (me != null)
							Ext(p);
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("connection: " + e.Message);
			}
			client.Close();
		}

		private void Write(PacketOut p, int xorKey)
		{
			byte[] b = p.ToBytes(++sequence, xorKey);
			stream.Write(b, 0, b.Length);
		}

		private void Send(PacketOut p)
		{
			Write(p, key);
		}

		private PacketOut Ext(int tag)
		{
			return new PacketOut(tag, appId);
		}

		private void Core(PacketIn p)
		{
			if (p.Tag == 0)
			{
				int gameId = p.ReadInt(), version = p.ReadInt();
				string os = p.ReadUtf(), username = p.ReadUtf(), password = p.ReadUtf();
				int type = p.ReadInt();
				string imei = p.ReadUtf();
				string login = username != "" ? username : imei != "" ? imei : "guest";
				me = store.Login(login);
				Console.WriteLine("login " + login + " -> account " + me.Id);
				Send(new PacketOut(SC_USER_INFO, 0).Utf((string)store.Setup["country"]));
				Send(UserBlock(Ext(SCE_INIT_INFO).Utf((string)store.Setup["topup_url"]), me, true, me.Name));
				// The last uploaded game state, or the data file's blank one (version 0) that the client keeps to fill in.
				Send(Ext(SCE_GAME_STATE).Utf(me.GameState != "" ? me.GameState : store.Setup["gamestate"].ToJsonString()));
			}
			else if (p.Tag == 2)
				Send(new PacketOut(SC_PING_RSP, 0));
		}

		// id, name, fbId, gems, coins, online level, exp, [next and previous level exp,] morale, power
		private PacketOut UserBlock(PacketOut o, Account a, bool levelExp, string name)
		{
			o.Int(a.Id).Utf(name).Utf("").Int(a.Gems).Int(a.Coins).Int(store.OnlineLevel(a)).Int(a.Exp);
			if (levelExp)
				o.Int(store.NextLevelExp(a)).Int(store.PrevLevelExp(a));
			return o.Int(a.Morale).Int(Store.Power(a));
		}

		private void Ext(PacketIn p)
		{
			Console.WriteLine("account " + me.Id + " tag " + p.Tag);
			switch (p.Tag)
			{
			case JOIN_ARENA:
				JoinArena(p.ReadInt(), p.ReadInt(), p.ReadInt());
				break;
			case SAVE_BATTLE:
				me.BattleJson = p.ReadUtf();
				break;
			case SAVE_TROOP:
				me.TroopJson = p.ReadUtf();
				break;
			case GAME_STATE:
				me.GameState = p.ReadUtf();
				break;
			case FIND_MATCH:
				FindMatch();
				break;
			case START_FIGHT:
				StartFight(p.ReadInt(), p.ReadInt());
				break;
			case FINISH_FIGHT:
				FinishFight(p);
				break;
			case BATTLE_HISTORY:
				BattleHistory();
				break;
			case REPLAY:
				Replay(p.ReadInt());
				break;
			case REVENGE:
				Revenge(p.ReadInt());
				break;
			case ACCOUNT_INFO:
				AccountInfo(p.ReadInt());
				break;
			case RANK:
				Rank();
				break;
			case BUY_TROOP:
			{
				string name = p.ReadUtf();
				int lastCount = p.ReadInt(), cost = p.ReadInt();
				Store.EditBattle(me, b => {
					JsonNode t = b["troop_data"].AsArray().FirstOrDefault(d => (string)d["name"] == name);
					if (t != null)
						t["count"] = Math.Min(15, Store.Num(t["count"]) + 1);
				});
				Spend(cost, 0);
				break;
			}
			case UNLOCK_ELEMENT:
			{
				int row = p.ReadInt(), column = p.ReadInt(), age = p.ReadInt(), opened = p.ReadInt(), cost = p.ReadInt();
				Store.EditBattle(me, b => {
					JsonNode cell = Store.Cell(b, row, column);
					if (cell != null && (string)cell["name"] == "lock")
						cell["name"] = "";
				});
				Spend(cost, 0);
				break;
			}
			case UPGRADE_ELEMENT:
			{
				int row = p.ReadInt(), column = p.ReadInt(), age = p.ReadInt(), cost = p.ReadInt();
				// age is the tile's 0-based age before the upgrade; the JSON keeps 1-based ages.
				Store.EditBattle(me, b => {
					JsonNode cell = Store.Cell(b, row, column);
					if (cell != null)
						cell["age"] = age + 2;
				});
				Spend(cost, 0);
				break;
			}
			case BUY_CASTLE_HP:
			{
				int current = p.ReadInt(), added = p.ReadInt(), level = p.ReadInt(), cost = p.ReadInt();
				Store.EditBattle(me, b => {
					b["base_hp"]["current"] = current;
					b["base_hp"]["added"] = added;
					b["base_hp"]["level"] = level;
				});
				Spend(cost, 0);
				break;
			}
			case SHORTEN_AGE_TIME:
			{
				int age = p.ReadInt(), current = p.ReadInt(), offset = p.ReadInt(), cost = p.ReadInt();
				Store.EditBattle(me, b => {
					JsonNode t = b["min_upgrade_age_time"].AsArray().FirstOrDefault(d => Store.Num(d["age"]) == age + 1);
					if (t != null)
						t["current"] = current - offset;
				});
				Spend(cost, 0);
				break;
			}
			case UPDATE_STAMINA:
				store.SetStamina(me, p.ReadInt());
				break;
			case UPDATE_GEM_COINS:
				me.Gems = p.ReadInt();
				me.Coins = p.ReadInt();
				break;
			case USE_GEM_COIN:
			{
				int gems = p.ReadInt(), coins = p.ReadInt();
				Spend(coins, gems);
				break;
			}
			case TAPJOY_EARN:
				me.Coins += p.ReadInt();
				break;
			case UPDATE_FULLNAME:
				me.Name = p.ReadUtf();
				break;
			case LEVEL_START:
			case LEVEL_COMPLETE:
				me.Level = Math.Max(me.Level, p.ReadInt());
				me.Gems = p.ReadInt();
				me.Coins = p.ReadInt();
				break;
			default:
				return;
			}
			store.Save();
		}

		private void Spend(int coins, int gems)
		{
			me.Coins = Math.Max(0, me.Coins - coins);
			me.Gems = Math.Max(0, me.Gems - gems);
		}

		private void JoinArena(int gems, int coins, int isInTutorial)
		{
			me.Gems = gems;
			me.Coins = coins;
			// The client reports the arena tutorial as passed: keep that in the army JSON.
			if (isInTutorial == 0)
				Store.EditBattle(me, b => b["pass_tutorial"] = 1);
			int fresh = store.History(me).Count(b => b.DefenderId == me.Id && b.Time > me.HistorySeen);
			Send(Ext(SCE_JOIN_ARENA).Int(store.CurrentStamina(me)).Utf(me.BattleJson).Int(me.Gems).Int(me.Coins)
				.Utf(fresh > 0 ? fresh.ToString() : ""));
		}

		// Another stored player, the nearest in morale first, the next one on each further search; the data file's opponents only while no player is stored.
		private void FindMatch()
		{
			JsonNode battle = JsonNode.Parse(me.BattleJson);
			if (Store.Num(battle["pass_tutorial"]) != 0)
				Spend(Store.Num(battle["find_cost"]), 0);
			List<Account> others = store.Data.Accounts.Where(a => a.Id != me.Id && !a.Bot && a.BattleJson != "").ToList();
			if (others.Count == 0)
				others = store.Data.Accounts.Where(a => a.Bot).ToList();
			if (others.Count == 0)
			{
				Send(Ext(SCE_NOT_FOUND).Int(FIND_MATCH));
				return;
			}
			others = others.OrderBy(a => Math.Abs(a.Morale - me.Morale)).ThenBy(a => a.Id).ToList();
			int last = others.FindIndex(a => a.Id == lastOfferedId);
			offered = others[(last + 1) % others.Count];
			lastOfferedId = offered.Id;
			offeredWinCoins = store.WinCoins(offered);
			offeredWinMorale = store.WinMorale(me, offered);
			offeredLostMorale = store.LostMorale(me, offered);
			PacketOut o = Ext(SCE_FIND_MATCH).Int(offeredWinCoins).Int(offeredWinMorale).Int(offeredLostMorale)
				.Int(Store.Num(battle["stamina"]?["attack_cost"])).Int(Store.Num(battle["find_cost"]));
			UserBlock(o, me, false, me.Name);
			// The opponent's board shows a name even when that player has set none (as history and ranks do).
			UserBlock(o, offered, false, Store.DisplayName(offered));
			Send(o);
		}

		private void StartFight(int oppId, int stamina)
		{
			store.SetStamina(me, stamina);
			Account opp = store.Find(oppId);
			if (opp == null || opp.Id == me.Id || opp.BattleJson == "")
			{
				Send(Ext(SCE_NOT_FOUND).Int(START_FIGHT));
				return;
			}
			JsonNode map = store.Map(me, opp);
			Send(Ext(SCE_START_FIGHT).Int(opp.Id).Utf(opp.BattleJson).Utf(opp.TroopJson)
				.Int(Store.Num(map["type"])).Int(Store.Num(map["width"])));
		}

		private void FinishFight(PacketIn p)
		{
			int oppId = p.ReadInt(), gems = p.ReadInt(), coins = p.ReadInt();
			long time = p.ReadLong();
			int isWin = p.ReadInt();
			string attackerJson = p.ReadUtf(), defenderJson = p.ReadUtf(), battleJson = p.ReadUtf();
			int isRefight = p.ReadInt(), reason = p.ReadInt();
			me.Gems = gems;
			me.Coins = coins;
			if (attackerJson != "")
				me.TroopJson = attackerJson;
			Account opp = store.Find(oppId);
			if (opp == null || opp.Id == me.Id)
				return;
			bool same = offered != null && offered.Id == opp.Id;
			int winCoins = same ? offeredWinCoins : store.WinCoins(opp);
			int winMorale = same ? offeredWinMorale : store.WinMorale(me, opp);
			int lostMorale = same ? offeredLostMorale : store.LostMorale(me, opp);
			JsonNode record = JsonNode.Parse(battleJson);
			Battle b = new Battle {
				Id = store.Data.NextBattleId++, Time = Store.Now(), AttackerId = me.Id, DefenderId = opp.Id, IsWin = isWin == 1 ? 1 : 0,
				WinCoins = isWin == 1 ? winCoins : 0, MapType = Store.Num(record?["map_type"]), MapWidth = Store.Num(record?["map_width"]),
				AttackerJson = attackerJson, DefenderJson = defenderJson, BattleJson = battleJson
			};
			int meBefore = me.Morale, oppBefore = opp.Morale;
			if (b.IsWin == 1)
			{
				me.Morale += winMorale;
				opp.Morale = Math.Max(0, opp.Morale - winMorale);
				me.AttackWin++;
				opp.DefenseLost++;
				me.WinCoins += winCoins;
				me.Exp += store.Rule("exp_win");
			}
			else
			{
				me.Morale = Math.Max(0, me.Morale - lostMorale);
				opp.Morale += lostMorale;
				me.AttackLost++;
				opp.DefenseWin++;
				me.Exp += store.Rule("exp_lose");
			}
			b.AttackerMorale = me.Morale - meBefore;
			b.DefenderMorale = opp.Morale - oppBefore;
			store.Data.Battles.Add(b);
		}

		private void BattleHistory()
		{
			List<Battle> list = store.History(me).Take(store.Rule("history_size")).ToList();
			me.HistorySeen = Store.Now();
			PacketOut o = Ext(SCE_HISTORY).Int(list.Count);
			foreach (Battle b in list)
			{
				bool attacker = b.AttackerId == me.Id;
				Account opp = store.Find(attacker ? b.DefenderId : b.AttackerId);
				int won = attacker ? b.IsWin : 1 - b.IsWin;
				o.Int(b.Id).Utf(Store.Ago(b.Time)).Utf(Store.DisplayName(opp)).Utf("").Int(opp.Morale).Int(Store.Power(opp))
					.Int(store.OnlineLevel(opp)).Int(won).Int(attacker ? b.AttackerMorale : b.DefenderMorale)
					.Int(attacker ? b.WinCoins : 0);
			}
			Send(o);
		}

		private Battle MyBattle(int battleId)
		{
			return store.History(me).FirstOrDefault(b => b.Id == battleId);
		}

		// The client replays a record from the defender's side (recorded troops come as enemies), so the defender's troop JSON is "mine".
		private void Replay(int battleId)
		{
			Battle b = MyBattle(battleId);
			if (b == null)
			{
				Send(Ext(SCE_NOT_FOUND).Int(REPLAY));
				return;
			}
			bool attacker = b.AttackerId == me.Id;
			Account opp = store.Find(attacker ? b.DefenderId : b.AttackerId);
			Send(Ext(SCE_REPLAY).Utf(b.DefenderJson).Int(opp.Id).Utf(Store.DisplayName(opp)).Utf("").Utf(b.AttackerJson)
				.Utf(b.BattleJson).Int(attacker ? b.AttackerMorale : b.DefenderMorale));
		}

		// A new fight against the other side of a past battle, with their army as it is now.
		private void Revenge(int battleId)
		{
			Battle b = MyBattle(battleId);
			Account opp = b == null ? null : store.Find(b.AttackerId == me.Id ? b.DefenderId : b.AttackerId);
			if (opp == null || opp.BattleJson == "")
			{
				Send(Ext(SCE_NOT_FOUND).Int(REVENGE));
				return;
			}
			JsonNode map = store.Map(me, opp);
			Send(Ext(SCE_REVENGE).Int(opp.Id).Utf(Store.DisplayName(opp)).Utf("").Utf(opp.TroopJson).Utf(opp.BattleJson)
				.Int(Store.Num(map["type"])).Int(Store.Num(map["width"])).Int(store.WinCoins(opp)));
		}

		private void AccountInfo(int userId)
		{
			Account a = store.Find(userId);
			if (a == null)
				return;
			Send(Ext(SCE_ACCOUNT_INFO).Int(a.Id).Utf(a.Name).Utf("").Utf((string)store.Setup["country"]).Int(a.Gems).Int(a.Coins)
				.Int(store.OnlineLevel(a)).Int(a.Exp).Int(store.NextLevelExp(a)).Int(store.PrevLevelExp(a)).Int(a.Morale)
				.Int(Store.Power(a)).Int(a.AttackWin).Int(a.AttackLost).Int(a.DefenseWin).Int(a.DefenseLost).Int(a.WinCoins));
		}

		// Two tables from the stored accounts: by coins, and by level (the campaign level the level requests send).
		private void Rank()
		{
			PacketOut o = Ext(SCE_RANK).Int(2);
			RankTable(o, "Top coins", store.Data.Accounts.OrderByDescending(a => a.Coins).ThenByDescending(a => a.Gems).ThenBy(a => a.Id).ToList());
			RankTable(o, "Top level", store.Data.Accounts.OrderByDescending(a => a.Level).ThenByDescending(a => a.Exp).ThenBy(a => a.Id).ToList());
			Send(o);
		}

		private void RankTable(PacketOut o, string title, List<Account> order)
		{
			List<Account> top = order.Take(store.Rule("rank_size")).ToList();
			o.Utf(title).Utf((order.IndexOf(me) + 1).ToString()).Int(me.Level).Int(me.Coins).Int(me.Gems).Utf(Store.DisplayName(me));
			o.Int(top.Count);
			foreach (Account a in top)
				o.Utf("").Utf(Store.DisplayName(a)).Int(a.Level).Int(a.Coins).Int(a.Gems);
		}
	}
}
