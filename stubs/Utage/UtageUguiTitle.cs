// Stands in for Utage's title view; opening it starts the scenario at the engine's start label.
using UnityEngine;

namespace Utage
{
	public class UtageUguiTitle : UguiView
	{
		public AdvEngine Engine;

		public override void Open()
		{
			base.Open();
			if (Engine == null) Engine = FindObjectOfType<AdvEngine>();
			if (Engine != null) Engine.StartScenario(Engine.StartScenarioLabel);
		}
	}
}
