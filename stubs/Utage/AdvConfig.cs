// Stands in for Utage's AdvConfig player settings.
namespace Utage
{
	public class AdvConfig
	{
		public float BgmVolume = 1f;
		public float AmbienceVolume = 1f;
		public float VoiceVolume = 1f;
		public float SeVolume = 1f;
		public float MessageSpeed = 0.5f;
		public float MessageWindowTransparency = 0.2f;
		public bool IsSkip;
		public bool IsAutoBrPage;
		public bool IsSkipUnread;
		public bool IsMouseWheelSendMessage = true;

		public void ToggleSkip()
		{
			IsSkip = !IsSkip;
		}

		public void ToggleAuto()
		{
			IsAutoBrPage = !IsAutoBrPage;
		}
	}
}
