/*
 * Loading screen that runs one StorageManager download method on a worker thread, chosen by the
 * "type" argument. It closes itself once that thread has finished. While the thread runs, Update
 * cycles background textures and OnGUI reads the manager's counters to draw a progress bar and a
 * done/total label.
 */
using System.Collections;
using System.Threading;
using UnityEngine;

public class Loading : TorsatoBasePopup
{
	#region Variable
	public Texture[] LoadintTexs;
	public UITexture BgTex;
	public UIProgressBar BarPg;
	public UITexture BarTex;
	public UILabel	ProgressLabel;

	public float TexChangeTime = 1.0f;
	private int m_sTexIndex;
	private int m_sTexCnt;
	private float m_fCurTimer;

	private StorageManager sm;
	private Thread thread;

	private GeneralEnum.LoagingType loadingType;

	private int total;
	private int done;
	#endregion

	#region GameLoop
	public override void Initialize(Hashtable args)
	{
		loadingType = (GeneralEnum.LoagingType)args["type"];
	}

	// Use this for initialization
	void Start()
	{
		m_sTexIndex = 0;
		m_sTexCnt = LoadintTexs.Length;

		sm = this.gameObject.AddComponent<StorageManager>();
		switch (loadingType)
		{
		case GeneralEnum.LoagingType.Initial:
			// Paid and Restore pass the whole GameData, Insentive passes the selected character
			// and Update passes an empty string. An unmatched type leaves thread null, so Update
			// never closes the popup.
			thread = new Thread(new ThreadStart(sm.DownloadOnInstall));
			thread.Start();
			break;
		case GeneralEnum.LoagingType.Paid:
			thread = new Thread(new ParameterizedThreadStart(sm.DownloadOnPayment));
			thread.Start(GameDataManager.GameDatas);
			break;
		case GeneralEnum.LoagingType.Insentive:
			thread = new Thread(new ParameterizedThreadStart(sm.DownloadOnInsentive));
			thread.Start(GameDataManager.GameDatas.selected_charactor);
			break;
		case GeneralEnum.LoagingType.Restore:
			thread = new Thread(new ParameterizedThreadStart(sm.DownloadForRestore));
			thread.Start(GameDataManager.GameDatas);
			break;
		case GeneralEnum.LoagingType.Update:
			string info = string.Empty;
			thread = new Thread(new ParameterizedThreadStart(sm.DownloadOnUpdate));
			thread.Start(info);
			break;
		default:
			break;
		}
	}

	// Update is called once per frame
	void Update()
	{
		m_fCurTimer += Time.deltaTime;
		// Resetting the timer to 0 drops any overshoot. With 3 textures the index runs 0, 1, 2, 0,
		// advancing once every TexChangeTime seconds.
		if (m_fCurTimer >= TexChangeTime)
		{
			m_fCurTimer = 0.0f;
			++m_sTexIndex;
			if (m_sTexIndex > m_sTexCnt - 1)
			{
				m_sTexIndex = 0;
			}
			BgTex.mainTexture = LoadintTexs[m_sTexIndex];
		}

		if (thread != null && !thread.IsAlive)
		{
			GameDataManager.SaveData();
			Close();
		}
	}

	private void OnGUI()
	{
		total = sm.TotalNum;
		done = sm.DoneNum;
		if (total == 0 || done == 0)
		{
			BarPg.value = 0.0f;
		}
		else
		{
			// E.g. 3 done of 12 total gives 0.25, which also scales the bar texture to a quarter
			// width. The zero check above avoids dividing by a total of 0.
			BarPg.value = (float)done / (float)total;
		}
		BarTex.transform.localScale = new Vector3(BarPg.value, 1.0f, 1.0f);
		ProgressLabel.text = string.Format("{0}/{1}", done, total);
	}

	void OnApplicationQuit()
	{
		if (thread != null)
		{
			thread.Abort();
		}
	}
	#endregion
}
