using System;
using System.IO;
using System.Reflection;
using OnePF;
using RenbeDor;
using UnityEngine;
using Xunit;

// Issue 4: the company SDK's classes, through the project's own code.
public class Issue4Tests
{
	static Issue4Tests()
	{
		// PlayerPrefs live in this folder; it has to be set before their first use.
		if (Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") == null)
		{
			string folder = Path.Combine(Path.GetTempPath(), "issue4-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		}
	}

	[Fact]
	public void MessageOutIsReadBackByMessageInThroughByteBuffer()
	{
		ConnectionManager.Instance.validationCode = 0x5A;
		RenbeDorContext.listMI.Clear();

		ServerPacket packet = new ServerPacket(MessageTags.SC_SHOP_LIST_RSP, 7);
		packet.writeInt(1);
		packet.writeInt(15000); packet.writeInt(150); packet.writeUTF("8785"); packet.writeUTF("HOL NAP"); packet.writeUTF("Nạp 15k");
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
		Assert.Empty(RenbeDorContext.listMI);
		byte[] rest = new byte[bytes.Length - first.Length];
		Array.Copy(bytes, first.Length, rest, 0, rest.Length);
		buffer.add(rest);

		SCShopListRsp rsp = Assert.IsType<SCShopListRsp>(Assert.Single(RenbeDorContext.listMI));
		Assert.Equal(bytes.Length, rsp.getLength());
		Assert.Equal(MessageTags.SC_SHOP_LIST_RSP, rsp.getTag());
		Assert.Equal(0, rsp.getAppId());
		Assert.Equal(7, ConnectionManager.Instance.curSSequence);
		SMSItem sms = (SMSItem)Assert.Single(rsp.smsItems);
		Assert.Equal(new object[] { 15000, 150, "8785", "HOL NAP", "Nạp 15k" }, new object[] { sms.smsValue, sms.manaValue, sms.dest, sms.content, sms.description });
		CardItem card = (CardItem)Assert.Single(rsp.cardItems);
		Assert.Equal(new object[] { 50000, 600, "Viettel", "Thẻ 50k" }, new object[] { card.cardValue, card.manaValue, card.name, card.description });
		InappItem inapp = (InappItem)Assert.Single(rsp.inappItems);
		Assert.Equal(new object[] { "gems_100", "0.99$", "100 Gems" }, new object[] { inapp.sku, inapp.price, inapp.description });

		RenbeDorContext.listMI.Clear();
		ConnectionManager.Instance.validationCode = 0;
	}

	[Fact]
	public void DataManagerKeepsAValueAcrossAFreshInstance()
	{
		string folder = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
		DataManager.Instance.SaveString("fullname", "Linda");
		DataManager.Instance.SaveInt("usertype", RenbeDorContext.TYPE_LOGIN_FB);

		// Elsewhere the value is not there; back in its folder it is read again from the file.
		string other = Path.Combine(Path.GetTempPath(), "issue4-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", other);
		Assert.Equal("", new DataManager().GetString("fullname"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);

		DataManager fresh = new DataManager();
		Assert.Equal("Linda", fresh.GetString("fullname"));
		Assert.Equal(RenbeDorContext.TYPE_LOGIN_FB, fresh.GetInt("usertype"));
	}

	[Fact]
	public void UnpaidPurchaseEndsInShopFailurePathAndSendsNothing()
	{
		Engine.Reset();
		Engine.PrefabProvider = path => {
			GameObject go = new GameObject(path);
			if (path == "WindowShop") go.AddComponent<ShopManager>();
			if (path == "LoadingSystem") go.AddComponent<LoadingSystem>();
			return go;
		};

		// Online, with what is sent going into a stream of our own.
		MemoryStream sent = new MemoryStream();
		FieldInfo streamField = typeof(ConnectionManager).GetField("stream", BindingFlags.NonPublic | BindingFlags.Instance);
		streamField.SetValue(ConnectionManager.Instance, sent);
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
			ConnectionManager.Instance.isOnline = false;
			ConnectionManager.Instance.isReceivedUserInfo = false;
			streamField.SetValue(ConnectionManager.Instance, null);
			Engine.PrefabProvider = null;
			Engine.Reset();
		}
	}
}
