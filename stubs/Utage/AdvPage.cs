// Stands in for Utage's AdvPage: one page of text that shows over time, then waits for input.
using System;

namespace Utage
{
	public class AdvPage
	{
		readonly AdvEngine engine;
		string text = "";
		float time;
		bool isShowingText;
		bool isWaitPage;

		internal AdvPage(AdvEngine engine)
		{
			this.engine = engine;
		}

		public string Text { get { return text; } }

		public bool IsShowingText { get { return isShowingText; } }

		public bool IsWaitPage { get { return isWaitPage; } }

		// Seconds to show the whole page: 1 at speed 0, 0.55 at 0.5, 0.1 at 1.
		float ShowDuration
		{
			get { return 1f - 0.9f * Math.Clamp(engine.Config.MessageSpeed, 0f, 1f); }
		}

		internal void Begin(string pageText)
		{
			text = pageText ?? "";
			time = 0f;
			isShowingText = true;
			isWaitPage = false;
		}

		internal void Advance(float deltaTime)
		{
			if (!isShowingText) return;
			time += deltaTime;
			if (time >= ShowDuration) ShowAll();
		}

		void ShowAll()
		{
			isShowingText = false;
			isWaitPage = true;
		}

		public void InputSendMessage()
		{
			if (isShowingText)
			{
				ShowAll();
			}
			else if (isWaitPage)
			{
				isWaitPage = false;
				engine.EndScenario();
			}
		}
	}
}
