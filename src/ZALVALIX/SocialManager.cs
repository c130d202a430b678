/*
 * Handles the store rating popup and schedules a local Android notification for when offline free
 * eggs would reach their cap.
 */
using System;
using Assets.SimpleAndroidNotifications;
using ZALVALIX;
using Sirenix.OdinInspector;
using UnityEngine;
using TimeSpan = System.TimeSpan;

namespace ZALVALIX
{
    public class SocialManager : Singleton<SocialManager>
    {
        /// <summary>
        /// Store page prefix that DoRating and UI.Share complete with Application.identifier.
        /// </summary>
        public string storeLink
        {
            get
            {
                return "https://play.google.com/store/apps/details?id=";
            }
        }
        
        [SerializeField]
        private GameObject rating;

        public string notificationTitle;
        public string notificationContent;

        private DateTime lastLoggedTime;

        private int maxOfflineEggs
        {
            get
            {
                return ScriptableSingleton<DI.GameConfig>.instance.uIData.maxOfflineEggs;
            }
        }
        private int freeEggTime
        {
            get
            {
                return ScriptableSingleton<DI.GameConfig>.instance.uIData.freeEggTime;
            }
        }


        /// <summary>
        /// Opens the rating popup; UI.ShowNewDragon calls it for the fifth dragon index.
        /// </summary>
        public void RequestRating()
        {
            rating.SetActive(true);
        }

        public void DoRating()
        {
            rating.SetActive(false);
            Application.OpenURL(storeLink + Application.identifier);
            Audio.Play(AudioList.Btn);
        }

        public void DoCloseRating()
        {
            Audio.Play(AudioList.Btn);
            rating.SetActive(false);
        }

        /// <summary>
        /// On pause, pending notifications are cancelled and one is scheduled freeEggTime ×
        /// maxOfflineEggs minutes ahead, when RefreshFreeEgg's clamp would stop adding eggs; with
        /// 10 minutes and 12 eggs that is 120 minutes. On resume, all notifications are cancelled.
        /// </summary>
        void OnApplicationPause(bool status)
        {
            if (status)
            {
                int maxReward = freeEggTime * maxOfflineEggs;
                Debug.Log("Max reward: " + maxReward);
                NotificationManager.CancelAll();
                TimeSpan pushTime = TimeSpan.FromMinutes(maxReward);
                NotificationManager.SendWithAppIcon(pushTime, notificationTitle, notificationContent, Color.black,
                    Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Diamond);
                Debug.Log("Notification start: " + pushTime.ToString());
            }
            else
            {
                NotificationManager.CancelAll();
                Debug.Log("Cancel all notifications");
            }
        }
    }
}
