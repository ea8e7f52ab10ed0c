using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

/// <summary>
/// 共通処理
/// </summary>
public static class Util
{
	/// <summary>
	/// インセンティブの種類
	/// </summary>
	public enum InsentiveType
	{
		Tweet,
		Invite,
	}

	/// <summary>
	/// XMLをデシリアライズする
	/// </summary>
	public static T Deserialize<T>(string xml)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using (StringReader reader = new StringReader(xml))
		{
			return (T)serializer.Deserialize(reader);
		}
	}

	/// <summary>
	/// 自分の招待コード。未発行なら空文字、withAppIdならDynamoDBのキー(AppId_コード)
	/// </summary>
	public static string GetInviteCode(bool withAppId, string appId = "")
	{
		string code = GameDataManager.GameDatas.invite_code;
		if (string.IsNullOrEmpty(code))
		{
			return string.Empty;
		}
		return withAppId ? appId + "_" + code : code;
	}

	/// <summary>
	/// インセンティブ付与。Tweetは選択中キャラのシェアフラグ、Inviteは未開放の最初のエクストラストーリーを開放する。
	/// 付与したキャラを返し、何もなければNone
	/// </summary>
	public static GameManager.eCharactor AddInsentive(InsentiveType type)
	{
		GameData data = GameDataManager.GameDatas;
		GameManager.eCharactor chara = GameManager.eCharactor.None;

		switch (type)
		{
			case InsentiveType.Tweet:
				if (data.selected_charactor != GameManager.eCharactor.None)
				{
					chara = data.selected_charactor;
					typeof(GameData).GetField(GameData.CHECK_PROP_TWEET[(int)chara - 1]).SetValue(data, true);
				}
				break;
			case InsentiveType.Invite:
				for (int i = 0; i < GameData.CHECK_PROP_INVITE.Length; i++)
				{
					FieldInfo field = typeof(GameData).GetField(GameData.CHECK_PROP_INVITE[i]);
					if (!(bool)field.GetValue(data))
					{
						field.SetValue(data, true);
						chara = (GameManager.eCharactor)(i + 1);
						break;
					}
				}
				break;
		}

		GameDataManager.SaveData();
		return chara;
	}

	/// <summary>
	/// 購入アイテムのストーリーを開放する。ストアの並び(本編3つ、各キャラ番外編3つずつ)から開放フラグを決める
	/// </summary>
	public static bool AddPurchaseItem(string itemId)
	{
		Soomla.Store.VirtualGood[] goods = new ScenarioStoreAssets().GetGoods();
		int index = Array.FindIndex(goods, g => g.ItemId == itemId);
		if (index < 0)
		{
			return false;
		}

		// OpenDlFlagDestinationsはキャラごとに本編、番外編1～3の順
		int row = (index < 3) ? index * 4 : ((index - 3) / 3) * 4 + (index - 3) % 3 + 1;
		typeof(GameData).GetField(GeneralEnum.OpenDlFlagDestinations[row, 0]).SetValue(GameDataManager.GameDatas, true);
		GameDataManager.SaveData();
		return true;
	}

	/// <summary>
	/// 文字列のハッシュ(16進数)
	/// </summary>
	public static string GetHashCode(string text)
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(text));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}

	/// <summary>
	/// UNIXタイムスタンプ(秒)
	/// </summary>
	public static long GetUnixTimestamp()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	/// <summary>
	/// "1.0.12" -> {1, 0, 12}
	/// </summary>
	public static int[] ConvertVersionStringForCompare(string version)
	{
		return Array.ConvertAll(version.Trim().Split('.'), int.Parse);
	}
}
