// Stands in for Utage's exported scenario asset; carries no data.
namespace Utage
{
	public class AdvScenarioDataExported : UnityEngine.Object
	{
	}
}
