/*
 * Runs the main game HUD. A saved UI.Data record holds eggs, experience, level and the highest
 * hatched dragon and egg, and its events become the level label, the experience bar and new island
 * ground. Egg and experience gains arrive over several frames through coroutines hosted on this
 * object, and LateUpdate redraws the egg count each frame. Hatch and evolve callbacks add
 * experience and, for a new highest index, queue a result popup that runningNewThing counts until
 * its Hide method runs. Update checks the free egg timer each frame.
 */
using ZALVALIX;
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DateTime = ZALVALIX.DateTime;
using Delegate = ZALVALIX.Delegate;

namespace DI
{
    public class UI : Singleton<UI>
    {
        /// <summary>
        /// Saved player progress, reached through the instance that Serializable provides; the
        /// level setter and the experience coroutine raise its events.
        /// </summary>
        public class Data : Serializable<UI.Data>
        {
            /// <summary>
            /// Highest dragon index unlocked so far; OnEggHatches raises it by one when a higher
            /// egg hatches, and ShowNewDragon uses it to pick the animator.
            /// </summary>
            public int hatchesDragon;
            /// <summary>
            /// Highest egg index unlocked so far, raised by one in OnDragonEvolved; once above 5,
            /// each new egg popup also tries an interstitial ad.
            /// </summary>
            public int hatchesEgg;
            [SerializeField] private int _eggs = START_EGGS;
            [SerializeField] private int _experience;
            [SerializeField] private int _level = 1;
            /// <summary>
            /// Constant part of ExpRequire, added before the level terms.
            /// </summary>
            private int startExp = 10;

            public Action<float> onExperienceChanged;
            public Action<int> onLevelChanged;
            public Action<int> onLevelUp;

            /// <summary>
            /// When free eggs were last granted; the default value means the timer has not started,
            /// and RefreshFreeEgg then stamps it with the current time.
            /// </summary>
            public DateTime lastFreeEggTime;

            /// <summary>
            /// Lowering the count applies at once, while raising it starts SlowIncreaseEggs for the
            /// difference, so the getter lags behind the assigned value for a few frames. Assigning
            /// the same value takes the immediate path and changes nothing.
            /// </summary>
            public int eggs
            {
                get
                {
                    return _eggs;
                }
                set
                {
                    if (value <= eggs)
                    {
                        _eggs = value;
                    }
                    else
                    {
                        Corountine.Invoke(SlowIncreaseEggs(value - eggs), UI.instance);
                    }
                }
            }
            /// <summary>
            /// Adds the amount in about ten steps, one per frame, each step at least 1 and the last
            /// cut to what remains: for 25 the step is 2, giving twelve steps of 2 and a final 1
            /// over thirteen frames.
            /// </summary>
            private IEnumerator SlowIncreaseEggs(int amount)
            {
                int perFrame = (amount / 10).clamp(1, int.MaxValue);
                int current = amount;
                while (current > 0)
                {
                    _eggs += perFrame.clamp(int.MinValue, current);
                    current -= perFrame;
                    yield return new WaitForEndOfFrame();
                }
            }
            /// <summary>
            /// Setting the level, even to the same value, raises onLevelChanged with the new level,
            /// which LoadDefaultData relies on to draw the label.
            /// </summary>
            public int level
            {
                set
                {
                    _level = value;

                    if (onLevelChanged != null) onLevelChanged.Invoke(level);
                }
                get
                {
                    return _level;
                }
            }

            private int baseExpFactor
            {
                get
                {
                    // Levels 1 to 4 use 25, levels 5 to 9 use 100, and level 10 and up use 500.
                    if (level < 5) return 25;
                    if (level < 10) return 100;
                    return 500;
                }
            }

            /// <summary>
            /// Experience needed to leave the current level: startExp plus (level + 1) times the
            /// factor plus half of level times the factor, then rounded. At level 1 that is 10 + 50
            /// + 12.5 before rounding; at level 5 it is 10 + 600 + 250 = 860.
            /// </summary>
            public int ExpRequire
            {
                get
                {
                    return (startExp + ((level + 1) * baseExpFactor + (level) * baseExpFactor / 2.0f)).round();
                }
            }

            /// <summary>
            /// Fraction of the current level's requirement already earned, used to fill the bar
            /// when the game loads.
            /// </summary>
            public float LevelProgress
            {
                get
                {
                    return ((float)experience / ExpRequire);
                }
            }

            /// <summary>
            /// Assigning starts SlowIncreaseExperience for the difference from the current total; a
            /// value at or below the current total leaves experience unchanged, because the
            /// coroutine's loop never runs.
            /// </summary>
            public int experience
            {
                get
                {
                    return _experience;
                }
                set
                {
                    Corountine.Invoke(SlowIncreaseExperience(value - experience), UI.instance);
                }
            }
            /// <summary>
            /// Adds experience in roughly ten per-frame steps, as SlowIncreaseEggs does. After each
            /// step, a total above the requirement loses the requirement of the level being left,
            /// taken before level++ changes it, and onLevelUp fires; at most one level is gained
            /// per step. Each step then reports progress against the new level's requirement.
            /// </summary>
            private IEnumerator SlowIncreaseExperience(int amount)
            {
                int current = amount;
                int factor = (amount / 10).clamp(1, int.MaxValue);
                while (current > 0)
                {
                    _experience += factor.clamp(int.MinValue, current);
                    current -= factor;

                    if (_experience > ExpRequire)
                    {
                        _experience -= ExpRequire;
                        level++;
                        if (onLevelUp != null) onLevelUp.Invoke(level);
                    }

                    if (onExperienceChanged != null) onExperienceChanged.Invoke((float)_experience / ExpRequire);

                    yield return new WaitForEndOfFrame();
                }
            }
        }

        /// <summary>
        /// Image and text pair that a result popup fills from an INewThing.
        /// </summary>
        [Serializable]
        public class NewThing
        {
            public Image render;
            public Text displayer;
        }

        /// <summary>
        /// Egg count a new save starts with, used by the initializer of Data's egg field.
        /// </summary>
        private const int START_EGGS = 100;

        public RectTransform uIPopup;
        public Camera Camera;
        public Text eggsText;
        public Text freeEggText;
        public Text levelText;
        public Image expFillter;
        public Image eggIcon;
        public Image eggBtn;
        public GameObject offlineEarning;
        public GameObject newEgg;
        public GameObject newDragon;
        public GameObject newLand;
        public GameObject noEgg;
        public GameObject noSlot;
        public UI.NewThing newEggResult;
        public UI.NewThing newDragonResult;
        public UI.NewThing newLandResult;
        public Animator newDragonAnimator;
        public Text offlineReward;
        /// <summary>
        /// Number of result popups counted as pending or open: each Show method's queued callback
        /// adds one and each Hide method removes one.
        /// </summary>
        [SerializeField, ReadOnly] private int runningNewThing;

        /// <summary>
        /// Egg count shown by the offline panel, kept for ClaimReward and ClaimDoubleReward.
        /// </summary>
        private int offlineEarningResult;

        /// <summary>
        /// Delay passed to Delegate.QueueSchedule for each result popup.
        /// </summary>
        private float newThingAppearDelay = 0.5f;
        /// <summary>
        /// Experience per egg index in OnEggHatches: egg 2 gives startExperience plus 3 × 5 = 15.
        /// </summary>
        private float eggExperienceBase = 5;
        /// <summary>
        /// Experience per dragon index in OnDragonEvolved: dragon 3 gives startExperience plus 4 ×
        /// 2.5 = 10.
        /// </summary>
        private float dragonExperienceBase = 2.5f;

        private void Instance_OnExperienceChanged(float progress)
        {
            expFillter.fillAmount = progress;
        }

        /// <summary>
        /// Each level gained adds one piece of ground to the island.
        /// </summary>
        private void Instance_OnLevelUp(int level)
        {
            Island.instance.AddGround();
        }

        private void Instance_OnLevelChanged(int level)
        {
            levelText.text = level.ToString();
        }
        /// <summary>
        /// Paired with OnDisable, so a disabled HUD stops receiving Data events.
        /// </summary>
        private void OnEnable()
        {
            Data.instance.onLevelChanged += Instance_OnLevelChanged;
            Data.instance.onExperienceChanged += Instance_OnExperienceChanged;
            Data.instance.onLevelUp += Instance_OnLevelUp;
        }

        private void OnDisable()
        {
            Data.instance.onLevelChanged -= Instance_OnLevelChanged;
            Data.instance.onExperienceChanged -= Instance_OnExperienceChanged;
            Data.instance.onLevelUp -= Instance_OnLevelUp;
        }
        // Use this for initialization
        void Start()
        {
            LoadDefaultData();
        }

        private void LoadDefaultData()
        {
            // Assigning the level back to itself fires the level event, which sets the on-screen
            // level; the bar is drawn at the saved progress.
            Data.instance.level = Data.instance.level;
            Instance_OnExperienceChanged(Data.instance.LevelProgress);
        }

        /// <summary>
        /// Redrawn every frame so that each step of SlowIncreaseEggs shows on screen.
        /// </summary>
        private void LateUpdate()
        {
            RefreshData();
        }

        private double Lerp(double a, double b, float t)
        {
            return (1 - t) * a + t * b;
        }

        private void RefreshData()
        {
            eggsText.text = Data.instance.eggs.toCurrency(CurrencyFormatter.Standard);
        }

        /// <summary>
        /// Queues the new land popup. When it appears above level 5 while it is the only counted
        /// popup, an interstitial is shown, falling back to StartApp when Monetization.Show returns
        /// false. The second callback counts the popup and the third reports whether any popup is
        /// still counted.
        /// </summary>
        public void ShowNewLand(INewThing newThing)
        {
            Delegate.QueueSchedule(this, newThingAppearDelay,
                                  () =>
                                  {
                                      newLand.SetActive(true);

                                      newLandResult.displayer.text = newThing.displayer;
                                      newLandResult.render.sprite = newThing.render;

                                      if (Serializable<Data>.instance.level > 5 && runningNewThing == 1)
                                      {
                                          if (!Monetization.Show(AdType.INTERSTITIAL))
                                          {
                                              StartApp.instance.ShowInterstitial();
                                          }
                                      }
                                  },
                                  () =>
                                  {
                                      runningNewThing++;
                                  },
                                  () => runningNewThing > 0
                                  );
        }

        /// <summary>
        /// When the popup appears, the fifth dragon index requests a store rating 1.5 seconds
        /// later, and every higher index tries an interstitial instead, with the same StartApp
        /// fallback.
        /// </summary>
        private void ShowNewDragon(INewThing newThing)
        {
            int hatchesDragon = Data.instance.hatchesDragon;
            Delegate.QueueSchedule(this, newThingAppearDelay,
                                    () =>
                                    {
                                        newDragon.SetActive(true);

                                        // Looks up the animator with hatchesDragon as it was when
                                        // queued, which OnEggHatches had raised to the new
                                        // dragon's index.
                                        var anim = ScriptableSingleton<GameConfig>.instance.itemData.Dragons[hatchesDragon].GetComponent<Animator>().runtimeAnimatorController;
                                        newDragonAnimator.runtimeAnimatorController = anim;
                                        newDragonResult.displayer.text = newThing.displayer;
                                        newDragonResult.render.sprite = newThing.render;

                                        if (hatchesDragon == 5)
                                        {
                                            Delegate.Schedule(this, 1.5f, () =>
                                            {
                                                SocialManager.instance.RequestRating();
                                            });
                                        }
                                        else if (hatchesDragon > 5)
                                        {
                                            if (!Monetization.Show(AdType.INTERSTITIAL))
                                            {
                                                StartApp.instance.ShowInterstitial();
                                            }
                                        }
                                    },
                                    () =>
                                    {
                                        runningNewThing++;
                                    },
                                    () => runningNewThing > 0
                                  );
        }

        /// <summary>
        /// Queues the new egg popup, which also pushes a shop notification. The ad check runs right
        /// away rather than when the popup appears, and it reads hatchesEgg after OnDragonEvolved
        /// has raised it.
        /// </summary>
        private void ShowNewEgg(INewThing newThing)
        {
            Delegate.QueueSchedule(this, newThingAppearDelay,
                                    () =>
                                    {
                                        newEgg.SetActive(true);

                                        newEggResult.displayer.text = newThing.displayer;
                                        newEggResult.render.sprite = newThing.render;
                                        ShopManager.instance.PushNotification();
                                    },
                                    () =>
                                    {
                                        runningNewThing++;
                                    },
                                  () => runningNewThing > 0
                                  );

            if (Serializable<Data>.instance.hatchesEgg > 5)
            {
                if (!Monetization.Show(AdType.INTERSTITIAL))
                {
                    StartApp.instance.ShowInterstitial();
                }
            }
        }

        /// <summary>
        /// Shares the store page address built from SocialManager's prefix and this app's
        /// identifier through AndroidNative.
        /// </summary>
        public void Share()
        {
            new AndroidNative().Share(SocialManager.instance.storeLink + Application.identifier);
        }

        public void ShowNoSlot()
        {
            noSlot.SetActive(true);
        }

        public void HideNoSlot()
        {
            noSlot.SetActive(false);
        }

        public void ShowNoEgg()
        {
            noEgg.SetActive(true);
        }

        public void HideNoEgg()
        {
            noEgg.SetActive(false);
        }

        /// <summary>
        /// Each result popup must be closed through its Hide method so that runningNewThing drops
        /// back; otherwise the count stays raised for the ad check in ShowNewLand and the queue
        /// condition.
        /// </summary>
        public void HideNewLane()
        {
            newLand.SetActive(false);
            runningNewThing--;
        }

        public void HideNewDragon()
        {
            newDragon.SetActive(false);

            runningNewThing--;
        }

        public void HideNewEgg()
        {
            newEgg.SetActive(false);
            runningNewThing--;
        }

        /// <summary>
        /// Grants experience for the evolved dragon and, when its index passes hatchesEgg, unlocks
        /// one more egg and shows Eggs[dragonId]. hatchesEgg rises by only one even when dragonId
        /// is several above it.
        /// </summary>
        public void OnDragonEvolved(int dragonId)
        {
            Data.instance.experience += ScriptableSingleton<GameConfig>.instance.uIData.startExperience + ((dragonId + 1) * dragonExperienceBase).round();

            if (dragonId > Data.instance.hatchesEgg)
            {
                Data.instance.hatchesEgg += 1;
                ShowNewEgg(ScriptableSingleton<GameConfig>.instance.itemData.Eggs[dragonId]);
            }
        }

        /// <summary>
        /// Mirror of OnDragonEvolved for hatching: a new highest egg index raises hatchesDragon by
        /// one and shows Dragons[eggId]. The raise must come before ShowNewDragon, which captures
        /// hatchesDragon.
        /// </summary>
        public void OnEggHatches(Vector3 position, int eggId)
        {
            Data.instance.experience += ScriptableSingleton<GameConfig>.instance.uIData.startExperience + ((eggId + 1) * eggExperienceBase).round();

            if (eggId > Data.instance.hatchesDragon)
            {
                Data.instance.hatchesDragon += 1;
                ShowNewDragon(ScriptableSingleton<GameConfig>.instance.itemData.Dragons[eggId]);
            }
        }

        /// <summary>
        /// Needs at least one egg and no tutorial block, and otherwise opens the no-egg popup. The
        /// egg is deducted only in BuyEggSuccess, which is handed to Island.instance.AddItem.
        /// </summary>
        public void BuyEgg()
        {
            Audio.Play(AudioList.Btn);
            if (Data.instance.eggs > 0 && !TutorialManager.instance.BlockEggBtn)
            {
                Island.instance.AddItem(BuyEggSuccess, 0);
                RefreshData();
            }
            else
            {
                ShowNoEgg();
            }
        }

        /// <summary>
        /// Taking one egg lowers the count at once through the eggs setter. Two -1 labels float up:
        /// a full-size one over the button, and one at half size and a quarter of the distance over
        /// the counter.
        /// </summary>
        public void BuyEggSuccess()
        {
            Data.instance.eggs -= 1;
            CreateFloatingEgg(eggBtn.rectTransform.position, "<color=#000000FF>-1</color>");
            CreateFloatingEgg(eggsText.rectTransform.position, "<color=#000000FF>-1</color>", 0.25f, 0.5f);
        }

        /// <summary>
        /// Shows the spent amount as a floating minus label over the counter; UpgradeItem calls it
        /// before deducting.
        /// </summary>
        public void DisplayEggConsume(int value)
        {
            CreateFloatingEgg(eggsText.rectTransform.position, value.ToString().insertBefore("<color=#000000ff>-").insertAfter("</color>"), 0.25f, 0.5f);
        }

        /// <summary>
        /// Floating plus label over the counter, at half the distance and a quarter of the size.
        /// </summary>
        private void FreeEgg(int value)
        {
            CreateFloatingEgg(eggsText.rectTransform.position, value.ToString().insertBefore("<color=#000000ff>+").insertAfter("</color>"), 0.5f, 0.25f);
        }

        /// <summary>
        /// Takes a pooled label and parents it to uIPopup without keeping its world position. It
        /// then places the label at pos, moves it up by distanceMult units over 0.5 seconds and
        /// shrinks it to zero over 0.35 seconds.
        /// </summary>
        public void CreateFloatingEgg(Vector3 pos, string display, float distanceMult = 1, float sizeMult = 1)
        {
            // Pooled objects keep their scale, which the last animation took to 0, so it is set
            // again here.
            var eggGameObject = Pool.GetPool<Transform>(PoolList.FloatingEgg, true);
            var text = eggGameObject.GetComponentInChildren<Text>();

            eggGameObject.transform.SetParent(uIPopup, false);

            text.text = display;

            eggGameObject.GetComponent<RectTransform>().position = pos;
            eggGameObject.transform.localScale = Vector3.one * sizeMult;
            eggGameObject.transform.DOMoveY(eggGameObject.transform.position.y + 1 * distanceMult, 0.5f).OnComplete(() =>
            {
                eggGameObject.transform.DOScale(0, 0.35f);
            });
        }

        /// <summary>
        /// Opens the offline reward panel for several free eggs and keeps the count for the claim
        /// buttons.
        /// </summary>
        private void OfflineEarnings(int eggGiven)
        {
            offlineReward.text = eggGiven.ToString();
            offlineEarning.SetActive(true);
            offlineEarningResult = eggGiven;
        }

        /// <summary>
        /// Grants the stored eggs, closes the panel and plays the money sound 0.25 seconds later.
        /// </summary>
        public void ClaimReward()
        {
            Audio.Play(AudioList.Success);
            ClaimEgg(offlineEarningResult);
            offlineEarning.SetActive(false);
            Delegate.Schedule(this, 0.25f,
                () =>
                {
                    Audio.Play(AudioList.Money);
                }
            );
        }

        /// <summary>
        /// With a reward video available, the doubled eggs are granted and the panel is closed only
        /// from the video's completion callback, while the money sound is scheduled right away.
        /// Without one, only the success sound plays and the panel stays open.
        /// </summary>
        public void ClaimDoubleReward()
        {
            Audio.Play(AudioList.Success);
            if (Monetization.isRewardVideoAvaiable)
            {
                Monetization.ShowRewardVideo(() =>
                 {
                     ClaimEgg(offlineEarningResult * 2);
                     offlineEarning.SetActive(false);
                 });

                Delegate.Schedule(this, 0.25f,
                () =>
                {
                    Audio.Play(AudioList.Money);
                }
            );
            }
        }

        /// <summary>
        /// Goes through the eggs setter, so the gain arrives over several frames. It restarts the
        /// free egg timer from now, so time past the last whole interval is not carried over.
        /// </summary>
        public void ClaimEgg(int eggsGiven)
        {
            Data.instance.eggs = Data.instance.eggs + eggsGiven;
            Data.instance.lastFreeEggTime = new DateTime(System.DateTime.Now);
            FreeEgg(eggsGiven);
        }

        /// <summary>
        /// After freeEggTime minutes or more, the number of whole intervals, clamped to 1 through
        /// maxOfflineEggs, is granted: one egg directly, several through the offline panel. With
        /// freeEggTime 10 and 35 minutes gone, 3 eggs open the panel. Until a claim resets
        /// lastFreeEggTime, this branch repeats each frame and keeps setting the panel with the
        /// current count.
        /// </summary>
        private void RefreshFreeEgg()
        {
            DateTime currentTime = new DateTime(System.DateTime.Now);
            int freeEggTime = ScriptableSingleton<GameConfig>.instance.uIData.freeEggTime;
            if (Data.instance.lastFreeEggTime == default(DateTime))
            {
                Data.instance.lastFreeEggTime = currentTime;
                return;
            }

            double deltaTime = currentTime.TotalMinutes - Data.instance.lastFreeEggTime.TotalMinutes;

            if (deltaTime >= freeEggTime)
            {
                int eggGiven = Mathf.Clamp((int)(deltaTime / freeEggTime), 1, ScriptableSingleton<GameConfig>.instance.uIData.maxOfflineEggs);
                if (eggGiven == 1)
                {
                    ClaimEgg(eggGiven);
                }
                else
                {
                    OfflineEarnings(eggGiven);
                }
            }
            else
            {
                // Time remaining until the next free egg, shown below as two-digit minutes and
                // seconds.
                double secondsLeft = Data.instance.lastFreeEggTime.TotalSeconds + freeEggTime * 60 - currentTime.TotalSeconds;
                DateTime resultTime = new DateTime(secondsLeft);
                freeEggText.text = resultTime.Minute.ToString("D2") + ":" + resultTime.Second.ToString("D2");
            }
        }

        // Update is called once per frame
        void Update()
        {
            RefreshFreeEgg();
        }
    }
}
