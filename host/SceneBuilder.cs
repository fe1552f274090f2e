// The game's one scene, built in code as the Unity scene file would hold it: objects, components,
// serialized fields, assets and the calls its buttons make.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CameraBehaviour;
using InGame;
using InGame.Monkey;
using InGame.Planets;
using InGame.RoomLevel;
using InGame.Tutorial;
using Misc;
using Misc.Constants;
using Misc.Poolers;
using TouchScript.Behaviors;
using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;
using UI.PopUps;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Every object the builder made, by its unique name (prefabs included; pooled and cloned
    /// copies are not).
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Keys are each object's name at the moment Register ran. Register uses Dictionary.Add, so
        /// a second object with a name already taken throws ArgumentException and stops the build.
        /// That is why the names built below carry an index, order or key suffix.
        /// </summary>
        public readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();

        /// <summary>
        /// Returns null instead of throwing for an unknown name. Get and the tutorial lookups
        /// therefore only work for objects that earlier builders have already made.
        /// </summary>
        public GameObject this[string name] => Objects.TryGetValue(name, out GameObject go) ? go : null;

        /// <summary>
        /// The condition uses Unity's bool conversion of GameObject, so a missing name, or an
        /// object since destroyed, gives default (null for component types) instead of an
        /// exception. GetComponent searches that object only, not its children.
        /// </summary>
        public T Get<T>(string name) => this[name] ? this[name].GetComponent<T>() : default;
    }

    /// <summary>
    /// BuildAll calls one builder per subsystem in a fixed order. The canvas, the shared button
    /// sprites and the EffectController are kept in fields because later builders wire windows,
    /// rows and buttons to them.
    /// </summary>
    public class SceneBuilder
    {
        readonly Scene scene = new Scene();
        /// <summary>
        /// Only objects made through Root, in creation order. Build activates exactly these, so
        /// prefabs, which never enter this list, stay inactive.
        /// </summary>
        readonly List<GameObject> roots = new List<GameObject>();
        /// <summary>
        /// Set first in BuildAll. Window, and every label and button placed on the canvas, parent
        /// to it, so nothing that uses it may run before it is set.
        /// </summary>
        GameObject canvas;
        /// <summary>
        /// The enabled and disabled looks shared by every shop row, for coin and diamond buttons
        /// alike.
        /// </summary>
        Sprite on, off, diamondOn, diamondOff;
        /// <summary>
        /// Set by Sound. Window reads its open and close sounds from it, so Sound must run before
        /// the first Window.
        /// </summary>
        EffectController effects;

        /// <summary>
        /// Builds the scene, wakes it and runs the first frame (every Start, in creation order).
        /// </summary>
        public static Scene Build()
        {
            var builder = new SceneBuilder();
            // When BuildAll returns, every object exists and every root is still inactive, so no
            // Awake has run yet.
            builder.BuildAll();
            // Awake order: these read or are read by TutorialManager.Awake, which clears the save
            // of a new game before the others load from it.
            string[] first = { "SaveManager", "NotificationCenter", "GameCentersManager", "NewMonkeyPopUp", "TutorialManager" };
            // Indexing the scene gives null for a name that was never built, and SetActive then
            // throws NullReferenceException.
            foreach (string name in first) builder.scene[name].SetActive(true);
            // Activating a root that the first loop already woke does not run its Awake again. The
            // remaining roots therefore wake once each, in creation order.
            foreach (GameObject root in builder.roots) root.SetActive(true);
            EngineLoop.Step();
            return builder.scene;
        }

        #region Helpers
        /// <summary>
        /// Every object created by this builder passes through here, which makes its name the
        /// lookup key for Scene.
        /// </summary>
        GameObject Register(GameObject go)
        {
            scene.Objects.Add(go.name, go);
            return go;
        }

        // Roots are made inactive, so no Awake runs before their fields are set.
        GameObject Root(string name, bool ui = false)
        {
            // Prefab already made the object inactive and registered it. Root only adds it to the
            // list that Build activates.
            GameObject go = Prefab(name, ui);
            roots.Add(go);
            return go;
        }

        GameObject Prefab(string name, bool ui = false)
        {
            // With ui set, the object gets a RectTransform at creation, as the canvas and the
            // new-monkey pop-up do. Otherwise it gets a plain Transform.
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            // Deactivated before any component is added, so each component's Awake waits until
            // Build activates the root. Objects made only through Prefab are never activated here.
            go.SetActive(false);
            return Register(go);
        }

        GameObject Child(GameObject parent, string name, bool active = true)
        {
            // A child matches its parent's kind: under a RectTransform it gets one too, so
            // everything below the canvas stays UI.
            var go = parent.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            // worldPositionStays false keeps the child's local values as created. Positions later
            // set through localPosition are then relative to the parent.
            go.transform.SetParent(parent.transform, false);
            // Being active itself does not wake a child whose root is still inactive. With active
            // false, the child stays hidden even after its root is activated.
            go.SetActive(active);
            return Register(go);
        }

        T Add<T>(GameObject parent, string name, bool active = true) where T : Component
        {
            return Child(parent, name, active).AddComponent<T>();
        }

        Text Label(GameObject parent, string name, string text = "", bool active = true)
        {
            // The Text goes on a fresh child, so each label has its own object under the given
            // name.
            Text label = Add<Text>(parent, name, active);
            label.text = text;
            return label;
        }

        /// <summary>
        /// Each call becomes a click listener in argument order, and the click invokes them in that
        /// order. For example, a window's toggle runs before its sound.
        /// </summary>
        Button Btn(GameObject parent, string name, params UnityAction[] calls)
        {
            GameObject go = Child(parent, name);
            // The Image gives the button a graphic. Shop rows later hand this same Image to their
            // controllers as the coin or diamond button image.
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            foreach (UnityAction call in calls)
            {
                button.onClick.AddListener(call);
            }
            return button;
        }

        // A window under the canvas, hidden at start, that a GenericPopUpHandler toggles: from a
        // button on the canvas and one in the window, when they are named.
        GameObject Window(string name, string open, string close, out GenericPopUpHandler handler)
        {
            // The window is a hidden canvas child. Its handler sits on the canvas instead of the
            // window, so it stays active while the window is off.
            GameObject window = Child(canvas, name, false);
            // The handler takes the window's name plus "Handler": "OptionsPanel" gives
            // "OptionsPanelHandler".
            handler = Add<GenericPopUpHandler>(canvas, name + "Handler");
            handler.planetObject = window;
            // A null open name means no canvas button. Callers that pass null reach the window
            // through their own buttons or through the handler they get back.
            if (open != null)
            {
                Btn(canvas, open, handler.toggleObject, effects.playOpenSpaceWindow);
            }
            if (close != null)
            {
                // The close button is a child of the window, so it is hidden whenever the window
                // is.
                Btn(window, close, handler.toggleObject, effects.playCloseSpaceWindow);
            }
            return window;
        }

        ObjectPooler Pool(GameObject parent, string name, GameObject prefab, int amount)
        {
            // The pool is a child of the given parent, so it wakes with that parent's root. The
            // prefab it is given stays inactive.
            ObjectPooler pool = Add<ObjectPooler>(parent, name);
            pool.pooledObject = prefab;
            pool.pooledAmount = amount;
            return pool;
        }

        static Sprite Blank(string name, int width = 100, int height = 100)
        {
            // The pivot is the centre and 100 pixels make one world unit. The default 100 by 100
            // sprite is therefore 1 by 1 unit, and an 80 by 80 one is 0.8 units, matching the 0.8
            // colliders given to the baby containers and the tutorial box.
            return Sprite.Create(new Texture2D(width, height) { name = name }, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100f);
        }

        static Sprite[] Blanks(string name, int count)
        {
            // Numbered from 1: Blanks("Monkey1State", 2) gives sprites named Monkey1State1 and
            // Monkey1State2.
            return Enumerable.Range(1, count).Select(i => Blank(name + i)).ToArray();
        }

        static T Asset<T>(string name) where T : ScriptableObject
        {
            // CreateInstance makes the asset in memory only. Its fields keep their type defaults
            // until the builder sets them.
            T asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }
        #endregion

        void BuildAll()
        {
            // First, so that canvas is set before any helper parents an object to it.
            canvas = Root("Canvas", true);
            // These four sprites are made once and shared by every monkey and power-up shop row.
            on = Blank("ButtonOn");
            off = Blank("ButtonOff");
            diamondOn = Blank("DiamondOn");
            diamondOff = Blank("DiamondOff");

            // Start order is creation order: each Start below finds what the earlier ones set up.
            Root("SaveManager").AddComponent<SaveManager>();
            Root("NotificationCenter").AddComponent<NotificationCenter>();
            // Network time (NTPTest) only when NTP_SERVER names a server; else the device clock.
            Root("TimeCounterManager").AddComponent<TimeCounterManager>().isOffline = Environment.GetEnvironmentVariable("NTP_SERVER") == null;
            Root("LocalNotificationsManager").AddComponent<LocalNotificationsManager>();
            Root("LanguageController").AddComponent<LanguageController>();
            Root("UnityAnalyticsManager").AddComponent<UnityAnalyticsManager>();
            Root("GameCentersManager").AddComponent<GameCentersManager>();
            Root("FacebookManager").AddComponent<FacebookManager>();
            Root("PurchasesInAppManager").AddComponent<PurchasesInAppManager>();
            // Must precede every Window and every button given a sound, since it sets effects.
            Sound();
            Particles();
            // Its happyMonkeyPowerUp is filled only after PowerUps runs. The same AdsController is
            // passed on to the pop-ups, the loot box, the flying monkey and the power-up shop.
            AdsController ads = Root("AdsController").AddComponent<AdsController>();
            // Must precede MonkeyItems, which looks up ModifiersShop by name.
            List<PowerUpItemSO> powerUps = PowerUps();
            // The ad's own Happy Monkey asset (the same id): the video pays for it, so it is free, with no last level.
            ads.happyMonkeyPowerUp = ScriptableObject.Instantiate(powerUps[2]);
            // One price level of 0 coins. Instantiate made a separate copy and this assigns a new
            // list, so the shop's Happy Monkey keeps its prices of 500, 2000 and 8000 coins.
            ads.happyMonkeyPowerUp.levelCoinPrices = new List<long> { 0 };
            ads.happyMonkeyPowerUp.hasMaxLevel = false;
            // Built before DailyMissions, which takes every monkey's sprite for its mission rows.
            List<MonkeySO> monkeys = Monkeys();
            List<MonkeyItemSO> items = MonkeyItems();
            // Must precede Tutorial, which finds Room0, and PlanetStatus, which looks up
            // PlanetStatusControl.
            PlanetsAndRooms();
            MainCamera();
            // Hud makes the hidden HandPlanetLocked label that Tutorial registers as a spawnable.
            Hud();
            Bar();
            // Rockets that landed while the game was closed are delivered before the planet
            // selector looks for monkeys in other rooms.
            Rockets();
            PlanetSelection();
            // PopUps needs ads, since the duplicate button in TheSafePopUp calls it.
            PopUps(ads);
            Root("GameManager").AddComponent<GameManager>();
            DailyMissions(monkeys);
            LootBox(ads);
            FlyingMonkey(ads);
            // Must precede Tutorial, which finds MonkeyShopButton, BuyMonkeyButton_1 and
            // CloseMonkeyShopButton by name.
            MonkeyShopWindow(items);
            PowerUpShopWindow(powerUps, ads);
            // Options looks up FacebookManager, which was created earlier in this method.
            Options();
            DiamondStore();
            // PlanetStatus looks up PlanetStatusControl, which PlanetsAndRooms made.
            PlanetStatus();
            // The Facebook example's Pay menu is internal to the game's assembly.
            Root("PayMenu").AddComponent(typeof(GameManager).Assembly.GetType("Facebook.Unity.Example.Pay"));
            // Last, because its elements reach objects made by earlier builders. Being created
            // last also puts TutorialManager last in the roots list, although Build wakes it early
            // through its first list.
            Tutorial();
        }

        void Sound()
        {
            // SoundController and SoundManager share one object. EffectController gets the
            // SoundManager, and its four sources sit on child objects.
            GameObject sound = Root("SoundController");
            sound.AddComponent<SoundController>();
            GameObject effectsObject = Root("EffectController");
            effects = effectsObject.AddComponent<EffectController>();
            effects.soundManager = sound.AddComponent<SoundManager>();
            effects.uiFXSource = Add<AudioSource>(effectsObject, "UIFXSource");
            effects.gameFXSource = Add<AudioSource>(effectsObject, "GameFXSource");
            effects.musicSource = Add<AudioSource>(effectsObject, "MusicSource");
            effects.newMonkeySource = Add<AudioSource>(effectsObject, "NewMonkeySource");
            // One silent clip per sound, named as the field that holds it.
            foreach (FieldInfo field in typeof(EffectController).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            {
                // 44100 samples, one channel, 44100 Hz, not streamed: one second of mono audio per
                // clip. Any AudioClip field added to EffectController gets a clip here without
                // further code.
                field.SetValue(effects, AudioClip.Create(field.Name, 44100, 1, 44100, false));
            }
        }

        void Particles()
        {
            GameObject particles = Root("ParticleManager");
            ParticleManager manager = particles.AddComponent<ParticleManager>();
            // One pool per name in ParticleType, in declaration order, so particlePools[k] belongs
            // to the k-th member. A member X gives a prefab XParticle and a pool XParticlePool,
            // each holding three copies.
            manager.particlePools = Enum.GetNames(typeof(ParticleType)).Select(type =>
            {
                GameObject prefab = Prefab(type + "Particle");
                prefab.AddComponent<SpriteRenderer>().sprite = Blank(type);
                return Pool(particles, type + "ParticlePool", prefab, 3);
            }).ToArray();
        }

        List<PowerUpItemSO> PowerUps()
        {
            // Ids as ModifiersControl and ModifiersShop use them: The Safe 1, Happy Monkey 3.
            PowerUpItemSO PowerUp(int id, string itemName, long coins, long diamonds, int duration, int max, float spawnRatio = 0, float spawnStep = 0)
            {
                PowerUpItemSO item = Asset<PowerUpItemSO>(itemName);
                item.powerUpId = id;
                item.itemName = itemName;
                // Prices grow per level: coins times 1, 4 and 16, diamonds times 1, 2 and 4. The
                // Safe, given 1000 and 10, costs 1000, 4000 and 16000 coins or 10, 20 and 40
                // diamonds. Every item gets exactly three levels.
                item.levelCoinPrices = new List<long> { coins, coins * 4, coins * 16 };
                item.levelDiamondPrices = new List<long> { diamonds, diamonds * 2, diamonds * 4 };
                item.baseDuration = duration;
                item.increaseRatio = duration;
                item.maxRemainingTime = max;
                // Zero for every item but Miracle of Life, which gets 8.5 with a step of 1.5.
                // PowerUpShopWindow uses this value to pick each row's type.
                item.baseSpawnRatio = spawnRatio;
                item.increaseSpawnRatio = spawnStep;
                return item;
            }

            // List order fixes the indices: The Safe 0, Miracle of Life 1, Happy Monkey 2,
            // Speedster 3. The AdsController copy and the effect pairing below rely on these
            // positions.
            var powerUps = new List<PowerUpItemSO>
            {
                PowerUp(1, ModifiersControl.TheSafeName, 1000, 10, 3600, 14400),
                PowerUp(2, ModifiersControl.MiracleOfLifeName, 2000, 15, 600, 3600, 8.5f, 1.5f),
                PowerUp(3, ModifiersControl.HappyMonkeyName, 500, 5, 300, 1800),
                PowerUp(4, ModifiersControl.Speedster, 1500, 10, 300, 1800),
            };

            GameObject controlObject = Root("ModifiersControl");
            ModifiersControl control = controlObject.AddComponent<ModifiersControl>();
            // Effects follow the order of powerUps, because the loop below pairs them by index i.
            // A new power-up needs its effect at the same position, or the loop throws
            // ArgumentOutOfRangeException.
            control.modifiersList = new List<ModifierEffect>
            {
                Add<TheSafeEffect>(controlObject, "TheSafeEffect"),
                Add<MiracleOfLifeEffect>(controlObject, "MiracleOfLifeEffect"),
                Add<HappyMonkeyEffect>(controlObject, "HappyMonkeyEffect"),
                Add<ModifierEffect>(controlObject, "SpeedsterEffect"),
            };
            for (int i = 0; i < powerUps.Count; i++)
            {
                control.modifiersList[i].referencedPowerUp = powerUps[i];
                control.modifiersList[i].countResumed = true;
            }
            // The Safe re-arms itself when its time runs out.
            control.modifiersList[0].reactivateTheSafe = true;

            ModifiersShop modifiersShop = Root("ModifiersShop").AddComponent<ModifiersShop>();
            modifiersShop.availablePowerUps = powerUps;
            // The shop gets the same list and control that are returned and wired elsewhere, so
            // shop rows and effects refer to the same asset instances.
            modifiersShop.modifiersControl = control;
            return powerUps;
        }

        List<MonkeyItemSO> MonkeyItems()
        {
            var items = new List<MonkeyItemSO>();
            // Only these eight orders can be bought. itemID counts 1 to 8 in this sequence, so
            // order 7 gets id 5 and order 19 gets id 8.
            foreach (int order in new[] { 1, 2, 3, 4, 7, 8, 13, 19 })
            {
                MonkeyItemSO item = Asset<MonkeyItemSO>("MonkeyItem_" + order);
                item.itemID = items.Count + 1;
                item.monkeyOrderToCreate = order;
                // Worked case: order 7 gives basePrice 100 × 2^6 = 6400, baseXPrice 640,
                // baseYPrice 320 and diamondPrice 12.
                item.basePrice = 100 * Math.Pow(2, order - 1);
                item.baseXPrice = item.basePrice / 10;
                item.baseYPrice = item.basePrice / 20;
                item.diamondPrice = 5 + order;
                // Integer division sends orders 1–6 to 0, 7–12 to 1, 13–18 to 2 and 19–24 to 3.
                // These are the same ranges each Room's min and max orders cover.
                item.indexOfRoomToCreate = (order - 1) / 6;
                items.Add(item);
            }

            MonkeyShop monkeyShop = Root("MonkeyShop").AddComponent<MonkeyShop>();
            monkeyShop.availableMonkeyItems = items;
            ShopManager shop = Root("ShopManager").AddComponent<ShopManager>();
            shop.monkeyShop = monkeyShop;
            // Get gives null if PowerUps has not run before this.
            shop.modifiersShop = scene.Get<ModifiersShop>("ModifiersShop");
            return items;
        }

        List<MonkeySO> Monkeys()
        {
            // Orders 1..24, six a room; the last of each room is special and launches rockets.
            var monkeys = new List<MonkeySO>();
            for (int order = 1; order <= 24; order++)
            {
                MonkeySO monkey = Asset<MonkeySO>("Monkey_" + order);
                monkey.order = order;
                monkey.sprite = Blank("Monkey_" + order);
                // Doubles per order: order 1 gives 1, order 6 gives 32 and order 24 gives 8388608.
                monkey.coinsPerSecond = Math.Pow(2, order - 1);
                monkey.coinTapProb = new[] { new Vector2(order, 3), new Vector2(order * 5, 1) };
                // True only for orders 6, 12, 18 and 24.
                monkey.special = order % 6 == 0;
                monkey.monkeyName = "Monkey " + order;
                monkeys.Add(monkey);
            }

            // The template the monkey pool copies. It is registered and inactive, and Build never
            // activates it.
            GameObject prefab = Prefab("MonkeyPrefab");
            prefab.tag = "Monkey";
            prefab.AddComponent<SpriteRenderer>();
            // Set as a trigger, so monkeys overlapping one another report contacts without pushing
            // each other physically.
            prefab.AddComponent<BoxCollider2D>().isTrigger = true;
            MonkeyBehaviour behaviour = prefab.AddComponent<MonkeyBehaviour>();
            prefab.AddComponent<TransformGesture>();
            prefab.AddComponent<TapGesture>();
            prefab.AddComponent<Transformer>();
            prefab.AddComponent<GestureController>();
            prefab.AddComponent<IsometricSpriteRenderer>().myRenderer = prefab.GetComponent<SpriteRenderer>();
            // Both start hidden on the prefab, so every pooled copy starts with them off.
            behaviour.coinPerSecondText = Label(prefab, "MonkeyCoinText", "", false);
            behaviour.coinPerSecondImage = Add<Image>(prefab, "MonkeyCoinImage", false);

            GameObject container = Prefab("BabyMonkeyContainerPrefab");
            container.AddComponent<SpriteRenderer>().sprite = Blank("BabyMonkeyContainer", 80, 80);
            container.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            container.AddComponent<BabyMonkeyContainerBehaviour>();

            GameObject managerObject = Root("MonkeyManager");
            MonkeyManager manager = managerObject.AddComponent<MonkeyManager>();
            manager.monkeyList = monkeys;
            // The pools hold 20 monkeys and 5 baby containers.
            manager._monkeyObjectPooler = Pool(managerObject, "MonkeyPool", prefab, 20);
            manager._babyMonkeyContainerObjectPooler = Pool(managerObject, "BabyMonkeyContainerPool", container, 5);
            return monkeys;
        }

        void PlanetsAndRooms()
        {
            // Planets: status handlers, lock pop-ups and the PlanetBehaviour each room refers to.
            GameObject statusObject = Root("PlanetStatusControl");
            PlanetStatusControl statusControl = statusObject.AddComponent<PlanetStatusControl>();
            GameObject planetsObject = Root("PlanetsManager");
            PlanetsManager planets = planetsObject.AddComponent<PlanetsManager>();
            planets.planets = new List<PlanetBehaviour>();
            // The marker label starts hidden and becomes the OutOfStockComponent's content.
            Add<OutOfStockComponent>(canvas, "OutOfStock").content = Label(canvas, "OutOfStockMarker", "Out of stock", false).gameObject;
            // The orders planet i asks for: planet 0 asks for 1 and 6, and planets 1 to 3 for 12,
            // 18 and 24.
            int[][] required = { new[] { 1, 6 }, new[] { 12 }, new[] { 18 }, new[] { 24 } };
            for (int i = 0; i < 4; i++)
            {
                GameObject status = Child(statusObject, "PlanetStatus_" + i);
                PlanetStatusHandler handler = status.AddComponent<PlanetStatusHandler>();
                handler.timer = status.AddComponent<genericTimer>();
                // Both values grow with the index: planet 0 gets 3 and 600, planet 3 gets 12 and
                // 2400.
                handler.monkeyQ = 3 * (i + 1);
                handler.totalTimeToWait = 600 * (i + 1);
                handler.actualPlanetID = i;
                handler.surveyIcon = Blank("Survey_" + i);
                handler.status1 = Blank("Status1_" + i);
                handler.status2 = Blank("Status2_" + i);
                handler.status3 = Blank("Status3_" + i);
                handler.iconMonkeyRequested = Blank("MonkeyRequested_" + i);

                // No open button: the planet reaches this pop-up through the handler passed to its
                // Planet below.
                GameObject popUp = Window("PlanetPopUp_" + i, null, "ClosePlanetPopUp_" + i, out GenericPopUpHandler popUpHandler);
                Label(popUp, "PlanetPopUpTitle_" + i, "Planet " + (i + 1) + " is locked");
                // A row per required order; its button gives the planet one monkey of that order.
                PlanetBehaviour behaviour = null;
                var rows = new List<LockedMonkeyBtn>();
                foreach (int order in required[i])
                {
                    Button button = Btn(popUp, "LockedMonkey_" + i + "_" + order);
                    LockedMonkeyBtn locked = button.gameObject.AddComponent<LockedMonkeyBtn>();
                    // The lambda reads behaviour when clicked, not when it is registered, so it
                    // sees the assigned PlanetBehaviour.
                    button.onClick.AddListener(() => behaviour.ProvideMonkey(locked));
                    rows.Add(locked);
                    locked.statusText = Label(button.gameObject, "LockedMonkeyStatus_" + i + "_" + order);
                    // Every row gets the same full set of state sprites, whichever order it asks
                    // for.
                    locked.uknowMonkeySprite = Blank("UnknownMonkey");
                    locked.monkey1Sprites = Blanks("Monkey1State", 2);
                    locked.monkey6Sprites = Blanks("Monkey6State", 2);
                    locked.monkey12Sprites = Blanks("Monkey12State", 2);
                    locked.monkey18Sprites = Blanks("Monkey18State", 2);
                    locked.monkey24Sprites = Blanks("Monkey24State", 2);
                }

                GameObject planetObject = Child(planetsObject, "Planet_" + i);
                Planet planet = planetObject.AddComponent<Planet>();
                planet.popUpHandler = popUpHandler;
                planet.animatorController = new RuntimeAnimatorController { name = "Planet_" + i };
                behaviour = planetObject.AddComponent<PlanetBehaviour>();
                behaviour.assignedPlanet = planet;
                behaviour.requiredMonkeyOrders = required[i];
                behaviour.lockedMonkeyButtons = rows.ToArray();
                // The rocket's start and end points are children of this planet's pop-up, 200
                // units below and above its centre.
                behaviour.rocketStartPosition = Child(popUp, "PlanetRocketStart_" + i).GetComponent<RectTransform>();
                behaviour.rocketStartPosition.localPosition = new Vector3(0, -200, 0);
                behaviour.rocketEndPosition = Child(popUp, "PlanetRocketEnd_" + i).GetComponent<RectTransform>();
                behaviour.rocketEndPosition.localPosition = new Vector3(0, 200, 0);
                // The saved index matches actualPlanetID, the room index and the position in
                // planets.planets.
                behaviour.structure.saveReference.index = i;
                behaviour.structure.currentRequieredMonkeyAmount = 1;
                behaviour.structure.maxRequieredMonkeyAmount = 5;
                planets.planets.Add(behaviour);
            }
            // includeInactive is true because the status root is still inactive during the build,
            // and without it the array would come back empty. The array follows child order,
            // PlanetStatus_0 to PlanetStatus_3.
            statusControl.planetStatus = statusObject.GetComponentsInChildren<PlanetStatusHandler>(true);

            // Rooms side by side, each with its own range of orders; only room 0 hatches babies.
            var rooms = new List<Room>();
            for (int i = 0; i < 4; i++)
            {
                GameObject roomObject = Root("Room" + i);
                Room room = roomObject.AddComponent<Room>();
                room._levelSprite = roomObject.AddComponent<SpriteRenderer>();
                room._levelSprite.sprite = Blank("Room" + i, 560, 1000);
                // The sprite is 560 by 1000 pixels, which is 5.6 by 10 units at 100 pixels per
                // unit. The bounds cover 4.5 by 7 by 1 units around the room's centre.
                room._localBounds = new Bounds(Vector3.zero, new Vector3(4.5f, 7f, 1f));
                room.index = i;
                // Room i covers orders 6i+1 to 6i+6, so room 2 holds orders 13 to 18.
                room.minMonkeyOrder = 6 * i + 1;
                room.maxMonkeyOrder = 6 * i + 6;
                room.isUnlocked = true;
                // Room i points at planet i, so both lists must keep the same length and order.
                room.referencedPlanet = planets.planets[i];
                if (i == 0)
                {
                    roomObject.AddComponent<BabyMonkeySpawner>();
                }
                // The cheats: a monkey of the room's max order, or of the current room's min order.
                Btn(roomObject, "CheatButton_Room" + i, room.CreateMonkeyCheat);
                rooms.Add(room);
            }
            // The lambda reads MonkeyManager.Instance when clicked, not while the scene is being
            // built.
            Btn(canvas, "DebugMonkeyButton", () => MonkeyManager.Instance.DebugCreateMonkey());
            RoomsManager manager = Root("RoomsManager").AddComponent<RoomsManager>();
            manager.availableRooms = rooms;
            // Play starts in room 0. finalRoomIndex 3 names the last of the four rooms built
            // above.
            manager.currentRoom = rooms[0];
            manager.finalRoomIndex = 3;
        }

        void MainCamera()
        {
            GameObject cameraObject = Root("MainCamera");
            // Camera.main finds the camera through this tag.
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>().orthographicSize = 5f;
            cameraObject.AddComponent<RoomMovement>();
        }

        void Hud()
        {
            TextManager texts = Root("TextManager").AddComponent<TextManager>();
            texts.coinsText = Label(canvas, "CoinsText");
            texts.diamondsText = Label(canvas, "DiamondsText");
            texts.coinsPerSecText = Label(canvas, "CoinsPerSecText");
            // Starts hidden. Tutorial registers it as a spawnable under this same name.
            Label(canvas, "HandPlanetLocked", "Unlock this planet first!", false);
        }

        void Bar()
        {
            GameObject barObject = Child(canvas, "PlanetBar");
            Animator barAnimator = barObject.AddComponent<Animator>();
            BarManager bar = barObject.AddComponent<BarManager>();
            bar.barAnimator = barAnimator;
            bar.normalBar = Child(barObject, "NormalBar");
            // The lambda reads RoomsManager.Instance at click time.
            Button planetButton = Btn(bar.normalBar, "PlanetBarButton", () => RoomsManager.Instance.OpenPlanetPopUp());
            bar.buttonAnimator = planetButton.gameObject.AddComponent<Animator>();
            bar.startRocketPosition = Child(bar.normalBar, "RocketStart").GetComponent<RectTransform>();
            // The bar's rocket starts 200 units left of the normal bar's centre and ends 200 units
            // right of it.
            bar.startRocketPosition.localPosition = new Vector3(-200, 0, 0);
            bar.endRocketPosition = Child(bar.normalBar, "RocketEnd").GetComponent<RectTransform>();
            bar.endRocketPosition.localPosition = new Vector3(200, 0, 0);
            // Starts hidden. It holds the rating button and the final-room message.
            bar.rateUsBar = Child(barObject, "RateUsBar", false);
            Btn(bar.rateUsBar, "RateUsButton", bar.OpenMonkeyNautsPage);
            FinalRoomMessage message = Add<FinalRoomMessage>(bar.rateUsBar, "FinalRoomMessage");
            message.arloText = Label(message.gameObject, "ArloText");
            message.monkeysDiscoveredText = Label(message.gameObject, "MonkeysDiscoveredText");
        }

        void PlanetSelection()
        {
            PlanetSelectionElementsHandler selection = Add<PlanetSelectionElementsHandler>(canvas, "PlanetSelectionElementsHandler");
            GameObject window = Window("PlanetSelectorWindow", null, null, out GenericPopUpHandler handler);
            // Four listeners run in this order: refresh the window, toggle it, call
            // TogglePlanetSelector(false), then play the enter sound.
            Button open = Btn(canvas, "PlanetSelectorButton", selection.UpdateWindow, handler.toggleObject, () => selection.TogglePlanetSelector(false), effects.playEnterButton);
            open.gameObject.AddComponent<Animator>();
            selection.planetSelectorButton = open.gameObject;
            selection.planetSelectors = new PlanetSelector[4];
            for (int i = 0; i < 4; i++)
            {
                // A fresh copy per iteration. Lambdas capturing i itself would all share one
                // variable and see 4 when clicked.
                int room = i;
                // Each selector moves to its own room, then closes the window with the same
                // handler.
                Button button = Btn(window, "PlanetSelector_" + i, () => RoomMovement.Instance.ChangeRoom(room), handler.toggleObject);
                selection.planetSelectors[i] = button.gameObject.AddComponent<PlanetSelector>();
                // Each selector's highlight image starts hidden.
                selection.planetSelectors[i].SelectedPlanetImage = Add<Image>(button.gameObject, "SelectedPlanet_" + i, false).gameObject;
            }
        }

        void Rockets()
        {
            GameObject rocketsObject = Root("RocketsManager");
            RocketsManager rockets = rocketsObject.AddComponent<RocketsManager>();

            // Builds an inactive UI prefab with an Image, a RocketUI and its timer label. The two
            // calls pass distinct names, as Register requires.
            GameObject RocketIcon(string name)
            {
                GameObject icon = Prefab(name, true);
                icon.AddComponent<Image>();
                icon.AddComponent<RocketUI>().timerText = Label(icon, name + "Timer");
                return icon;
            }

            GameObject rocket = Prefab("Rocket");
            rocket.AddComponent<RocketController>();
            GameObject arrived = Prefab("RocketArrivedParticle");
            arrived.AddComponent<SpriteRenderer>().sprite = Blank("RocketArrived");
            arrived.AddComponent<BaseAnimationBehaviour>();
            // Each of the four rocket pools holds 3 copies.
            rockets.rocketPoolUI = Pool(rocketsObject, "RocketUIPool", RocketIcon("RocketUI"), 3);
            rockets.rocketPoolObject = Pool(rocketsObject, "RocketPool", rocket, 3);
            rockets.rocketInBarPool = Pool(rocketsObject, "RocketInBarPool", RocketIcon("RocketInBar"), 3);
            rockets.rocketArrivedParticlePool = Pool(rocketsObject, "RocketArrivedParticlePool", arrived, 3);
        }

        void PopUps(AdsController ads)
        {
            GameObject safeObject = Child(canvas, "TheSafePopUp");
            TheSafePopUp safe = safeObject.AddComponent<TheSafePopUp>();
            // The content starts hidden while the TheSafePopUp object itself stays active.
            safe.content = Child(safeObject, "TheSafePopUpContent", false);
            Label(safe.content, "TheSafeTitle", "The Safe kept your coins while you were away");
            safe.safeQuantityText = Label(safe.content, "SafeQuantityText");
            safe.duplicateButton = Btn(safe.content, "DuplicateSafeButton", ads.ShowAdToDuplicateMoney);
            Btn(safe.content, "CloseSafeButton", safe.Disable, effects.playCloseWindow);

            // Its own root: TutorialManager.Awake reads it.
            GameObject newMonkeyObject = Root("NewMonkeyPopUp", true);
            NewMonkeyPopUp newMonkey = newMonkeyObject.AddComponent<NewMonkeyPopUp>();
            newMonkey.content = Child(newMonkeyObject, "NewMonkeyPopUpContent", false);
            newMonkey.monkeyImage = Add<Image>(newMonkey.content, "NewMonkeyImage");
            newMonkey.monkeyNameText = Label(newMonkey.content, "NewMonkeyName");
            Btn(newMonkey.content, "CloseNewMonkeyButton", newMonkey.Disable, effects.playCloseWindow);

            GameObject infoObject = Child(canvas, "InfoPopUp");
            InfoPopUp info = infoObject.AddComponent<InfoPopUp>();
            info.content = Child(infoObject, "InfoPopUpContent", false);
            // The four screens start hidden and share one close button.
            info.noConnectionScreen = Label(info.content, "NoConnectionScreen", "No connection. Try again later.", false).gameObject;
            info.uploadFailScreen = Label(info.content, "UploadFailScreen", "The upload failed.", false).gameObject;
            info.uploadSuccessScreen = Label(info.content, "UploadSuccessScreen", "Screenshot shared!", false).gameObject;
            info.facebookShareScreen = Label(info.content, "FacebookShareScreen", "Share on Facebook", false).gameObject;
            Btn(info.content, "CloseInfoButton", info.Disable, effects.playCloseWindow);
        }

        void DailyMissions(List<MonkeySO> monkeys)
        {
            // Each tuple is (order, amount, reward). Rows are passed i + 1 as their first
            // constructor argument, numbering them from 1 in argument order, and the remaining
            // arguments are fixed at false, 0 and false.
            DailyRewardSO Mission(int id, float time, int diamonds, params (int order, int amount, int reward)[] required)
            {
                DailyRewardSO mission = Asset<DailyRewardSO>("DailyMission_" + id);
                mission.id = id;
                mission.timeToComplete = time;
                mission.diamondsReward = diamonds;
                mission.requiredMonkeys = required.Select((r, i) => new Save.MonkeyForDailyMission(i + 1, r.order, r.amount, r.reward, false, 0, false)).ToList();
                return mission;
            }

            // A row the UI copies for each required monkey.
            GameObject rowPrefab = Prefab("MissionRow", true);
            rowPrefab.AddComponent<Image>();
            Button rowButton = rowPrefab.AddComponent<Button>();
            DailyRewardRequirement row = rowPrefab.AddComponent<DailyRewardRequirement>();
            // The row's own Button requests its monkey. The claim button made below is a separate
            // Button nested inside the row.
            rowButton.onClick.AddListener(row.RequestMonkey);
            row.diamondRewardText = Label(rowPrefab, "MissionRowDiamonds");
            row.monkeyImage = Add<Image>(rowPrefab, "MissionRowMonkey");
            row.requiredMonkeysText = Label(rowPrefab, "MissionRowProgress");
            row.slideImage = Add<Image>(rowPrefab, "MissionRowSlider");
            row.reclaimButton = Btn(rowPrefab, "MissionRowClaimButton", row.ClaimReward).gameObject;
            // Starts hidden.
            row.arrowImage = Add<Image>(rowPrefab, "MissionRowClaimed", false).gameObject;
            row.numberText = Label(rowPrefab, "MissionRowNumber").gameObject;
            // Indexed from 0: entry 0 is order 1's sprite and entry 23 is order 24's.
            row.allMonkeysSprites = monkeys.Select(m => m.sprite).ToArray();

            // The handler is discarded because nothing else here toggles this window.
            GameObject window = Window("DailyMissionsPanel", "DailyMissionsButton", "CloseDailyMissionsButton", out _);
            DailyRewardUI ui = window.AddComponent<DailyRewardUI>();
            ui.remainingTimeText = Label(window, "MissionTimeText");
            ui.rewardText = Label(window, "MissionRewardText");
            ui.sliderImage = Add<Image>(window, "MissionSlider");
            ui.requirementContainer = Child(window, "MissionRows").transform;
            ui.requirementObject = rowPrefab;

            DailyRewardManager manager = Root("DailyRewardManager").AddComponent<DailyRewardManager>();
            manager.rewardUI = ui;
            // Wired only after the manager exists, because the listener binds
            // manager.ReclaimReward.
            ui.claimRewardButton = Btn(window, "ClaimMissionButton", manager.ReclaimReward);
            manager.availableRewards = new List<DailyRewardSO>
            {
                Mission(1, 86400, 10, (1, 2, 1), (2, 1, 2)),
                Mission(2, 86400, 15, (1, 3, 1), (3, 1, 3)),
                Mission(3, 43200, 20, (2, 2, 2), (4, 1, 5)),
            };
        }

        void LootBox(AdsController ads)
        {
            LootBoxManager manager = Root("LootBoxManager").AddComponent<LootBoxManager>();
            manager.adsController = ads;
            manager.timeForLootBox = 600f;
            GameObject window = Window("LootBoxPanel", "LootBoxButton", "CloseLootBoxButton", out _);
            LootBoxUI ui = window.AddComponent<LootBoxUI>();
            ui.remainingTimeText = Label(window, "LootBoxTimeText");
            // The loot box has two claim buttons: one calls the by-time claim and the other the
            // diamond claim.
            ui.claimButton = Btn(window, "LootBoxClaimButton", manager.ReclaimLootBoxByTime);
            ui.diamondButton = Btn(window, "LootBoxDiamondButton", manager.ReclaimLootBoxWithDiamonds);
        }

        void FlyingMonkey(AdsController ads)
        {
            RewardsData Rewards(string name, params (RewardType type, int value, bool late)[] rewards)
            {
                RewardsData data = Asset<RewardsData>(name);
                // Each tuple becomes a RewardStruct, and its late flag sets
                // OnlyAfterSixFlyingMonkeys.
                data.possibleRewards = rewards.Select(r => new RewardStruct { type = r.type, value = r.value, OnlyAfterSixFlyingMonkeys = r.late }).ToArray();
                return data;
            }

            GameObject popUpObject = Child(canvas, "FlyingMonkeyPopUp");
            FlyingMonkeyPopUp popUp = popUpObject.AddComponent<FlyingMonkeyPopUp>();
            // FlyingMonkeyPopUp uses entries 1, 2, 7 and 10 by index.
            popUp.rewards = Rewards("FlyingMonkeyRewards",
                (RewardType.Coins, 100, false), (RewardType.Diamond, 5, false), (RewardType.Coins, 500, false),
                (RewardType.Coins, 1000, false), (RewardType.Diamond, 2, false), (RewardType.Coins, 2000, false),
                (RewardType.Diamond, 10, true), (RewardType.Diamond, 50, false), (RewardType.Coins, 5000, false),
                (RewardType.Diamond, 20, true), (RewardType.Diamond, 3, false));
            popUp.lootBoxReward = Rewards("LootBoxRewards",
                (RewardType.Coins, 1000, false), (RewardType.Diamond, 3, false), (RewardType.Coins, 5000, false));
            popUp.coinSprite = Blank("Coin");
            popUp.diamonSprite = Blank("Diamond");
            // The reward display starts hidden under the pop-up.
            popUp.animationParent = Child(popUpObject, "RewardPopUp", false);
            popUp.rewardImage = Add<Image>(popUp.animationParent, "RewardImage");
            popUp.rewardText = Label(popUp.animationParent, "RewardText");
            Btn(popUp.animationParent, "ClaimRewardButton", popUp.ClaimReward);

            GameObject controllerObject = Child(canvas, "FlyingMonkeyController");
            // A one-second mono clip, built with the same parameters Sound uses.
            controllerObject.AddComponent<AudioSource>().clip = AudioClip.Create("flyingMonkey", 44100, 1, 44100, false);
            FlyingMonkeyController controller = controllerObject.AddComponent<FlyingMonkeyController>();
            controller.adController = ads;
            // The button's transform is what the controller moves, and clicking it calls
            // OnMonkeyPointerDown.
            controller._monkey = Btn(controllerObject, "FlyingMonkey", controller.OnMonkeyPointerDown).transform;
            // Across the top of the canvas (pixels about its centre), from off screen to off screen.
            controller._pathTransform = new[] { new Vector3(-700, 800, 0), new Vector3(0, 900, 0), new Vector3(700, 800, 0) }.Select((p, i) =>
            {
                Transform point = Child(controllerObject, "FlyingPath_" + i).transform;
                // Sets the world position directly, not localPosition.
                point.position = p;
                return point;
            }).ToArray();
            // Starts at the first path point, x = -700.
            controller._monkey.position = controller._pathTransform[0].position;
        }

        void MonkeyShopWindow(List<MonkeyItemSO> items)
        {
            GameObject window = Window("MonkeyShopPanel", "MonkeyShopButton", "CloseMonkeyShopButton", out _);
            MonkeyStoreButtonsController store = window.AddComponent<MonkeyStoreButtonsController>();
            var buttons = new List<MonkeyButtonController>();
            foreach (MonkeyItemSO item in items)
            {
                // The coin button is the row: MonkeyButtonController reads its own Button.
                int order = item.monkeyOrderToCreate;
                // Made without listeners, because BuyMonkey can only be added once the controller
                // exists.
                Button coinButton = Btn(window, "BuyMonkeyButton_" + order);
                GameObject row = coinButton.gameObject;
                MonkeyButtonController button = row.AddComponent<MonkeyButtonController>();
                coinButton.onClick.AddListener(button.BuyMonkey);
                button.referencedMonkeySO = item;
                // The row's own Image, made by Btn, serves as the coin button's image.
                button.buttonBuyWithCoins = row.GetComponent<Image>();
                button.priceInCoinsText = Label(row, "MonkeyPrice_" + order);
                button.priceInDiamonsText = Label(row, "MonkeyDiamondPrice_" + order);
                // The diamond button is a Button nested in the row, and only its Image goes to the
                // controller.
                button.buttonBuyWithDiamonds = Btn(row, "BuyMonkeyDiamondsButton_" + order, button.BuyMonkeyWithDiamonds).GetComponent<Image>();
                // Starts hidden.
                button.fullRoomAnimation = Label(row, "FullRoomText_" + order, "This room is full!", false).gameObject;
                button.enabledButtonSprite = on;
                button.disabledButtonSprite = off;
                button.enableDiamondSprite = diamondOn;
                button.disableDiamondSprite = diamondOff;
                buttons.Add(button);
            }
            // One controller per item, in the order of items.
            store.monkeyButtons = buttons.ToArray();
        }

        void PowerUpShopWindow(List<PowerUpItemSO> powerUps, AdsController ads)
        {
            GameObject window = Window("PowerUpShopPanel", "PowerUpShopButton", "ClosePowerUpShopButton", out _);
            foreach (PowerUpItemSO powerUp in powerUps)
            {
                // Spaces are stripped for object names: a name such as "A B" gives the key "AB".
                // Two item names equal after stripping would make Register throw.
                string key = powerUp.itemName.Replace(" ", "");
                ModifierButtonController button = Add<ModifierButtonController>(window, "PowerUp_" + key);
                GameObject row = button.gameObject;
                button.referencedPowerUpSO = powerUp;
                // Only items with a positive baseSpawnRatio, here Miracle of Life at 8.5, get
                // SpawnRatio. The rest get Duration.
                button.powerUpType = powerUp.baseSpawnRatio > 0 ? ModifierButtonController.PowerUpType.SpawnRatio : ModifierButtonController.PowerUpType.Duration;
                button.buttonBuyWithCoins = Btn(row, "BuyPowerUpCoins_" + key, button.BuyPowerUpWithCoins).GetComponent<Image>();
                button.buttonBuyWithDiamonds = Btn(row, "BuyPowerUpDiamonds_" + key, button.BuyPowerUpWithDiamonds).GetComponent<Image>();
                button.priceInCoinsText = Label(row, "PowerUpCoinsPrice_" + key);
                button.priceInDiamonsText = Label(row, "PowerUpDiamondsPrice_" + key);
                button.durationText = Label(row, "PowerUpDuration_" + key);
                button.enabledButtonSprite = on;
                button.disabledButtonSprite = off;
                button.enableDiamondSprite = diamondOn;
                button.disableDiamondSprite = diamondOff;
            }

            // An ad for Happy Monkey, then the button rests; the frame shows its time left.
            Button adButton = Btn(canvas, "HappyMonkeyAdButton", ads.HappyMonkeyAd);
            DeactivateButtonForTime rest = adButton.gameObject.AddComponent<DeactivateButtonForTime>();
            rest.targetButton = adButton;
            // Added after HappyMonkeyAd, so the ad call runs first and the button is deactivated
            // after it.
            adButton.onClick.AddListener(rest.Deactivate);
            HappyMonkeyFrame frame = Add<HappyMonkeyFrame>(canvas, "HappyMonkeyFrame");
            // The frame's content starts hidden.
            frame.frameToActivate = Child(frame.gameObject, "HappyMonkeyFrameContent", false);
            frame.remainingTimeText = Label(frame.frameToActivate, "HappyMonkeyTimeText");
        }

        void Options()
        {
            GameObject window = Window("OptionsPanel", "OptionsButton", "CloseOptionsButton", out _);
            // On the panel, so its OnEnable refreshes the login text and restore button at each opening.
            OptionsManager options = window.AddComponent<OptionsManager>();
            // The content is the panel itself.
            options.content = window;
            options.musicImage = Btn(window, "MusicButton", options.ToggleMusic).GetComponent<Image>();
            options.fxImage = Btn(window, "FXButton", options.ToggleFX).GetComponent<Image>();
            options.musicOnSprite = Blank("MusicOn");
            options.musicOffSprite = Blank("MusicOff");
            options.fxOnSprite = Blank("FXOn");
            options.fxOffSprite = Blank("FXOff");
            options.buttonImage = Btn(window, "LanguageButton", options.ChangeLanguage).GetComponent<Image>();
            // One sprite per LanguagesInfoArray entry, in that order, each named by its language
            // code.
            options.languageButtonSprites = LanguageConstants.LanguagesInfoArray.Select(l => Blank("Language_" + l.languageCode)).ToArray();
            Button login = Btn(window, "LoginButton", options.LoginToGameCenter);
            options.loginText = Label(login.gameObject, "LoginText");
            options.restorePurchasesButton = Btn(window, "RestorePurchasesButton", options.RestorePurchases);
            // Built earlier in BuildAll. If it were null, binding its methods as listeners would
            // throw.
            FacebookManager facebook = scene.Get<FacebookManager>("FacebookManager");
            Btn(window, "ShareButton", facebook.ShareScreenShot);
            Btn(window, "LogOutFacebookButton", facebook.LogOutFacebook);
        }

        void DiamondStore()
        {
            GameObject window = Window("DiamondStorePanel", "DiamondStoreButton", "CloseDiamondStoreButton", out _);
            DiamondStoreUI store = window.AddComponent<DiamondStoreUI>();
            // Enum values come in declaration order. Each foreach iteration has its own product,
            // so each button's lambda buys its own product.
            foreach (StoreProduct product in Enum.GetValues(typeof(StoreProduct)))
            {
                Btn(window, product + "Button", () => store.BuyDiamonds((int)product));
            }
        }

        void PlanetStatus()
        {
            // Window adds no buttons here. PlanetStatusButton and ClosePlanetStatusButton below
            // both call showPopUp(1) and differ only in sound.
            GameObject popUp = Window("PlanetStatusPopUp", null, null, out GenericPopUpHandler handler);
            PlanetGraphicElements graphics = popUp.AddComponent<PlanetGraphicElements>();
            // Made by PlanetsAndRooms.
            graphics.planetInfo = scene.Get<PlanetStatusControl>("PlanetStatusControl");
            graphics.planetStatusIcon = Add<Image>(popUp, "PlanetStatusIcon");
            graphics.monkeySearchIcon = Add<Image>(popUp, "MonkeySearchIcon");
            Label(popUp, "PlanetSearchTitle", "Searching for monkeys");
            graphics.monkeyIndexText = Label(popUp, "PlanetMonkeysText");
            graphics.timeLeftText = Label(popUp, "PlanetTimeLeftText");
            graphics.transbordadorElement = Add<Image>(popUp, "Shuttle").gameObject;
            PlanetCtrl control = Add<PlanetCtrl>(canvas, "PlanetCtrl");
            control.planets = graphics;
            control.popUp = handler;
            Btn(canvas, "PlanetStatusButton", () => control.showPopUp(1), effects.playEnterButton);
            Btn(popUp, "ClosePlanetStatusButton", () => control.showPopUp(1), effects.playCloseUIButton);
        }

        void Tutorial()
        {
            // Triggers: a tap on a hint, a tap on the box, a button's click, a new monkey, a monkey given.
            TutorialElement Element(GameObject go, TriggerTutorialEvent trigger)
            {
                // The key is the object's name, which Step later matches against each step's
                // target and shown names.
                TutorialElement element = go.AddComponent<TutorialElement>();
                element._elementKey = go.name;
                element._isControlledPositiom = false;
                element.triggerEventHandler = trigger;
                return element;
            }

            TutorialElement Hint(string name, string text, Type trigger)
            {
                Text hint = Label(canvas, name, text, false);
                // With a null trigger type, no component is added and the element has no trigger.
                return Element(hint.gameObject, trigger == null ? null : (TriggerTutorialEvent)hint.gameObject.AddComponent(trigger));
            }

            TutorialElement Clicked(string name)
            {
                // Looks up an object built earlier. A missing name gives null, and AddComponent
                // then throws.
                GameObject go = scene[name];
                TriggerTutorialEvent trigger = go.AddComponent<TriggerTutorialEvent>();
                // Appended after the button's existing listeners, so FireEvent runs after the
                // button's own calls.
                go.GetComponent<Button>().onClick.AddListener(trigger.FireEvent);
                return Element(go, trigger);
            }

            // A hidden child of Room0, placed 1.5 units right and 2.5 units below the room's
            // centre.
            GameObject box = Child(scene["Room0"], "TutorialBabyBox", false);
            box.transform.localPosition = new Vector3(1.5f, -2.5f, 0);
            box.AddComponent<SpriteRenderer>().sprite = Blank("TutorialBabyBox", 80, 80);
            box.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            // The order here fixes the order of StateElements in every step.
            var elements = new[]
            {
                Element(box, box.AddComponent<TutorialBabyMonkeySpawner>()),
                Hint("TutorialHint1", "Tap the box to hatch your first monkey!", null),
                Hint("TutorialHint2", "Monkeys earn coins every second. Tap to continue.", typeof(TapTriggerTutorialEvent)),
                Clicked("MonkeyShopButton"),
                Clicked("BuyMonkeyButton_1"),
                Clicked("CloseMonkeyShopButton"),
                Hint("TutorialHint3", "Drag a monkey onto another of the same kind. Tap to continue.", typeof(TapTriggerTutorialEvent)),
                Hint("TutorialMergeHint", "Merge your two monkeys!", typeof(NewMonkeyTriggerTutorialEvent)),
                Hint("TutorialHintPlanet", "A new planet is waiting! Open it and give it a monkey it asks for.", typeof(RequestMonkeyTrigger)),
                Hint("TutorialHintRocket", "Your rocket arrived! Open the planet selector to visit. Tap to continue.", typeof(TapTriggerTutorialEvent)),
            };

            // Every step sets every element: the idle look, plus the step's target (shown and
            // handling its trigger) and anything else it shows.
            TutorialStep Step(string name, string target, params string[] shown)
            {
                // Worked case: in "Coins" only TutorialHint2 is the target, so it is shown and
                // handles events. The three clicked buttons are always shown, and the box and
                // other hints are hidden. In "Idle" the null target matches no key, so only the
                // buttons show and nothing handles events.
                return new TutorialStep
                {
                    _stepName = name,
                    _canBeLoaded = true,
                    StateElements = elements.Select(e => new TutorialElementState
                    {
                        elementKey = e._elementKey,
                        isGameobjectActive = e.GetComponent<Button>() != null || e._elementKey == target || shown.Contains(e._elementKey),
                        handleTutorialEvent = e._elementKey == target,
                        buttonSerialized = new TutorialButtonSerialized(),
                        imageSerialized = new TutorialImageSerialized(),
                        localRotation = Quaternion.identity,
                        rectTransformSerialized = new TutorialRectTransformSerialized(),
                    }).ToArray(),
                };
            }

            // Three parts, each opening with its own Idle step.
            TutorialSO asset = Asset<TutorialSO>("Tutorial");
            asset._tutorialParts = new[]
            {
                new TutorialPart { _tutorialSteps = new[]
                {
                    Step("Idle", null), Step("Hatch", "TutorialBabyBox", "TutorialHint1"), Step("Coins", "TutorialHint2"),
                    Step("Open the shop", "MonkeyShopButton"), Step("Buy a monkey", "BuyMonkeyButton_1"),
                    Step("Close the shop", "CloseMonkeyShopButton"), Step("Merge hint", "TutorialHint3"), Step("Merge", "TutorialMergeHint"),
                } },
                new TutorialPart { _tutorialSteps = new[] { Step("Idle", null), Step("New planet", "TutorialHintPlanet") } },
                new TutorialPart { _tutorialSteps = new[] { Step("Idle", null), Step("Rocket arrived", "TutorialHintRocket") } },
            };

            // Created last among the roots, yet woken early by Build's first list.
            TutorialManager tutorial = Root("TutorialManager").AddComponent<TutorialManager>();
            tutorial._tutorialElements = elements;
            tutorial._tutorialAsset = asset;
            // The spawnable refers to the hidden label Hud made.
            tutorial._spawnables = new[] { new TutorialSpawnable { spawnKey = "HandPlanetLocked", gameobject = scene["HandPlanetLocked"] } };
        }
    }
}
