/*
 * Deactivates the GameObject this component is attached to.
 */
using UnityEngine;

namespace InGame.Monkey
{
	public class BaseAnimationBehaviour : MonoBehaviour
	{
		public void DisableObject()
		{
			base.gameObject.SetActive(false);
		}
	}
}
