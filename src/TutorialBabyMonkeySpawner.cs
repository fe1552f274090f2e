/*
 * On a click or a first touch on its collider that isn't over UI, this fires the tutorial trigger,
 * spawns a level-1 monkey at this object's position, and then hides the object.
 */
using System.Collections.Generic;
using System.Linq;
using InGame;
using InGame.Monkey;
using InGame.RoomLevel;
using InGame.Tutorial;
using Misc;
using Misc.Singletons;
using Save;
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialBabyMonkeySpawner : TriggerTutorialEvent
{
    private void OnMouseDown()
    {
        FireEvent();
        SpawnMonkey();
    }

    private void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                var objectTouched = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero);
                if (objectTouched.collider != null)
                {
                    if (objectTouched.collider.gameObject == gameObject)
                    {
                        if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                        {
                            FireEvent();
                            SpawnMonkey();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays the fusion particle and sound, counts the new monkey in the current room, and removes
    /// that room's container entry at exactly this position, if there is one.
    /// </summary>
    private void SpawnMonkey()
    {
        Singleton<ParticleManager>.Instance.GenerateParticle(ParticleType.Fusion, transform.position);
        Singleton<MonkeyManager>.Instance.CreateMonkey(1, transform.position);
        PersistentSingleton<EffectController>.Instance.PlayCombineMonkeyFX();

        PersistentSingleton<RoomsManager>.Instance.currentRoom.UpdateMonkeyReference(1, 1);

        var babyContainer = PersistentSingleton<RoomsManager>.Instance.currentRoom.containerReference
            .FirstOrDefault(x => x.position == transform.position);

        if (babyContainer != null)
        {
            PersistentSingleton<RoomsManager>.Instance.currentRoom.containerReference.Remove(babyContainer);
        }

        gameObject.SetActive(false);

        // During a tutorial the coin loop starts here, because RoomsManager.Start skips it when no
        // rooms were saved; repeat calls are ignored.
        if (Singleton<TutorialManager>.Instance.IsPlaying)
        {
            PersistentSingleton<RoomsManager>.Instance.StartGeneratingCoins();
        }
    }
}
