/*
 * Runs tutorial parts stored in a TutorialSO. Each part holds steps, and each step is a saved
 * array of element states that LoadSceneStep applies to the matching TutorialElement by key. Step
 * 0 is the idle state. StartTutorial jumps to step 1 of a part once any NewMonkeyPopUp has closed,
 * and each element action then advances one step. After the part's last step it goes back to step
 * 0, stops playing and saves the part as finished. Monkey merging and tapping are allowed at step
 * 0 and from step 7 on.
 */
using System.Collections;
using System.Collections.Generic;
using Misc.Singletons;
using UnityEngine;
using UnityEngine.UI;

namespace InGame.Tutorial
{
	public class TutorialManager : Singleton<TutorialManager>
	{
		public TutorialElement[] _tutorialElements;
		public TutorialSO _tutorialAsset;
		public TutorialSpawnable[] _spawnables;
		
		private Dictionary<string, TutorialElement> _tutorialElementsDictionary;
		private Dictionary<string, GameObject> _tutorialSpawnablesDictionary;
		private int _stepIndex;
		private int _partIndex;
		
		
		/// <summary>
		/// -1 means no part has been finished yet; otherwise it holds the last part saved as done.
		/// </summary>
		public int finishedTutorialIndex = -1;


		public const int FIRST_TUTORIAL_INDEX = 0;
		public const int SECOND_TUTORIAL_INDEX = 1;
		public const int THIRD_TUTORIAL_INDEX = 2;
		public const int FOURTH_TUTORIAL_INDEX = 3;

		// The events that start later parts, as the part index StartTutorial takes.
		public static class TutorialEvent
		{
			public const int onNewPlanetAvaliable = SECOND_TUTORIAL_INDEX;
			public const int onRocketArrived = THIRD_TUTORIAL_INDEX;
		}
		private bool _isPlaying;


		private int enableMonkeyMergeStep = 7;
		private int enableMonkeyTapStep = 7;

		public void SaveSceneStep(int partIndex, int stepIndex)
		{
			var tutorialStates = new TutorialElementState[_tutorialElements.Length];
			for (int i = 0; i < _tutorialElements.Length; i++)
			{
				tutorialStates[i] = _tutorialElements[i].ElementState;
			}
			
			// The step is stored under the manager's current part, _partIndex.
			_tutorialAsset._tutorialParts[this._partIndex]._tutorialSteps[stepIndex].SaveStep(tutorialStates);
			// Before the first lookup there is no dictionary yet; that lookup builds it.
			if (_tutorialElementsDictionary != null)
			{
				RefreshTutorialElements();
			}
		}
		
		/// <summary>
		/// Applies a saved step's states to elements by key, reading from the current part. A
		/// negative part, such as -1 on a first start, loads nothing, and a key with no matching
		/// element throws.
		/// </summary>
		public void LoadSceneStep(int partIndex, int stepIndex)
		{
			if (partIndex < 0)
				return;
			
			TutorialElementState[] tutorialStates = _tutorialAsset._tutorialParts[this._partIndex]._tutorialSteps[stepIndex].LoadStep();
			
			foreach (var tutorialState in tutorialStates)
			{
				TutorialElementsDictionary[tutorialState.elementKey].ElementState = tutorialState;
			}
		}           

		public void ShowSpawnable(string spawnableKey)
		{
			TutorialSpawnablesDictionary[spawnableKey].SetActive(true);
		}

		public bool IsPlaying
		{
			get { return _isPlaying; }
		}

		/// <summary>
		/// True when idle at step 0 or from step 7 on; for example, step 3 blocks merging.
		/// IsMonkeyTapEnabled follows the same rule with its own threshold.
		/// </summary>
		public bool IsMonkeyMergeEnabled
		{
			get
			{
				if (_stepIndex == 0 || _stepIndex >= enableMonkeyMergeStep)
				{
					return true;
				}
				
				return false;
			}
		}
		
		public bool IsMonkeyTapEnabled
		{
			get
			{
				if (_stepIndex == 0 || _stepIndex >= enableMonkeyTapStep)
				{
					return true;
				}
				
				return false;
			}
		}

		private void Awake()
		{
			Initialize();
		}

		/// <summary>
		/// Order matters: saved progress sets the part, step 0 of that part is loaded, and then
		/// element events are wired. When nothing is finished, part 0 starts.
		/// </summary>
		public void Initialize()
		{
			LoadTutorialData();
			SetDefaultValues();
			InitHandleEvents();
			
			if(finishedTutorialIndex < 0)
				StartTutorial(FIRST_TUTORIAL_INDEX);
		}

		private void LoadTutorialData()
		{
			// A negative saved index is treated as a fresh game, so all saved data is cleared.
			finishedTutorialIndex = Misc.Singletons.PersistentSingleton<Misc.SaveManager>.Instance.LoadFinishedTutorialIndex();
			if(finishedTutorialIndex < 0)
				Misc.Singletons.PersistentSingleton<Misc.SaveManager>.Instance.ClearAllData();
		}
		
		private void SetDefaultValues()
		{
			_partIndex = finishedTutorialIndex;
			_stepIndex = 0;
			LoadSceneStep(_partIndex, _stepIndex);
		}

		private void InitHandleEvents()
		{
			TutorialElement currentElement = null;

			for (int i = 0; i < _tutorialElements.Length; i++)
			{
				currentElement = _tutorialElements[i];
				currentElement.OnTutorialElementAction += OnTutorialEventAction;
			}
		}

		private void OnTutorialEventAction()
		{
			if (_stepIndex >= _tutorialAsset._tutorialParts[_partIndex]._tutorialSteps.Length)
			{
				return;
			}
			else
			{
				NextTutorialStep();
			}
		}
        
		public void StartTutorial(int indexPart)
		{
			StartCoroutine(StartTutorialCoroutine(indexPart));
		}

		/// <summary>
		/// Parts at or below finishedTutorialIndex are skipped: with part 1 finished, starting part
		/// 1 returns at once and starting part 2 runs.
		/// </summary>
		public IEnumerator StartTutorialCoroutine(int indexPart)
		{
			if(indexPart <= this.finishedTutorialIndex)
				yield break;
			
			while (NewMonkeyPopUp.instance.isShowing)
			{
				yield return null;
			}
			
			_isPlaying = true;
			
			this._partIndex = indexPart;
			this._stepIndex = 1;
			LoadSceneStep(_partIndex, _stepIndex);
		}
		
		/// <summary>
		/// Example: in a part with 5 steps, leaving step 4 makes the index 5, so the step resets to
		/// 0 and the part is saved as finished.
		/// </summary>
		private void NextTutorialStep()
		{
			_stepIndex++;

			if (_stepIndex >= _tutorialAsset._tutorialParts[_partIndex]._tutorialSteps.Length)
			{
				_stepIndex = 0;
				_isPlaying = false;
				this.finishedTutorialIndex = this._partIndex;
				Misc.Singletons.PersistentSingleton<Misc.SaveManager>.Instance.SaveFinishedTutorialIndex(this.finishedTutorialIndex);
			}

			LoadSceneStep(_partIndex, _stepIndex);
		}

		#region utilities
		
		private Dictionary<string,TutorialElement> TutorialElementsDictionary
		{
			get
			{
				if (_tutorialElementsDictionary == null)
				{
					_tutorialElementsDictionary = new Dictionary<string, TutorialElement>();
					RefreshTutorialElements();
				}
					
				return _tutorialElementsDictionary;
			}
		}

		/// <summary>
		/// Rebuilds the key map from _tutorialElements; Dictionary.Add throws on a duplicate key.
		/// </summary>
		private void RefreshTutorialElements()
		{
			_tutorialElementsDictionary.Clear();
			
			for (int i = 0; i < _tutorialElements.Length; i++)
			{
				_tutorialElementsDictionary.Add(_tutorialElements[i]._elementKey, _tutorialElements[i]);
			}
		}
		
		/// <summary>
		/// Built once on first use, so later changes to _spawnables are not picked up.
		/// </summary>
		private Dictionary<string,GameObject> TutorialSpawnablesDictionary
		{
			get
			{
				if (_tutorialSpawnablesDictionary == null)
				{
					_tutorialSpawnablesDictionary = new Dictionary<string, GameObject>();
					
					for (int i = 0; i < _spawnables.Length; i++)
					{
						_tutorialSpawnablesDictionary.Add(_spawnables[i].spawnKey, _spawnables[i].gameobject);
					}
				}
					
				return _tutorialSpawnablesDictionary;
			}
		}

		public int stepIndex
		{
			get { return _stepIndex; }
			set { _stepIndex = value; }
		}

		public int partIndex
		{
			get { return this._partIndex; }
			set { this._partIndex = value; }
		}

		#endregion
	}
}
