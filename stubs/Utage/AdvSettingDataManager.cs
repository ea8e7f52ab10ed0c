// Stands in for Utage's setting data asset; carries no data.
namespace Utage
{
	public class AdvSettingDataManager : UnityEngine.Object
	{
	}
}
