/*
 * Loads the application configuration once, on first access, from an XML text asset in Resources
 * and exposes it through a lazily created singleton. The AppSetting constructor reads the asset
 * and turns it into an AppConfig with Util.Deserialize, then asks Unity to unload unused assets.
 * AppConfig maps the XML root and element names onto string properties.
 */
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// シングルトンパターン
/// </summary>
public sealed class AppSetting {
    // 変数
    private static AppSetting _instance = null;

    public AppConfig appConfig { get; private set; }

    private AppSetting() {
        // AppSettingのロードと取得
        TextAsset obj = Resources.Load<TextAsset>(
            "Text/AppSettings");
        // If the asset cannot be loaded, appConfig stays null, so readers of Instance.appConfig
        // must handle null.
        if (obj != null) {
            appConfig = Util.Deserialize<AppConfig>(obj.text);
        }

        // リソース開放
        obj = null;
        Resources.UnloadUnusedAssets();
    }

    public static AppSetting Instance {
        get {
            // The first access builds the instance and triggers the asset load; every later access
            // returns that same object.
            if (_instance == null) {
                _instance = new AppSetting();
            }
            return _instance;
        }
    }
}

/// <summary>
/// AppSettingに対応する.
/// </summary>
[System.Serializable, XmlRoot("ApplicationConfig")]
public class AppConfig {
    [XmlElement("Version")]
    public string Version { get; set; }


    /// <summary>
    /// AWS DynamoDB(register)
    /// </summary>
    [XmlElement("DynamoDBAccessKey")]
    public string DynamoDBAccessKey { get; set; }
    [XmlElement("DynamoDBSecretKey")]
    public string DynamoDBSecretKey { get; set; }

    [XmlElement("RegionEndPoint")]
    public string RegionEndPoint { get; set; }

    /// <summary>
    /// SNS
    /// </summary>
    [XmlElement("TwitterAccessKey")]
    public string TwitterAccessKey { get; set; }
    [XmlElement("TwitterSecretKey")]
    public string TwitterSecretKey { get; set; }

    /// <summary>
    /// AWS S3
    /// </summary>
    [XmlElement("S3StorageAccessKey")]
    public string S3StorageAccessKey { get; set; }
    [XmlElement("S3StorageSecretKey")]
    public string S3StorageSecretKey { get; set; }

    [XmlElement("AppId")]
    public string AppId { get; set; }
}
