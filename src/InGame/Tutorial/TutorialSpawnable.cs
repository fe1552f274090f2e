using System;
using UnityEngine;

namespace InGame.Tutorial
{
	/// <summary>
	/// An object the tutorial shows by its key, such as a pointing hand.
	/// </summary>
	[Serializable]
	public class TutorialSpawnable
	{
		public string spawnKey;
		public GameObject gameobject;
	}
}
