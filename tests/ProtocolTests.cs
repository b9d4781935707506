using System;
using System.IO;
using System.Linq;
using System.Reflection;
using OnePF;
using RenbeDor;
using UnityEngine;
using Xunit;

// A server-side packet written with MessageOut's writers: the 24-byte header the client reads.
class ServerPacket : MessageOut
{
	public ServerPacket(int tag, int sSequence)
	{
		this.tag = tag;
		writeInt(0); // length, filled in by toBytes
		writeInt(tag);
		writeInt(0); // appId 0: a core message
		writeInt(0); // status
		writeInt(0); // mSequence
		writeInt(sSequence);
	}
}

// What the client sends and reads: the packet format, the order in which server messages run, the
// offline queue and the purchase report.
public class ProtocolTests : IDisposable
{
	// Packets in the clear unless a test sets the validation code that XORs them.
	public ProtocolTests()
	{
		TestClient.NewPrefs("protocol");
		TestClient.Quit();
		TestClient.PointAt();
		ConnectionManager.Instance.validationCode = 0;
	}

	public void Dispose()
	{
		TestClient.Quit();
		ConnectionManager.Instance.validationCode = 0;
	}

	[Fact]
	public void MessageOutIsReadBackByMessageInThroughByteBuffer()
	{
		ConnectionManager.Instance.validationCode = 0x5A;

		ServerPacket packet = new ServerPacket(MessageTags.SC_SHOP_LIST_RSP, 7);
		packet.writeInt(1);
		packet.writeInt(15000); packet.writeInt(150); packet.writeUTF("8785"); packet.writeUTF("GEMS 15K"); packet.writeUTF("Nạp 15k");
		packet.writeInt(1);
		packet.writeInt(50000); packet.writeInt(600); packet.writeUTF("Viettel"); packet.writeUTF("Thẻ 50k");
		packet.writeInt(1);
		packet.writeUTF("gems_100"); packet.writeUTF("0.99$"); packet.writeUTF("100 Gems");
		byte[] bytes = packet.toBytes();

		// The length goes in the clear, everything after it is XORed with the validation code.
		Assert.Equal(bytes.Length, RenbeDor.Utils.getInt(bytes[0], bytes[1], bytes[2], bytes[3]));
		Assert.Equal(MessageTags.SC_SHOP_LIST_RSP ^ 0x5A5A5A5A, RenbeDor.Utils.getInt(bytes[4], bytes[5], bytes[6], bytes[7]));

		// Framing: half a packet waits for the rest.
		ByteBuffer buffer = new ByteBuffer(65000);
		byte[] first = new byte[10];
		Array.Copy(bytes, first, first.Length);
		buffer.add(first);
		Assert.Empty(RenbeDorContext.incomingMessages);
		byte[] rest = new byte[bytes.Length - first.Length];
		Array.Copy(bytes, first.Length, rest, 0, rest.Length);
		buffer.add(rest);

		SCShopListRsp rsp = Assert.IsType<SCShopListRsp>(Assert.Single(RenbeDorContext.incomingMessages));
		Assert.Equal(bytes.Length, rsp.getLength());
		Assert.Equal(MessageTags.SC_SHOP_LIST_RSP, rsp.getTag());
		Assert.Equal(0, rsp.getAppId());
		Assert.Equal(7, ConnectionManager.Instance.curSSequence);
		SMSItem sms = (SMSItem)Assert.Single(rsp.smsItems);
		Assert.Equal(new object[] { 15000, 150, "8785", "GEMS 15K", "Nạp 15k" }, new object[] { sms.smsValue, sms.manaValue, sms.dest, sms.content, sms.description });
		Assert.Single(rsp.cardItems);
		Assert.Single(rsp.inappItems);
	}

	// An eight-byte value, such as the client's time in milliseconds, reads back as written.
	[Fact]
	public void LongIsReadBackAsWritten()
	{
		byte[] b = RenbeDor.Utils.toBytes(63871234567890L);
		Assert.Equal(63871234567890L, RenbeDor.Utils.getLong(b[0], b[1], b[2], b[3], b[4], b[5], b[6], b[7]));
	}

	static object Field(object message, string name)
	{
		return message.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(message);
	}

	// The real-time match and finish messages: the opponent's block starts with its id, as the
	// player's does, and ends with its Facebook id as text.
	[Fact]
	public void OpponentBlocksReadTheOpponentsIdAndFacebookId()
	{
		ServerPacket match = new ServerPacket(MessageExtTags.SCE_HOL_MATCH_OPPONENT_RSP, 0);
		match.writeInt(3); match.writeInt(40);
		match.writeInt(11); match.writeUTF("Me"); match.writeInt(2); match.writeInt(500); match.writeUTF("");
		match.writeInt(22); match.writeUTF("Rival"); match.writeInt(5); match.writeInt(900); match.writeUTF("100004567890123");
		SCEMatchOpponentRsp matched = new SCEMatchOpponentRsp(match.toBytes());
		Assert.Equal(new object[] { 22, "Rival", 5, 900, "100004567890123" },
			new[] { "oppId", "oppName", "oppLevel", "oppCoins", "oppFbId" }.Select(f => Field(matched, f)).ToArray());

		ServerPacket finish = new ServerPacket(MessageExtTags.SCE_HOL_FINISH_PLAY_RSP, 0);
		foreach (int value in new[] { 1, 1, 0, 40, 20, 500, 100, 3, 40, 11 })
			finish.writeInt(value);
		finish.writeUTF("Me"); finish.writeInt(2); finish.writeInt(540); finish.writeUTF("");
		finish.writeInt(22); finish.writeUTF("Rival"); finish.writeInt(5); finish.writeInt(860); finish.writeUTF("100004567890123");
		Assert.Equal("100004567890123", Field(new SCEFinishPlayRsp(finish.toBytes()), "oppFbId"));
	}

	static byte[] UserInfo(string country)
	{
		ServerPacket packet = new ServerPacket(MessageTags.SC_USER_INFO, 1);
		packet.writeUTF(country);
		return packet.toBytes();
	}

	[Fact]
	public void QueuedServerMessagesRunInArrivalOrder()
	{
		ByteBuffer buffer = new ByteBuffer(65000);
		buffer.add(UserInfo("VN"));
		buffer.add(UserInfo("US"));
		new GameObject("main").AddComponent<RenbeDorMain>();

		// One message a frame: the first that arrived runs first.
		Engine.Step();
		Assert.Equal("VN", RenbeDorContext.country);
		Engine.Step();
		Assert.Equal("US", RenbeDorContext.country);
	}

	[Fact]
	public void OfflineQueueIsSentOnceAfterLogin()
	{
		CSEUseGemCoinsReq.SaveJson(0, 40, "upgrade troop: archer");
		MemoryStream sent = new MemoryStream();
		TestClient.Stream.SetValue(ConnectionManager.Instance, sent);
		ConnectionManager.Instance.isOnline = true;

		// The user info logs the client in, and the queued request goes to the server.
		new SCUserInfo(UserInfo("US")).execute();
		long first = sent.Length;
		Assert.True(first > 0);
		Assert.Empty(GameSharePref.GetQueueFromPreference().queueList);

		// A second login sends nothing again.
		new SCUserInfo(UserInfo("US")).execute();
		Assert.Equal(first, sent.Length);
	}

	[Fact]
	public void UnpaidPurchaseEndsInShopFailurePathAndSendsNothing()
	{
		Engine.PrefabProvider = path => {
			GameObject go = new GameObject(path);
			if (path == "WindowShop") go.AddComponent<ShopManager>();
			if (path == "LoadingSystem") go.AddComponent<LoadingSystem>();
			return go;
		};

		// Online, with what is sent going into a stream of our own.
		MemoryStream sent = new MemoryStream();
		TestClient.Stream.SetValue(ConnectionManager.Instance, sent);
		ConnectionManager.Instance.isOnline = true;
		ConnectionManager.Instance.isReceivedUserInfo = true;

		try
		{
			ShopManager shop = ShopManager.Instance;
			shop.Show();
			Engine.Step();
			GameObject itemGo = new GameObject("gems_100");
			ItemShop item = itemGo.AddComponent<ItemShop>();
			item.sku = "gems_100";
			shop.gemManager.AddItem(item);

			// The stand-in's default: unpaid.
			shop.gemManager.OnItemClick(item.index);
			Assert.True(LoadingSystem.Instance.IsShowwing);
			Engine.Step();
			Engine.Step();
			Assert.False(LoadingSystem.Instance.IsShowwing);
			Assert.Equal(0, sent.Length);

			// Control: a purchase the test makes succeed is reported to the server.
			OpenIAB.TestNextPurchase("gems_100");
			shop.gemManager.OnItemClick(item.index);
			Engine.Step();
			Engine.Step();
			Assert.False(LoadingSystem.Instance.IsShowwing);
			Assert.True(sent.Length > 0);
		}
		finally
		{
			Engine.PrefabProvider = null;
		}
	}
}
