/*
 * Shows the page at Url in a web view with 5-pixel margins, or closes at once when the network is
 * not reachable.
 */
using UnityEngine;

public class NewsPopup : TorsatoBasePopup
{
	public string Url;

	private WebViewObject webViewObject;


	// Use this for initialization
	void Start()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Close();
		}
		else
		{
			webViewObject = gameObject.GetComponent<WebViewObject>();
			webViewObject.Init(
				(string str) =>
				{
					Close();
				});
			webViewObject.LoadURL(Url);
			webViewObject.SetMargins(5, 5, 5, 5);
			webViewObject.SetVisibility(true);
		}
	}

	public void OnCloseBtnClick()
	{
		Close();
	}
}
