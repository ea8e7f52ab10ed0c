// Stands in for Utage's UguiFadeTextureStream; "plays" for a short time and draws nothing.
using UnityEngine;

namespace Utage
{
	public class UguiFadeTextureStream : MonoBehaviour
	{
		const float Duration = 0.3f;

		float time;
		bool isPlaying;

		public bool IsPlaying { get { return isPlaying; } }

		public void Play()
		{
			time = 0f;
			isPlaying = true;
		}

		void Update()
		{
			if (!isPlaying) return;
			time += Time.deltaTime;
			if (time >= Duration) isPlaying = false;
		}
	}
}
