/*
 * Builds the upgrade panel. Start points each SkillData's level and IncreaseLevel delegates at the
 * saved levels in Data, then instantiates an UpgradeItem row for each skill passed to
 * CreateSkills. Every frame the notification icon shows whether any row is affordable, and
 * OpenSkill refreshes all rows before showing the panel.
 */
using DI;
using ZALVALIX;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DI
{
    public class UpgradeManager : Singleton<UpgradeManager>
    {
        /// <summary>
        /// Saved upgrade level for each skill, starting at 0.
        /// </summary>
        public class Data : Serializable<Data>
        {
            public int dameLevel;
            public int attackSpeedLevel;
            public int criticalLevel;
        }

        [Serializable]
        public class SkillData
        {
            public Sprite render;
            public string name;
            public string desription;
            public string detail;
            public int startCost;
            public int startValue;
            public int growPerLevel;
            public int maxLevel;

            [ZALVALIX.ReadOnly] public UpgradeItem upgradeItem;

            /// <summary>
            /// Both delegates are assigned in Start. Every level-based property calls level(), so
            /// using a SkillData before then fails on a null delegate.
            /// </summary>
            public Func<int> level;
            public Action IncreaseLevel;

            /// <summary>
            /// Value at the current level: startValue 10 with growPerLevel 5 gives 20 at level 2,
            /// and 25 as nextLevelValue.
            /// </summary>
            public int currentLevelValue
            {
                get { return startValue + level() * growPerLevel; }
            }
            public int nextLevelValue
            {
                get { return startValue + (level() + 1) * growPerLevel; }
            }

            /// <summary>
            /// startCost plus the floored product of level, costIncreasePerLevel from the
            /// UpgradeManager instance, and startCost. With startCost 50 and factor 1, levels 0, 1
            /// and 2 cost 50, 100 and 150; at factor 0.5, level 3 costs 50 + 75 = 125.
            /// </summary>
            public int Cost
            {
                get { return startCost + (level() * instance.costIncreasePerLevel * startCost).floor(); }
            }
        }

        /// <summary>
        /// Placeholder in each skill's detail text that UpgradeItem replaces with a level value.
        /// </summary>
        [FoldoutGroup("Values", true)]
        public string pattern = "#";
        [FoldoutGroup("Values")]
        public Sprite upgradeItemLockedBtn;
        [FoldoutGroup("Values")]
        public Sprite upgradeItemUnLockedBtn;

        [FoldoutGroup("Values")]
        [Tooltip("Calculated in percent(100% * costIncreasePerLevel).")]
        public float costIncreasePerLevel = 1;

        [FoldoutGroup("Values")]
        public SkillData dameSkill;
        [FoldoutGroup("Values")]
        public SkillData attackSpeedSkill;
        [FoldoutGroup("Values")]
        public SkillData criticalSkill;

        [FoldoutGroup("Reference")]
        public GameObject root;

        [FoldoutGroup("Reference")]
        public Image notificationIcon;
        [FoldoutGroup("Reference")]
        public UpgradeItem upgradeItem;
        [FoldoutGroup("Reference")]
        public RectTransform upgardeHolder;

        /// <summary>
        /// Rows built by CreateSkills, walked by LoadItemsState and by the affordability check.
        /// </summary>
        [FoldoutGroup("Datas")]
        [SerializeField, Sirenix.OdinInspector.ReadOnly] private List<UpgradeItem> upgradeItems;

        void Start()
        {
            // The delegates must be in place before CreateSkills runs and before any row reads a
            // level or cost.
            dameSkill.level = () =>
            {
                return Serializable<Data>.instance.dameLevel;
            };
            attackSpeedSkill.level = () =>
            {
                return Serializable<Data>.instance.attackSpeedLevel;
            };
            criticalSkill.level = () =>
            {
                return Serializable<Data>.instance.criticalLevel;
            };

            dameSkill.IncreaseLevel = () =>
            {
                Serializable<Data>.instance.dameLevel++;
            };
            attackSpeedSkill.IncreaseLevel = () =>
            {
                Serializable<Data>.instance.attackSpeedLevel++;
            };
            criticalSkill.IncreaseLevel = () =>
            {
                Serializable<Data>.instance.criticalLevel++;
            };

            CreateSkills(dameSkill, criticalSkill);
        }

        public bool IsAnyUpgradeAvaiable
        {
            get
            {
                bool result = false;
                // A null or empty list gives false.
                if (upgradeItems == null) return false;
                for (int i = 0; i < upgradeItems.Count; i++)
                {
                    // True as soon as one listed skill below its max level costs no more than the
                    // current eggs.
                    if (upgradeItems[i].Cost <= UI.Data.instance.eggs)
                    {
                        result = true;
                        break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// The icon is recomputed every frame, so it follows egg changes without other calls.
        /// </summary>
        private void Update()
        {
            UpdateNotification();
        }

        private void UpdateNotification()
        {
            notificationIcon.enabled = IsAnyUpgradeAvaiable;
        }

        public void LoadItemsState()
        {
            upgradeItems.ForEach(ui => ui.LoadItemState());
        }

        /// <summary>
        /// Rows are refreshed before the panel opens so that texts and buttons match the current
        /// eggs and levels.
        /// </summary>
        public void OpenSkill()
        {
            Audio.Play(AudioList.Btn);

            LoadItemsState();
            root.gameObject.SetActive(true);
        }

        public void CloseSkill()
        {
            Audio.Play(AudioList.Btn);
            root.gameObject.SetActive(false);
        }

        /// <summary>
        /// Each row is instantiated under upgardeHolder from the upgradeItem template, linked back
        /// into its SkillData and added to upgradeItems.
        /// </summary>
        private void CreateSkills(params SkillData[] datas)
        {
            for (int i = 0; i < datas.Length; i++)
            {
                datas[i].upgradeItem = Instantiate(upgradeItem, upgardeHolder);
                datas[i].upgradeItem.CreateItem(datas[i]);
                upgradeItems.Add(datas[i].upgradeItem);
            }
        }
    }
}
