/*
 * Represents one tile of the island grid whose contents are stored in a shared save list,
 * `groundDatas`, at `dataIndex`. `LoadData` reads that record and spawns the matching egg or
 * dragon prefab. `CreateEgg`, `Evolve` and `DestroyDragon` write new records back through the
 * `data` property. When an egg hatches, its callback turns the record into a dragon and moves the
 * dragon into place. Spawned items are drawn two sorting orders above the tile on the same layer,
 * and clicks are forwarded to the item unless they hit UI or the tutorial blocks dragons.
 */
using DG.Tweening;
using ZALVALIX;
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
namespace DI {
    public class Ground : MonoBehaviour, IPlaceable, INewThing {
        [SerializeField] Sprite _render;
        [SerializeField] string _displayer;
        [ZALVALIX.ReadOnly] public GameObject highlightObject, crossHair;
        SpriteRenderer _spriteRenderer;
        public Vector2Int Position;

        [Sirenix.OdinInspector.ReadOnly] public GroundItem groundItem;
        /// <summary>
        /// Position of this tile's record in the shared `groundDatas` list; `LoadData` must set it
        /// before `data` is read.
        /// </summary>
        [Sirenix.OdinInspector.ReadOnly] [SerializeField] int dataIndex;
        /// <summary>
        /// Holds only the last value assigned through the `data` setter; the getter never reads it.
        /// </summary>
        [SerializeField] [ZALVALIX.ReadOnly] Data _Data;

        public SpriteRenderer spriteRenderer => _spriteRenderer ?? (_spriteRenderer = GetComponent<SpriteRenderer>());
        public Sprite render => _render;
        public string displayer => _displayer;

        [Serializable]
        public class Data {
            public int itemId;
            [Sirenix.OdinInspector.ReadOnly] public int currentHealth;
            public ItemType itemType;

            public Data(int itemId, ItemType itemType) {
                this.itemId = itemId;
                this.itemType = itemType;
            }
            /// <summary>
            /// Health is kept only for an egg with a real id; for a dragon or an empty record,
            /// `currentHealth` stays 0.
            /// </summary>
            public Data(int itemId, ItemType itemType, int health) {
                this.itemId = itemId;
                this.itemType = itemType;
                if (itemType == ItemType.Egg && itemId != -1) {
                    this.currentHealth = health;
                }
            }
            /// <summary>
            /// An empty tile is marked by `itemId` -1, so `IsEgg` is false and `LoadData` spawns
            /// nothing.
            /// </summary>
            public Data() {
                itemId = -1;
                itemType = ItemType.Egg;
                currentHealth = 0;
            }

            public static Data Default => new Data();
            /// <summary>
            /// 0 or higer and ItemType egg
            /// </summary>
            public bool IsEgg() => itemId >= 0 && itemType == ItemType.Egg;


            /// <summary>
            /// `Equals` and `GetHashCode` keep reference behaviour, while `==` compares `itemId`
            /// and `itemType`, so two `new Data()` values are `==` but not `Equals`.
            /// </summary>
            public override bool Equals(object obj) {
                return base.Equals(obj);
            }

            public override int GetHashCode() {
                return base.GetHashCode();
            }

            public static bool operator ==(Data lhs, Data rhs) {
                return lhs.itemId == rhs.itemId && lhs.itemType == rhs.itemType;
            }
            public static bool operator !=(Data lhs, Data rhs) {
                return !(lhs == rhs);
            }
        }
        [Sirenix.OdinInspector.ReadOnly]
        public Data data {
            get => Serializable<Island.Data>.instance.groundDatas[dataIndex];
            // One chained assignment writes both the shared list entry and the local `_Data` copy.
            set => Serializable<Island.Data>.instance.groundDatas[dataIndex] = _Data = value;
        }
        public void LoadData(int dataIndex) {
            this.dataIndex = dataIndex;
            if (data.itemId == -1) return;
            switch (data.itemType) {
                case ItemType.Dragon:
                    CreateDragon(data.itemId);
                    break;
                case ItemType.Egg:
                    CreateEgg(data.itemId, data.currentHealth);
                    break;
                // Any other item type leaves the tile with no spawned item.
                default:
                    break;
            }
        }
        public virtual void Show() {
            gameObject.SetActive(true);
            var y = transform.localScale.y;
            // A zero-length tween snaps the height to 0, then it grows back to the saved `y` over
            // 0.5 seconds.
            transform.DOScaleY(0, 0f);

            transform.DOScaleY(y, 0.5f);
        }

        public virtual void Hide() {
            gameObject.SetActive(false);
        }

        public void CreateItem(GroundItem groundItem) {
            this.groundItem = groundItem;
        }
        public void CreateEgg(int itemId, int currentHealth = 0) {
            var eggClone = ScriptableSingleton<GameConfig>.instance.itemData.Eggs[itemId];
            // A `currentHealth` of 0 counts as unset, so a fresh egg, or a saved egg at 0, starts
            // with the prefab's `startHealth`.
            data = new Data(itemId, ItemType.Egg, currentHealth == 0 ? eggClone.startHealth : currentHealth);

            groundItem = Instantiate(eggClone);
            ApplySortingLayer(groundItem.spriteRenderer);

            var yScale = groundItem.transform.localScale.y;
            groundItem.transform.DOScaleY(0, 0);
            groundItem.transform.DOScaleY(yScale, 0.65f).SetEase(Ease.OutBounce);
            // The egg is placed at the tile position plus the configured egg offset, while it
            // scales up with a bounce.
            groundItem.transform.position = transform.position + ScriptableSingleton<GameConfig>.instance.itemData.eggOffset;
            var egg = groundItem.GetComponent<Egg>();
            egg.ground = this;
            egg.SetHatches(itemId);
            // Assigning the callback replaces any earlier handler, so only this tile's
            // `OnEggHatches` runs on hatch.
            egg.OnHatches = OnEggHatches;

            Singleton<TutorialManager>.instance.SetEggLayer(groundItem.GetComponent<Egg>());
        }
        void OnEggHatches(Egg egg, Dragon dragon) {
            // Works through `egg.ground` rather than `this`, keeping the same `itemId` but
            // switching the type to `Dragon` with no health.
            egg.ground.data = new Data(egg.ground.data.itemId, ItemType.Dragon);
            dragon.ground = egg.ground;
            egg.ground.groundItem = dragon;
            ApplySortingLayer(dragon.ground, dragon.spriteRenderer);

            egg.ground.groundItem.transform.position = egg.ground.transform.position + ScriptableSingleton<GameConfig>.instance.itemData.dragonOffset;

            Singleton<TutorialManager>.instance.SetDragonLayer(dragon);
        }
        void CreateDragon(int itemId) {
            groundItem = Instantiate(ScriptableSingleton<GameConfig>.instance.itemData.Dragons[itemId]);
            groundItem.transform.position = transform.position + ScriptableSingleton<GameConfig>.instance.itemData.dragonOffset;
            ApplySortingLayer(groundItem.spriteRenderer);

            var dragon = groundItem as Dragon;
            dragon.ground = this;

            Singleton<TutorialManager>.instance.SetDragonLayer(dragon);
        }
        public void ApplySortingLayer(Ground target, SpriteRenderer spr) {
            // Draws the item just above the tile; for example, tile order 5 gives item order 7 on
            // the tile's layer.
            spr.sortingOrder = target.spriteRenderer.sortingOrder + 2;
            spr.sortingLayerName = target.spriteRenderer.sortingLayerName;
        }
        public void ApplySortingLayer(SpriteRenderer spr) {
            spr.sortingOrder = spriteRenderer.sortingOrder + 2;
            spr.sortingLayerName = spriteRenderer.sortingLayerName;
        }
        IEnumerator ISetDragonPosition() {
            yield return new WaitForSeconds(0.25f);
        }
        public void Evolve() {
            // Moves to the next id, for example 2 to 3. `CreateEgg` then rewrites the record with
            // `Eggs[3].startHealth`, because `currentHealth` defaults to 0.
            data = new Data(data.itemId + 1, ItemType.Egg);
            Audio.Play(AudioList.Success);
            if (groundItem)
                Destroy(groundItem.gameObject);
            CreateEgg(data.itemId);
            Singleton<TutorialManager>.instance.MergeAndFinishTutorial();
            Singleton<UI>.instance.OnDragonEvolved(data.itemId);
        }
        public void DestroyDragon() {
            // Resets to the empty record, so a later `LoadData` on this index spawns nothing.
            data = new Data();
            if (groundItem)
                Destroy(groundItem.gameObject);
            groundItem = null;
        }

        void OnMouseDown() {
            // Clicks that land on a UI element are not passed to the tile's item.
            if (Bool.IsPointerOverUIObject(EventSystem.current))
                return;

            // While `tutorialProgress` is below 4, dragon tiles ignore clicks, but egg tiles still
            // respond.
            if(Serializable<TutorialManager.Data>.instance.tutorialProgress < 4 && data.itemType == ItemType.Dragon) {
                return;
            }

            if (!ReferenceEquals(groundItem, null))
                groundItem.OnPointerDown();
        }
    }
}
