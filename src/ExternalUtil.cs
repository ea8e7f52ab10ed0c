/*
 * Opens external apps and web pages for sharing, store review and support mail, building each
 * request as a URL and handing it to Application.OpenURL. Awake caches the ResourceText instance
 * in a static field and takes the store URL from its language text; every public method reads
 * these, so Awake must have run first. Each public method first checks network reachability and
 * returns false when offline, without opening anything. Otherwise it returns true once the URL is
 * handed off, which says nothing about whether the user actually posted or sent anything.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

/// <summary>
/// 外部サービス（Twitter, Facebookなど）との連携サービス
/// </summary>
public class ExternalUtil : MonoBehaviour
{
    private const string  PLAYER_PREFS_TWITTER_USER_ID           = "TwitterUserID";
	private const string  PLAYER_PREFS_TWITTER_USER_SCREEN_NAME  = "TwitterUserScreenName";
	private const string  PLAYER_PREFS_TWITTER_USER_TOKEN        = "TwitterUserToken";
	private const string  PLAYER_PREFS_TWITTER_USER_TOKEN_SECRET = "TwitterUserTokenSecret";

	
	/// <summary>
	/// Only a default: Awake replaces it with the localized store URL, which the invite, share and
	/// review links all use.
	/// </summary>
	private string       storeURL = "http://www.game-store.example/";
	private static ResourceText rt;

	void Awake()
	{
        rt = ResourceText.Instance;
        storeURL = rt.LanguageText.GPUrl;
    }

    /// <summary>
    /// 外部連携サービス
    /// </summary>
    public enum ExternalConnectType
    {
        TWITTER,
        FACEBOOK,
        MAIL,
    }
    
    /// <summary>
    /// 各SNS共通の招待広告を投稿する
    /// </summary>
    /// <returns>成否</returns>
    public bool ShareWithInvite(ExternalConnectType connectType)
    {
        if( UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable )
		{
			return false;
		}

		string url = storeURL;
		string subject = rt.LanguageText.MailSubject;
		// The localized template receives the invite code as {0} and the store URL as {1}; the
		// Twitter branch rebuilds the body from a different template, and the Facebook branch does
		// not use it.
		string body = string.Format(rt.LanguageText.MailBody, Util.GetInviteCode(false, string.Empty), url);

		// メール
		if (connectType == ExternalConnectType.MAIL)
		{
            // Subject and body are percent-encoded so spaces, line breaks and & in the text cannot
            // split the mailto query; no recipient is given, so the user picks one.
            Application.OpenURL("mailto:?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
		}
		// ツイート
		else if (connectType == ExternalConnectType.TWITTER)
		{
            body = string.Format(rt.LanguageText.InviteShareBody, Util.GetInviteCode(false, string.Empty), url);
			UnityEngine.Application.OpenURL("https://twitter.com/intent/tweet?text="
                + Uri.EscapeDataString(body));
		}
		// フェイスブックシェア
		else if (connectType == ExternalConnectType.FACEBOOK)
		{
			string url_e    = Uri.EscapeDataString(url);
			// Facebook's sharer takes only the URL, so no invite code or text is posted this way.
			UnityEngine.Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u="+url_e);
		}


        return true;
    }
    
    /// <summary>
    /// インセンティブ付きシェア(基本としてSNS投稿に利用)
    /// </summary>
    /// <returns>成否</returns>
    public bool ShareWithInsentive(ExternalConnectType connectType)
    {
	   if( UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable )
		{
			return false;
		}
		string url  = storeURL;
        string body = string.Format(rt.LanguageText.ShareBody, url);
        
        // ツイート
        if(connectType == ExternalConnectType.TWITTER)
        {
			// The incentive is granted as soon as the tweet page is requested, whether or not the
			// user goes on to post.
			Util.AddInsentive(Util.InsentiveType.Tweet);
            body = Uri.EscapeDataString(body);
            UnityEngine.Application.OpenURL("https://twitter.com/intent/tweet?text="+body);
        }
        // フェイスブックシェア
        else if(connectType == ExternalConnectType.FACEBOOK)
        {
			Util.AddInsentive(Util.InsentiveType.Tweet);
            string url_e    =  Uri.EscapeDataString(url);
            UnityEngine.Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u="+url_e);
        }

        return true;
    }

	public bool ExecuteReview()
	{
		if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
		{
			return false;
		}
		
		Application.OpenURL(storeURL);

		return true;
	}
	
    /// <summary>
    /// お問い合わせメールを実行する
    /// </summary>
    /// <returns>成否</returns>
    public bool CallMailFormForContact()
    {
	    if( UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable )
		{
			return false;
		}
		
		// The device identifier goes through Util.GetHashCode, and the result appears in both
		// subject and body, so one mail can be tied to one device.
		string userId    = Util.GetHashCode(SystemInfo.deviceUniqueIdentifier);
		string subject   = rt.LanguageText.ContactSubject+"["+userId+"]";
		string body      = rt.LanguageText.ContactBody+"userId:"+userId+" useragent:"
                           +SystemInfo.operatingSystem;
		string send_to   = rt.LanguageText.ContactTo;
		
		subject = Uri.EscapeDataString(subject);
		body    = Uri.EscapeDataString(body);
		// The recipient comes from localized text and is inserted as is; only subject and body are
		// encoded.
		Application.OpenURL("mailto:"+send_to+"?subject="+subject+"&body="+body);
		return true;
    }
}
