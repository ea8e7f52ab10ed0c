// Stands in for Utage's AdvEngine; plays a scenario as a single page of text and renders nothing.
using UnityEngine;

namespace Utage
{
	public class AdvEngine : MonoBehaviour
	{
		public AdvUiManager UiManager;

		AdvConfig config = new AdvConfig();
		AdvParamManager param = new AdvParamManager();
		AdvPage page;
		string startScenarioLabel = "Start";
		bool isWaitBootLoading = true;
		bool isEndScenario;

		public AdvConfig Config { get { return config; } }
		public AdvPage Page { get { return page ?? (page = new AdvPage(this)); } }
		public AdvParamManager Param { get { return param; } }

		public string StartScenarioLabel
		{
			get { return startScenarioLabel; }
			set { startScenarioLabel = value; }
		}

		public bool IsWaitBootLoading { get { return isWaitBootLoading; } }

		public bool IsEndScenario { get { return isEndScenario; } }

		internal AdvSettingDataManager SettingData { get; private set; }
		public AdvScenarioDataExported[] ScenarioData { get; private set; }
		internal string RootDirName { get; private set; }

		internal void BootFromExportData(AdvSettingDataManager setting, AdvScenarioDataExported[] scenarios, string rootDirName)
		{
			SettingData = setting;
			ScenarioData = scenarios;
			RootDirName = rootDirName;
			isWaitBootLoading = false;
		}

		public void StartScenario(string label)
		{
			isEndScenario = false;
			// Shows only the label in brackets, such as "[Start]"; Utage runs the scenario's
			// commands from that label.
			Page.Begin("[" + label + "]");
			if (UiManager != null) UiManager.Open();
		}

		internal void EndScenario()
		{
			isEndScenario = true;
			if (UiManager != null) UiManager.Close();
		}

		void Update()
		{
			if (page != null) page.Advance(Time.deltaTime);
		}
	}
}
