// Stands in for Utage's AdvEngineStarter; hands exported data to the engine and ends its boot loading.
using UnityEngine;

namespace Utage
{
	public class AdvEngineStarter : MonoBehaviour
	{
		public void InitOnCreate(AdvEngine engine, AdvSettingDataManager setting, AdvScenarioDataExported[] scenarios, string rootDirName)
		{
			engine.BootFromExportData(setting, scenarios, rootDirName);
		}
	}
}
