using System;

namespace InGame.Tutorial
{
	/// <summary>
	/// One part of the tutorial, played step by step from step 1.
	/// </summary>
	[Serializable]
	public class TutorialPart
	{
		public TutorialStep[] _tutorialSteps;
	}
}
