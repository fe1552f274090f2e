/*
 * Turns a tap on a baby-monkey container into a new level-1 monkey at the container's spot. Mouse
 * clicks arrive through OnMouseDown and touches through a raycast each frame. Both paths call
 * SpawnMonkey, which plays the effects, creates the monkey, removes the container's saved record
 * and hides the container so it cannot spawn again.
 */
using System.Linq;
using InGame.RoomLevel;
using InGame.Tutorial;
using Misc.Singletons;
using UnityEngine;
using UnityEngine.EventSystems;

namespace InGame.Monkey
{
	public class BabyMonkeyContainerBehaviour : MonoBehaviour
	{
		private void OnMouseDown()
		{
			SpawnMonkey();
		}

        private void Update()
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {    
                    // A 2D raycast with a zero direction returns the collider under the touch
                    // point.
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero);
                    if (hit.collider != null)
                    {
                        if (hit.collider.gameObject == this.gameObject)
                        {
                            // Touches over UI elements are ignored on this path; OnMouseDown has
                            // no such check.
                            if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                            {
                                SpawnMonkey();
                            }
                        }
                    }
                }
            }
        }

		private void SpawnMonkey()
		{
			Singleton<ParticleManager>.Instance.GenerateParticle(ParticleType.Fusion, base.transform.position);
			Vector3 position = base.transform.position;
			position.z = 0f;
			Singleton<MonkeyManager>.Instance.CreateMonkey(1, position);
			PersistentSingleton<EffectController>.Instance.PlayCombineMonkeyFX();
			PersistentSingleton<RoomsManager>.Instance.currentRoom.UpdateMonkeyReference(1, 1);
			// The saved record is matched by position, and Unity's Vector3 equality allows a tiny
			// tolerance.
			Save.BabyMonkeyContainer babyMonkeyContainer = (from x in PersistentSingleton<RoomsManager>.Instance.currentRoom.containerReference
			where x.position == base.transform.position
			select x).FirstOrDefault<Save.BabyMonkeyContainer>();
			if (babyMonkeyContainer != null)
			{
				PersistentSingleton<RoomsManager>.Instance.currentRoom.containerReference.Remove(babyMonkeyContainer);
			}
			base.gameObject.SetActive(false);
			// While the tutorial is playing, a spawn also starts coin generation.
			if (Singleton<TutorialManager>.Instance.IsPlaying)
			{
				PersistentSingleton<RoomsManager>.Instance.StartGeneratingCoins();
			}
		}
	}
}
