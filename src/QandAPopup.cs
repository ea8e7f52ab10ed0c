/*
 * Plays the decide sound and opens a contact mail form through a newly created ExternalUtil.
 */
using Torsato.Lib;
using UnityEngine;

public class QandAPopup : TorsatoBasePopup {
	
	public void OnClickAddressBtn(){
		m_pSoundMng.PlaySe(SoundManager.eSe.Decide);
		ExternalUtil util = new GameObject("ExternalUtil").AddComponent<ExternalUtil>();
		util.CallMailFormForContact();
	}	
}
