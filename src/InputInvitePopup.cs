/*
 * Lets the player enter another player's invite code to unlock a scenario. Start closes the popup
 * when a code was already entered or the device is offline. The submit handler checks the input
 * locally first, and only when every check passes does it start ExecInvite. ExecInvite looks up
 * the code, updates that invite record, grants an unlock, sets and saves the entered flag, and
 * shows an image popup. Each failure is reported through a message popup.
 */
using Torsato.Lib;
using UnityEngine;
using System.Collections;

public class InputInvitePopup : TorsatoBasePopup {

	public UILabel InputInviteLabel;
	public UIInput InviteInput;
	
	// Use this for initialization
	void Start () {
		// The two checks are independent, so an offline device still gets the message popup even
		// when the popup was already closed for an entered code.
		if (GameDataManager.GameDatas.is_code_inputed) Close();
		if (Application.internetReachability == NetworkReachability.NotReachable ) {
			Hashtable hash = new Hashtable();
			hash.Add("message_text","通信できませんでした。¥n通信環境のあるところで再度アクセスしてください");
			PopupController.CallPopup(PopupController.ePopup.MessagePopup,hash,null);
			Close();
		}
	}
	
	public void OnInput(){
		// Copies the typed text into the label on each input event.
		InputInviteLabel.text = InviteInput.value;
	}
	
	public void OnClickCloseBtn(){
		m_pSoundMng.PlaySe(SoundManager.eSe.Decide);
		Close();
	}
	
	public void OnClickSubmitButton(){
		m_pSoundMng.PlaySe(SoundManager.eSe.Decide);
		// The checks run in order and the first match sets the error: for example, a 7-character
		// code that is not the player's own fails on length. The coroutine starts only when no
		// check matches.
		string error = string.Empty;
		
		if ( Application.internetReachability == NetworkReachability.NotReachable ) {
			error = "通信できませんでした。¥n通信環境のあるところで再度アクセスしてください";
		}else if (GameDataManager.GameDatas.is_code_inputed){
			error = "招待コード入力済です";
		}else if (InviteInput.value == GameDataManager.GameDatas.invite_code){
			error = "自分の招待コードでシナリオ開放はできません";
		}else if (InviteInput.value.Length != 8){
			error = "不正な招待コードです";
		}else{
			StartCoroutine(ExecInvite());
		}
		
		if ( !string.IsNullOrEmpty( error ) ) {
			Hashtable hash = new Hashtable();
			hash.Add("message_text",error);
			PopupController.CallPopup(PopupController.ePopup.MessagePopup,hash,null);
		}
	}
	
	IEnumerator ExecInvite(){
		string errorMessage = string.Empty;
		DBModel m = new GameObject("DBModel").AddComponent<DBModel>();
		InviteCondition ic = null;
		
		// Waits for the lookup, whose callback stores the result in ic. A null result means no
		// record exists for the code.
		yield return StartCoroutine(m.GetInviteData(InviteInput.value,(InviteCondition ret) => ic = ret));
		Debug.Log(ic);
		
		if (ic == null){
			errorMessage = "不正な招待コードです";
		}else{
			// invite_condition更新
			ic.InputCount ++;
			ic.UpdateDate = Util.GetUnixTimestamp();
			m.UpdateInviteCondition(ic);
			//シナリオ開放
			GameManager.eCharactor openChara = Util.AddInsentive(Util.InsentiveType.Invite);
			// None means nothing could be unlocked; the entered flag stays false, so the player
			// can submit again.
			if (openChara == GameManager.eCharactor.None){
				errorMessage = "開放できるシナリオはありません";
			}else{
				// invite_code入力済フラグON
				GameDataManager.GameDatas.is_code_inputed = true;
				GameDataManager.SaveData();
				// イメージポップアップ呼出
				int imageNum = 0;
				// Kaji maps to image 1, Kuryu to 2 and Kurosaki to 3; any other value keeps 0.
				switch(openChara){
					case GameManager.eCharactor.Kaji: 	imageNum = 1; break;
					case GameManager.eCharactor.Kuryu: 	imageNum = 2; break;
					case GameManager.eCharactor.Kurosaki: 	imageNum = 3; break;
				}
				
				Hashtable args = new Hashtable();
				args.Add("background", imageNum);
				PopupController.CallPopup(PopupController.ePopup.ImagePopup,args,null);				
			}
		}
		
		if (!string.IsNullOrEmpty(errorMessage)){
			Hashtable args = new Hashtable();
			args.Add("message_text",errorMessage);
			PopupController.CallPopup(PopupController.ePopup.MessagePopup,args,null);
		}
	}
}
