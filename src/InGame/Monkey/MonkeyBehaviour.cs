/*
 * Drives one pooled monkey in a room. Init fills it from a MonkeySO, then StartBehaviour runs a
 * coroutine that bobs it and moves it to random spots inside roomBounds while it is not dragged
 * and no tutorial plays. Drag callbacks pause that movement and mark the monkey as the one that
 * may merge. Trigger contacts with a same-order monkey then either launch a rocket for two special
 * monkeys or spawn the next order. Taps pay coins: mouse taps in OnMouseDown, touch taps in
 * Update. Disabling clears its state so the pool can reuse it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Misc;
using Misc.Singletons;
using Misc.Operations;
using InGame.Tutorial;
using InGame.RoomLevel;
using TouchScript.Behaviors;

namespace InGame.Monkey
{
    public class MonkeyBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Tier number; merges need equal values and produce order + 1. Reset to 0 on disable.
        /// </summary>
        public int order;
        public double coinsPerSecond;
        public UnityEngine.UI.Text coinPerSecondText;
        public UnityEngine.UI.Image coinPerSecondImage;
        [HideInInspector]
        public Bounds roomBounds;

        /// <summary>
        /// Copied from MonkeySO.coinTapProb and handed to Maths.Choose to pick the coin amount of
        /// each tap.
        /// </summary>
        private Vector2[] _coinTapProb;
        /// <summary>
        /// True between DragBegin and DragEnd. Only the dragged monkey of a touching pair runs the
        /// merge code, and auto-movement waits while it is set.
        /// </summary>
        private bool _beingDrag;
        private bool _isSpecial;
        // Set once this drag was refused a fusion on a locked planet, so the refusal plays once.
        private bool _lockedFusionRefused;
        private SpriteRenderer _spriteRenderer;
        /// <summary>
        /// Descriptor of the current auto-move tween; null means no move is pending and the
        /// coroutine may start one.
        /// </summary>
        private LTDescr _moveTweenDescr;

        //tap check variables
        private float acumTime;
        /// <summary>
        /// Set when a touch begins on this monkey outside any UI element; a touch only pays while
        /// this is true.
        /// </summary>
        private bool hasBeenTapped;
        /// <summary>
        /// Seconds a touch may last and still count as a tap: a 0.5 s touch pays, a 1.0 s hold does
        /// not.
        /// </summary>
        private float holdTime = 0.8f;

        /// <summary>
        /// Auto-movement is off while the tutorial is playing.
        /// </summary>
        public bool CanAutoMove
        {
            get
            {
                if (TutorialManager.Instance.IsPlaying)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Must be called after the object is active, since Unity will not start a coroutine on an
        /// inactive object.
        /// </summary>
        public void StartBehaviour()
        {
            StartCoroutine(MonkeyAnimationBehaviour());
        }
        public void Init(MonkeySO monkey)
        {
            order = monkey.order;
            gameObject.GetComponent<SpriteRenderer>().sprite = monkey.sprite;
            coinsPerSecond = monkey.coinsPerSecond;
            _coinTapProb = monkey.coinTapProb;
            _isSpecial = monkey.special;

            // Fits the 2D collider to the new sprite's bounds, so taps and merge contacts match
            // the drawn size of this tier.
            GetComponent<BoxCollider2D>().size = monkey.sprite.bounds.size;
            GetComponent<BoxCollider2D>().offset = monkey.sprite.bounds.center;
        }

        public void DragBegin()
        {
            // With merging disabled by the tutorial, the Transformer is switched off, so the
            // monkey cannot be dragged and no drag state is set.
            if (!TutorialManager.Instance.IsMonkeyMergeEnabled)
            {
                GetComponent<Transformer>().enabled = false;
                return;
            }
            GetComponent<Transformer>().enabled = true;
            _beingDrag = true;
            // Each drag starts with the locked-planet refusal unplayed, so it can show once per
            // drag.
            _lockedFusionRefused = false;
            if (_moveTweenDescr != null)
            {
                // Stops the running auto-move so the drag controls the position. The descriptor
                // stays set, and the coroutine clears it once it sees the tween is no longer
                // running.
                LeanTween.cancel(_moveTweenDescr.id);
            }
        }
        public void DragEnd()
        {
            if (!TutorialManager.Instance.IsMonkeyMergeEnabled)
            {
                GetComponent<Transformer>().enabled = false;
                return;
            }
            GetComponent<Transformer>().enabled = true;

            _beingDrag = false;
            if (_moveTweenDescr != null)
            {
                _moveTweenDescr.reset();
            }
        }
        public void Tapped()
        {

            
        }


        /// <summary>
        /// Mouse path for tap rewards; touch taps, which Unity also sends here as mouse presses, are
        /// handled in Update with a hold-time check instead.
        /// </summary>
        private void OnMouseDown()
        {
            // Tap rewards off: the Transformer is switched off and nothing is paid.
            if (!TutorialManager.Instance.IsMonkeyTapEnabled)
            {
                GetComponent<Transformer>().enabled = false;
                return;
            }

            // Pays only when no touches are present, leaving touch taps to Update, and never
            // during a drag.
            if (!_beingDrag && Input.touchCount == 0)
            {
                ParticleManager.Instance.GenerateParticle(ParticleType.CoinTap, transform.position + Vector3.up*.5f + Vector3.left*0.2f);
                GameManager.Instance.UpdateCoins((decimal)Maths.Choose(this._coinTapProb));
                EffectController.Instance.PlayMonkeyTap();
            }
        }
        IEnumerator MonkeyAnimationBehaviour()
        {
            // Endless ping-pong squash of the Y scale to 0.8 over 0.8 s, starting after 1.5 s;
            // LeanTween.cancel in OnDisable stops it.
            LeanTween.scaleY(gameObject, 0.8f, .8f).setDelay(1.5f).setEase(LeanTweenType.easeInElastic).setLoopPingPong(-1);
            yield return new WaitForSeconds(1f);

            while (true)
            {
                // While dragged, yield one frame and check again.
                if (_beingDrag)
                {
                    yield return true;
                    continue;
                }
                if (!CanAutoMove)
                {
                    yield return null;
                    continue;
                }
                // No move pending: tween over 1.5 s to a point picked inside roomBounds for this
                // sprite's size, then poll it each frame.
                if (_moveTweenDescr == null)
                {
                    int id = LeanTween.move(gameObject, 
                        InGame.RoomLevel.RoomPositionUtils.PickPositionToMoveInsideRoom(transform.position, 
                        _spriteRenderer.sprite.bounds.size, roomBounds), 1.5f).setEase(LeanTweenType.easeOutExpo).id;
                    this._moveTweenDescr = LeanTween.descr(id);
                    yield return true;
                    continue;
                }
                // Move finished or cancelled: clear it and idle 3 to 7 whole seconds (the int
                // Random.Range excludes 8) before the next one.
                if (!LeanTween.isTweening(_moveTweenDescr.id))
                {
                    _moveTweenDescr = null;
                    yield return new WaitForSeconds(UnityEngine.Random.Range(3, 8));
                }
                yield return true;
            }
        }

        /// <summary>
        /// Handles the first contact with another monkey while this one is dragged. The other
        /// monkey is not dragged, so only this side runs the merge.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D other)
        {
            // Message comes from a NORMAL and BEGGINNING monkey.
            if (other.CompareTag("Monkey") && this._beingDrag)
            {
                //ignore effect if they have a different order
                if (other.GetComponent<MonkeyBehaviour>().order != order)
                {
                    // Different tiers never merge.
                    return;
                }


                // If both monkeys are special.
                if (_isSpecial && other.GetComponent<MonkeyBehaviour>()._isSpecial)
                {
                    // If PLANET LOCKED --> No planet buildable.
                    if (!RoomsManager.Instance.currentRoom.referencedPlanet.isUnlocked)
                    {
                        // Marks the refusal as played, so OnTriggerStay2D does not repeat it while
                        // the two keep touching.
                        _lockedFusionRefused = true;
                        EffectController.Instance.playProhibedStore();
                        TutorialManager.Instance.ShowSpawnable("HandPlanetLocked");
                        ParticleManager.Instance.GenerateParticle(ParticleType.InvalidFusion, other.transform.position);
                        return;
                    }
                    // Post notification on Monkey Fusion, for the mission checker.
                    NotificationCenter.Instance.PostNotification(this, Save.NotificationKeys.SpecialMonkeyFusion.ToString());

                    // Special pair on an unlocked planet: both monkeys leave and the room's count
                    // for this order drops by 2; no new monkey is spawned here.
                    ParticleManager.Instance.GenerateParticle(ParticleType.LaunchRocket, other.transform.position);
                    RoomsManager.Instance.currentRoom.UpdateMonkeyReference(this.order, -2);
                    other.gameObject.SetActive(false);
                    gameObject.SetActive(false);
                    EffectController.Instance.PlayCombineMonkeyFX();
                }
                else // Normal or baby monkeys and generate a new one with the next order.
                {
                    // isMerge true skips the room-capacity check, since two monkeys leave as one
                    // arrives; the order range and pooler checks still apply.
                    if (!MonkeyManager.Instance.CanCreateMonkey(this.order, RoomsManager.Instance.currentRoom, true))
                    {
                        return;
                    }
                    // The new monkey appears where the other one stood. For example, two order-3
                    // monkeys give one order-4 monkey, with room counts -2 for order 3 and +1 for
                    // order 4.
                    MonkeyManager.Instance.CreateMonkey(this.order + 1, other.transform.position);
                    RoomsManager.Instance.currentRoom.UpdateMonkeyReference(this.order, -2);
                    RoomsManager.Instance.currentRoom.UpdateMonkeyReference(this.order + 1, 1);
                    ParticleManager.Instance.GenerateParticle(ParticleType.Fusion, other.transform.position);
                    // Deactivating both runs their OnDisable, which stops their coroutines and
                    // tweens and resets them for the pool.
                    other.gameObject.SetActive(false);
                    gameObject.SetActive(false);
                    EffectController.Instance.PlayCombineMonkeyFX();
                }
            }
        }

        /// <summary>
        /// Runs on every physics step while touching, so a pair that was already overlapping before
        /// the drag began can still merge. Otherwise it mirrors OnTriggerEnter2D.
        /// </summary>
        private void OnTriggerStay2D(Collider2D collision)
        {
            if (!this._beingDrag)
            {
                return;
            }

            // Message comes from a NORMAL and BEGGINNING monkey.
            if (collision.CompareTag("Monkey") && this._beingDrag)
            {
                //ignore effect if they have a different order
                if (collision.GetComponent<MonkeyBehaviour>().order != order)
                {
                    return;
                }


                // If both monkeys are special.
                if (_isSpecial && collision.GetComponent<MonkeyBehaviour>()._isSpecial)
                {
                    // If PLANET LOCKED --> No planet buildable; the refusal plays once a drag.
                    if (!RoomsManager.Instance.currentRoom.referencedPlanet.isUnlocked)
                    {
                        // Already refused during this drag: stay silent instead of replaying on
                        // every step.
                        if (_lockedFusionRefused)
                        {
                            return;
                        }
                        _lockedFusionRefused = true;
                        EffectController.Instance.playProhibedStore();
                        TutorialManager.Instance.ShowSpawnable("HandPlanetLocked");
                        ParticleManager.Instance.GenerateParticle(ParticleType.InvalidFusion, collision.transform.position);
                        return;
                    }
                    // Post notification on Monkey Fusion, for the mission checker.
                    NotificationCenter.Instance.PostNotification(this, Save.NotificationKeys.SpecialMonkeyFusion.ToString());

                    ParticleManager.Instance.GenerateParticle(ParticleType.LaunchRocket, collision.transform.position);
                    RoomsManager.Instance.currentRoom.UpdateMonkeyReference(this.order, -2);
                    collision.gameObject.SetActive(false);
                    gameObject.SetActive(false);
                    EffectController.Instance.PlayCombineMonkeyFX();
                }
                else // Normal or baby monkeys and generate a new one with the next order.
                {
                    if (!MonkeyManager.Instance.CanCreateMonkey(this.order, RoomsManager.Instance.currentRoom, true))
                    {
                        return;
                    }
                    MonkeyManager.Instance.CreateMonkey(this.order + 1, collision.transform.position);
                    RoomsManager.Instance.currentRoom.UpdateMonkeyReference(this.order, -2);
                    RoomsManager.Instance.currentRoom.UpdateMonkeyReference(this.order + 1, 1);
                    ParticleManager.Instance.GenerateParticle(ParticleType.Fusion, collision.transform.position);
                    collision.gameObject.SetActive(false);
                    gameObject.SetActive(false);
                    EffectController.Instance.PlayCombineMonkeyFX();
                }
            }
        }
        void Awake()
        {
            // Cached for the auto-move step and ResetParameters; Awake runs on first activation,
            // which GenerateMonkey does before StartBehaviour.
            this._spriteRenderer = GetComponent<SpriteRenderer>();
        }
        void OnDisable()
        {
            // Pool cleanup: stops auto-movement, cancels every tween on this object including the
            // bob loop, and clears state so the next Init starts fresh.
            StopAllCoroutines();
            LeanTween.cancel(gameObject);
            ResetParameters();
        }
        void ResetParameters()
        {
            _beingDrag = false;
            hasBeenTapped = false;
            acumTime = 0;
            // Sprite and order are cleared, so a pooled object shows nothing and matches no merge
            // until Init sets them again.
            _spriteRenderer.sprite = null;
            transform.localScale = Vector3.one;
            this.order = 0;
        }
        public void GenerateCoinParticle()
        {
            // Switching both off and back on, with the new text set in between, re-enables them on
            // every call, even when they were already visible.
            coinPerSecondText.gameObject.SetActive(false);
            coinPerSecondImage.gameObject.SetActive(false);
            coinPerSecondText.text = UI_Numbers.ToNumberUI(coinsPerSecond);
            coinPerSecondText.gameObject.SetActive(true);
            coinPerSecondImage.gameObject.SetActive(true);
        }

        void Update()
        {
            // Kept inside the room every frame, even while dragged.
            ClampMonkeyPosition();

            if(Input.touchCount > 0)
            {
                if(Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    // A zero-direction raycast at the touch's world point returns the collider
                    // under the finger.
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position), Vector2.zero);

                    if (hit.collider != null)
                    {
                        if(hit.collider.gameObject == this.gameObject)
                        {
                            // Touches over UI elements do not count as taps on the monkey.
                            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                            {
                                if (!TutorialManager.Instance.IsMonkeyTapEnabled)
                                {
                                    GetComponent<Transformer>().enabled = false;
                                    return;
                                }
                                hasBeenTapped = true;
                            }
                        }
                    }
                }
            }

            // Adds the frame time while touch 0 is down, so a finger held still counts too.
            if(Input.touchCount > 0 && hasBeenTapped)
                this.acumTime += Time.deltaTime;

            // On release, the accumulated time decides: under holdTime pays a coin reward as
            // OnMouseDown does. In every case the tap state is cleared for the next touch.
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    if(this.acumTime < this.holdTime && hasBeenTapped)
                    {
                        ParticleManager.Instance.GenerateParticle(ParticleType.CoinTap, transform.position + Vector3.up * .5f + Vector3.left * 0.2f);
                        GameManager.Instance.UpdateCoins((decimal)Maths.Choose(this._coinTapProb));
                        EffectController.Instance.PlayMonkeyTap();
                    }

                    hasBeenTapped = false;
                    this.acumTime = 0;

                }
            }
        }

        /// <summary>
        /// Clamps x and y to roomBounds but writes the position only when it lies outside on some
        /// axis. For example, with bounds x from -2 to 2 and x at 2.5, x becomes 2 and y takes its
        /// clamped value.
        /// </summary>
        private void ClampMonkeyPosition()
        {
            Vector3 pos = this.transform.position;
            pos.x = Mathf.Clamp(this.transform.position.x, this.roomBounds.min.x, this.roomBounds.max.x);
            pos.y = Mathf.Clamp(this.transform.position.y, this.roomBounds.min.y, this.roomBounds.max.y);

            if(this.transform.position.x > this.roomBounds.max.x)
            {
                this.transform.position = pos;
            }else if(this.transform.position.x < this.roomBounds.min.x)
            {
                this.transform.position = pos;
            }

            if(this.transform.position.y > this.roomBounds.max.y)
            {
                this.transform.position = pos;
            }
            else if (this.transform.position.y < this.roomBounds.min.y)
            {
                this.transform.position = pos;
            }
        }
    }
}
