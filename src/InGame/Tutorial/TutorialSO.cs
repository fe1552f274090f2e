/*
 * Asset holding the tutorial data. TutorialManager reaches steps through _tutorialParts, and each
 * TutorialStep keeps the element states saved into it and is marked loadable once saved.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace InGame.Tutorial
{
	[CreateAssetMenu(fileName = "Tutorial", menuName = "Tutorial", order = 3)]
	public class TutorialSO : ScriptableObject
	{
		public TutorialStep[] _tutorialSteps;
		public TutorialPart[] _tutorialParts;
	}

	[Serializable]
	public struct TutorialStep
	{
		public string _stepName;
		public bool _canBeLoaded;
		public TutorialElementState[] StateElements;
		public void SaveStep(TutorialElementState[] stateElements)
		{
			StateElements = stateElements;
			_canBeLoaded = true;
		}
		
		public TutorialElementState[] LoadStep()
		{
			return StateElements;
		}
	}
}
