/*
 * Drives one row of the upgrade panel for a SkillData. CreateItem binds the data and fills the
 * fixed texts, and LoadItemState refreshes the level texts, cost and button from the current egg
 * count. UpgradeSkill spends eggs, raises the level and asks UpgradeManager to refresh every row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZALVALIX;

namespace DI
{
    public class UpgradeItem : MonoBehaviour
    {
        public Image render;
        public Text skillName;
        public Text skillDescription;
        public Text skillDetail;
        public Text skillDetailNextLevel;
        public Text upradeCost;
        public Button upgradeBtn;

        /// <summary>
        /// Set by CreateItem; LoadItemState and UpgradeSkill need it set first.
        /// </summary>
        [SerializeField, ReadOnly] private UpgradeManager.SkillData skillData;

        public int Cost
        {
            get
            {
                // With no skill data, or at max level, the cost is int.MaxValue, so the item never
                // counts as affordable.
                return skillData != null && skillData.level() < skillData.maxLevel ? skillData.Cost : int.MaxValue;
            }
        }

        public void CreateItem(UpgradeManager.SkillData skillData)
        {
            this.skillData = skillData;

            render.sprite = skillData.render;
            skillName.text = skillData.name;
            skillDescription.text = skillData.desription;
        }

        /// <summary>
        /// The detail texts replace UpgradeManager's pattern with a level value. At max level the
        /// next-level text is empty and the button hidden; below it, the button is enabled with the
        /// unlocked sprite only when the cost fits the current eggs.
        /// </summary>
        public void LoadItemState()
        {
            skillDetail.text = "Current level: " + skillData.detail.Replace(UpgradeManager.instance.pattern, skillData.currentLevelValue.ToString());
            skillDetailNextLevel.text = skillData.level() < skillData.maxLevel ? "Next level: " + skillData.detail.Replace(UpgradeManager.instance.pattern, skillData.nextLevelValue.ToString()) : string.Empty;
            upradeCost.text = skillData.Cost.ToString();

            upgradeBtn.gameObject.SetActive(skillData.level() < skillData.maxLevel);
            upgradeBtn.interactable = skillData.Cost <= UI.Data.instance.eggs;
            upgradeBtn.image.sprite = skillData.Cost > UI.Data.instance.eggs ? UpgradeManager.instance.upgradeItemLockedBtn : UpgradeManager.instance.upgradeItemUnLockedBtn;
        }

        /// <summary>
        /// The label and the deduction both use the cost of the current level, so they must come
        /// before IncreaseLevel raises the price.
        /// </summary>
        public void UpgradeSkill()
        {
            if (UI.Data.instance.eggs >= skillData.Cost)
            {
                if (skillData.level() < skillData.maxLevel)
                {
                    UI.instance.DisplayEggConsume(skillData.Cost);
                    UI.Data.instance.eggs -= skillData.Cost;
                    skillData.IncreaseLevel();
                    UpgradeManager.instance.LoadItemsState();
                    Debug.Log("Upgrade success.");
                    Audio.Play(AudioList.Success);
                }
                else
                {
                    Audio.Play(AudioList.Btn);
                    Debug.LogError("Level is maximum.");
                }
            }
            else
            {
                Audio.Play(AudioList.Btn);
                UI.instance.ShowNoEgg();
            }
        }
    }
}
