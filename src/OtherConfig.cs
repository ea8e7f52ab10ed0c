/*
 * Holds XML-mapped configuration types and a lazily created holder that reads two of them from
 * bundled resources. ResourceContents maps a List root of c elements, each with a Key and a
 * textual Size, and turns them into a key-to-size dictionary. ResourceText loads the connection
 * settings and the language text from Resources on the first access of Instance and keeps them for
 * the rest of the run. ExternalConnectConfig and LanguageTextConfig are the shapes those two XML
 * files deserialize into.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

#region ResourceContents

[XmlRoot("List")]
[Serializable]
public class ResourceContents
{
    [XmlElement("c")]
    public List<ResourceContent> Content { get; set; }

    /// <summary>
    /// Builds a key-to-size map: a c element with Key a.png and Size 1024 gives a.png → 1024. A
    /// repeated key makes Dictionary.Add throw, and a Size that is not an integer makes long.Parse
    /// throw.
    /// </summary>
    public Dictionary<string, long> ToDictionary()
    {
        Dictionary<string, long> dic = new Dictionary<string, long>();
        foreach (var content in Content)
        {
            dic.Add(content.Key, long.Parse(content.Size));
        }
        return dic;
    }
}

[Serializable]
public class ResourceContent
{
    [XmlElement("Key")]
    public string Key { get; set; }

    [XmlElement("Size")]
    public string Size { get; set; }
}

#endregion

#region ResourceText

public sealed class ResourceText
{
    private static ResourceText _instance = null;

    /// <summary>
    /// Private so that instances come only from Instance; a resource that is missing leaves its
    /// property null rather than throwing.
    /// </summary>
    private ResourceText()
    {
        var resource = Resources.Load<TextAsset>("Text/ConnectSettings");
        if (resource != null)
            ExternalConnect = Util.Deserialize<ExternalConnectConfig>(resource.text);
        // Dropping the reference before UnloadUnusedAssets lets the TextAsset be released, since
        // only the deserialized object is kept.
        resource = null;
        Resources.UnloadUnusedAssets();

        resource = Resources.Load<TextAsset>("Text/lang");
        if (resource != null)
            LanguageText = Util.Deserialize<LanguageTextConfig>(resource.text);
        resource = null;
        Resources.UnloadUnusedAssets();
    }

    public ExternalConnectConfig ExternalConnect { get; private set; }
    public LanguageTextConfig LanguageText { get; private set; }

    public static ResourceText Instance
    {
        get
        {
            // Created on the first read and reused afterwards, so the files are parsed once per
            // run.
            if (_instance == null)
            {
                _instance = new ResourceText();
            }
            return _instance;
        }
    }
}

[XmlRoot("ConnectConfig")]
[Serializable]
public class ExternalConnectConfig
{
    [XmlElement("Version")]
    public string Version { get; set; }

    [XmlElement("DynamoDBAccessKey")]
    public string DynamoDBAccessKey { get; set; }

    [XmlElement("DynamoDBSecretKey")]
    public string DynamoDBSecretKey { get; set; }

    [XmlElement("RegionEndPoint")]
    public string RegionEndPoint { get; set; }

    [XmlElement("TwitterAccessKey")]
    public string TwitterAccessKey { get; set; }

    [XmlElement("TwitterSecretKey")]
    public string TwitterSecretKey { get; set; }

    [XmlElement("S3StorageAccessKey")]
    public string S3StorageAccessKey { get; set; }

    [XmlElement("S3StorageSecretKey")]
    public string S3StorageSecretKey { get; set; }

    [XmlElement("CognitoIdentityPoolId")]
    public string CognitoIdentityPoolId { get; set; }

    [XmlElement("AppId")]
    public string AppId { get; set; }

    [XmlElement("S3BucketName")]
    public string S3BucketName { get; set; }

    [XmlElement("CognitoRoleId")]
    public string CognitoRoleId { get; set; }

    [XmlElement("AWSAccount")]
    public string AWSAccount { get; set; }

    [XmlElement("CloudFrontURL")]
    public string CloudFrontURL { get; set; }
}

[XmlRoot("LanguageText")]
[Serializable]
public class LanguageTextConfig
{
    [XmlElement("MailSubject")]
    public string MailSubject { get; set; }

    [XmlElement("MailBody")]
    public string MailBody { get; set; }

    [XmlElement("InviteShareBody")]
    public string InviteShareBody { get; set; }

    [XmlElement("ShareBody")]
    public string ShareBody { get; set; }

    [XmlElement("ShareImage")]
    public string ShareImage { get; set; }

    [XmlElement("ASUrl")]
    public string ASUrl { get; set; }

    [XmlElement("GPUrl")]
    public string GPUrl { get; set; }

    [XmlElement("ContactSubject")]
    public string ContactSubject { get; set; }

    [XmlElement("ContactBody")]
    public string ContactBody { get; set; }

    [XmlElement("ContactTo")]
    public string ContactTo { get; set; }
}

#endregion
