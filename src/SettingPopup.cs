/*
 * Settings popup for text speed, message window alpha, and BGM and SE volume and mute, all stored
 * on GameDataManager.GameDatas. Awake loads the stored values into the four sliders and paints the
 * mute toggles. Initialize can receive an AdvConfig. Each slider or toggle callback writes to
 * GameData, to the sound manager and, when present, to that AdvConfig. Close saves the data before
 * it runs the close callback and destroys the popup.
 */
using System;
using System.Collections;
using UnityEngine;

using LitJson;
using Utage;
using Torsato.Lib;

public class SettingPopup : TorsatoBasePopup
{
	#region Variable
	public UIScrollBar SpeedBar;
	public UIScrollBar AlphaBar;
	public UIScrollBar BgmBar;
	public UIScrollBar SeBar;
	public Texture On_OnBtnImg;
	public Texture Off_OnBtnImg;
	public Texture On_OffBtnImg;
	public Texture Off_OffBtnImg;
	public UITexture BgmOnBtnTex;
	public UITexture BgmOffBtnTex;
	public UITexture SeOnBtnTex;
	public UITexture SeOffBtnTex;
	public GameObject BgObj;
	public GameObject CloseBtnObj;

	private GameData m_pGameData;
	private bool m_bIsAdventure;
	private AdvConfig m_pAdvConfig;
	#endregion

	#region GameLoop
	void Awake()
	{
		m_pGameData = GameDataManager.GameDatas;
		SpeedBar.value = (float)m_pGameData.text_speed_value;
		AlphaBar.value = (float)m_pGameData.window_alpha_value;
		BgmBar.value = (float)m_pGameData.bgm_volume;
		SeBar.value = (float)m_pGameData.se_voluem;
		bgmSwitch();
		seSwitch();
	}

	public override void Initialize(Hashtable args)
    {
		if (args != null)
        {
			// Both keys are cast without checks, so non-null args must carry a bool and an
			// AdvConfig. With null args m_pAdvConfig stays null, and every AdvConfig update below
			// is skipped.
			m_bIsAdventure = (bool)args["adventure"];
			m_pAdvConfig = (AdvConfig)args["adv_config"];
		}
        else
        {
			m_bIsAdventure = false;
		}
    }

	// Use this for initialization
	void Start ()
	{
		// The background and close button appear only in adventure mode.
		BgObj.SetActive(m_bIsAdventure);
		CloseBtnObj.SetActive(m_bIsAdventure);
	}

	private void bgmSwitch()
	{
		// When muted, the On button shows its off-state image and the Off button shows its
		// on-state image; when not muted, it is the reverse.
		if (m_pGameData.bgm_mute)
		{
			BgmOnBtnTex.mainTexture = On_OffBtnImg;
			BgmOffBtnTex.mainTexture = Off_OnBtnImg;
		}
		else
		{
			BgmOnBtnTex.mainTexture = On_OnBtnImg;
			BgmOffBtnTex.mainTexture = Off_OffBtnImg;
		}
	}

	private void seSwitch()
	{
		if (m_pGameData.se_mute)
		{
			SeOnBtnTex.mainTexture = On_OffBtnImg;
			SeOffBtnTex.mainTexture = Off_OnBtnImg;
		}
		else
		{
			SeOnBtnTex.mainTexture = On_OnBtnImg;
			SeOffBtnTex.mainTexture = Off_OffBtnImg;
		}
	}
	#endregion

	#region View_Callback
	public void OnChangeSpeedValue(float val)
	{
		// Rounds to two decimals, away from zero at midpoints, before storing, e.g. 0.125 becomes
		// 0.13.
		double v = Math.Round(val, 2, MidpointRounding.AwayFromZero);

		m_pGameData.text_speed_value = v;
		if (m_pAdvConfig != null)
        {
			m_pAdvConfig.MessageSpeed = (float)v;
		}
	}

	public void OnChangeAlphaValue(float val)
	{
		double v = Math.Round(val, 2, MidpointRounding.AwayFromZero);

		m_pGameData.window_alpha_value = v;
		if (m_pAdvConfig != null)
		{
			// The stored alpha is inverted into transparency, e.g. 0.3 gives a transparency of
			// 0.7.
			m_pAdvConfig.MessageWindowTransparency = (float)(1.0 - v);
		}
	}

	public void OnChangeBgmValue(float val)
	{
		double v = Math.Round(val, 2, MidpointRounding.AwayFromZero);

		m_pGameData.bgm_volume = v;
		if (m_pSoundMng != null)
        {
			// The sound manager gets the unrounded slider value; GameData and AdvConfig get the
			// rounded one. While muted the level is only saved, and the output stays at 0.
			m_pSoundMng.SetBgmVolume((m_pGameData.bgm_mute) ? 0.0f : val);
		}
		if (m_pAdvConfig != null)
		{
			// BGM volume also drives ambience, just as SE volume drives voice below; while muted
			// both get 0.
			m_pAdvConfig.BgmVolume = m_pAdvConfig.AmbienceVolume = (m_pGameData.bgm_mute) ? 0.0f : (float)v;
		}
	}

	public void OnChangeSeValue(float val)
	{
		double v = Math.Round(val, 2, MidpointRounding.AwayFromZero);

		m_pGameData.se_voluem = v;
		if (m_pSoundMng != null)
        {
			m_pSoundMng.SetSeVolume((m_pGameData.se_mute) ? 0.0f : val);
		}
		if (m_pAdvConfig != null)
		{
			m_pAdvConfig.SeVolume = m_pAdvConfig.VoiceVolume = (m_pGameData.se_mute) ? 0.0f : (float)v;
		}
	}

	public void OnClickToggleBgm()
	{
		if (m_pSoundMng != null)
		{
			m_pSoundMng.PlaySe(SoundManager.eSe.Decide);
		}

		// The flag is flipped first so that bgmSwitch and the volume calls read the new state.
		// Unmuting restores the stored, rounded level.
		GameDataManager.GameDatas.bgm_mute = !GameDataManager.GameDatas.bgm_mute;
		bgmSwitch();

		if (m_pSoundMng != null)
		{
			m_pSoundMng.SetBgmVolume((GameDataManager.GameDatas.bgm_mute) ? 0.0f : (float)GameDataManager.GameDatas.bgm_volume);
		}
		if (m_pAdvConfig != null)
		{
			m_pAdvConfig.BgmVolume = m_pAdvConfig.AmbienceVolume = (GameDataManager.GameDatas.bgm_mute) ? 0.0f : (float)GameDataManager.GameDatas.bgm_volume;
		}
	}

	public void OnClickToggleSe()
	{
		if (m_pSoundMng != null)
		{
			m_pSoundMng.PlaySe(SoundManager.eSe.Decide);
		}

		GameDataManager.GameDatas.se_mute = !GameDataManager.GameDatas.se_mute;
		seSwitch();

		if (m_pSoundMng != null)
		{
			m_pSoundMng.SetSeVolume((GameDataManager.GameDatas.se_mute) ? 0.0f : (float)GameDataManager.GameDatas.se_voluem);
		}
		if (m_pAdvConfig != null)
		{
			m_pAdvConfig.SeVolume = m_pAdvConfig.VoiceVolume = (GameDataManager.GameDatas.se_mute) ? 0.0f : (float)GameDataManager.GameDatas.se_voluem;
		}
	}

    public void OnClickCloseBtn()
    {
		Close();
    }

    /// <summary>
    /// Saves before CloseCallback runs, so the callback sees the written settings, then disposes
    /// and destroys the popup object.
    /// </summary>
    public override void Close()
    {
		GameDataManager.SaveData();
		if (CloseCallback != null)
		{
			CloseCallback();
		}
		PopupDispose();
		Destroy(this.gameObject);
	}
    #endregion
}
