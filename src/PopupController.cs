/*
 * Opens popups from prefabs and keeps at most one current popup. Initialize stores this instance
 * as a static singleton that the static CallPopup and ClosePopup use. CallPopup loads the prefab
 * named after the ePopup member and instantiates it under this object. It hands the popup script
 * the caller's args and close callback, then destroys whichever popup was current before.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Popup管理
/// add実装時は以下を実装
/// 1. PopupController.ePopup列挙体にファイル名を追加
/// 2. Resources/Prefabs/Popup以下にファイルを作成
/// 3. PopupControllerから呼び出し
/// </summary>
public class PopupController : MonoBehaviour
{
	public Torsato.Lib.SoundManager SoundManager;
	public enum ePopup
	{
		StorySelectPopup,
		AnotherStorySelectPopup,
		SettingPopup,
		NameInputPopup,
		HowToPopup,
		QandAPopup,
		StillPopup,
		StoryStartPopup,
		StoryEndPopup,
		DebugPopup,
		MessagePopup,
		AutoImagePopup,
		ImagePopup,
		InputInvitePopup,
		NewsPopup,
		Loading,
	}

	// クラスインスタンス
	static PopupController s_pInstance = null;

	// ポップアップ親オブジェクト
	Transform m_pPopupParent = null;
	// 表示中ポップアップ
	TorsatoBasePopup m_pCurPopup = null;

	/// <summary>
	/// The ePopup member name fills the placeholder, so ePopup.Loading loads
	/// "Prefabs/Popup/Loading" from Resources.
	/// </summary>
	public string PrefabDirPathFormat = "Prefabs/Popup/{0}";

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( GameManager gameMng = null )
	{
		if( gameMng != null )
		{
			SoundManager = gameMng.SoundManagerCom;
		}

		// Must run before any CallPopup; until then CallPopup only logs a warning and returns
		// null.
		s_pInstance = this;

		m_pPopupParent = this.transform;
	}

	/// <summary>
	/// ポップアップ表示
	/// </summary>
	/// <param name="popupType">表示Popupのenum識別子</param>
	/// <param name="args">パラメータ 必要に応じて内容を変更</param>
	public static TorsatoBasePopup CallPopup( ePopup popupType, Hashtable args = null, System.Action closeCallback = null )
	{
		if( s_pInstance == null )
		{
			Debug.LogWarning( "PopupController is null." );
			return null;
		}

		// ポップアップ取得
		string path = string.Format( s_pInstance.PrefabDirPathFormat, popupType );
		GameObject pPopup = Resources.Load( path ) as GameObject;
		if( pPopup == null )
		{
			Debug.LogWarning( string.Format( "popup is undefind... path={0}", path ) );
			return null;
		}

		// ポップアップ インスタンス生成
		GameObject PopupInstance = GameObject.Instantiate( pPopup ) as GameObject;
		PopupInstance.transform.parent = s_pInstance.m_pPopupParent;
		// Copies the prefab's local position and scale after reparenting so the popup keeps its
		// authored layout under the new parent.
		PopupInstance.transform.localPosition = pPopup.transform.localPosition;
		PopupInstance.transform.localScale = pPopup.transform.localScale;

		// Popup初期化
		TorsatoBasePopup pScript = PopupInstance.GetComponent<TorsatoBasePopup>();
		if( pScript != null )
		{
			// The parent and callback are set before Initialize so the popup already has them
			// while initializing.
			pScript.SetParentScript( s_pInstance, closeCallback );
			pScript.Initialize( args );
		}

		// 以前のポップアップ監視下にある場合破棄する
		if( s_pInstance.m_pCurPopup != null )
		{
			// The old popup is torn down after the new one is initialized, so opening a popup
			// replaces the current one rather than stacking on it.
			s_pInstance.m_pCurPopup.PopupDispose();
			GameObject.Destroy( s_pInstance.m_pCurPopup.gameObject );
		}

		// This holds null when the prefab has no TorsatoBasePopup, and then IsCurrentPopup
		// reports false.
		s_pInstance.m_pCurPopup = pScript;

		return pScript;
	}

	/// <summary>
	/// ポップアップ閉じる
	/// </summary>
	public static void ClosePopup()
	{
		if( s_pInstance.m_pCurPopup != null )
		{
			s_pInstance.m_pCurPopup.Close();
			// Clearing the reference makes IsCurrentPopup false until another popup opens.
			s_pInstance.m_pCurPopup = null;
		}
	}

	// SoundManager取得
	public Torsato.Lib.SoundManager SoundMng
	{
		get 
		{
			if( SoundManager == null )
			{
				return null;
			}

			return SoundManager; 
		}
	}

	// 現在確認中のポップアップ存在チェック
	public static bool IsCurrentPopup{ get{ return s_pInstance != null && s_pInstance.m_pCurPopup != null; } }

} // class PopupController
