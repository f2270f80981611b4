/*
 * Schedules local notifications from server push properties through the Pushwoosh wrapper.
 * StartWithPushes stores the array and rebuilds the schedule. It clears previously scheduled local
 * notifications first, so a repeated call replaces the schedule rather than adding to it. Each
 * property's start, length and period are given in hours and become delays in seconds.
 */
using UnityEngine;

namespace Velvovex
{
    class AdServerPushes
    {
        private const string LOG_TAG = "AdServer Pushes";
        private const int SECONDS_IN_HOUR = 3600;
        /// <summary>
        /// Set by StartWithPushes and read by PreparePushesForExecuting.
        /// </summary>
        private static AdServer.AdServerProperty[] _pushes;

        internal static void StartWithPushes(AdServer.AdServerProperty[] pushes)
        {
            if (!PushwooshDummy.HasPushwooshPlugin)
            {
                AdServerUtils.LogWarning_E("Pushwoosh plugin not exist in project", LOG_TAG);
                return;
            }
            _pushes = pushes;
            PreparePushesForExecuting();
        }

        private static void PreparePushesForExecuting()
        {
            if (!PushwooshDummy.HasPushwooshPlugin)
            {
                AdServerUtils.LogWarning_E("Pushwoosh plugin not exist in project", LOG_TAG);
                return;
            }
            AdServerUtils.LogInfo_E("Clear old local pushes", LOG_TAG);
            PushwooshDummy.PushwooshPlugin.ClearLocalNotofications();
            int delay;
            int endTime;
            int timePeriod;
            for (int i = 0; i < _pushes.Length; i++)
            {
                delay = _pushes[i].push_StartTime * SECONDS_IN_HOUR;
                endTime = _pushes[i].push_Length * SECONDS_IN_HOUR + delay;
                timePeriod = _pushes[i].push_Period * SECONDS_IN_HOUR;

                // A length of 0 caps the run at 15 days after the start: start 2 and period 24
                // give delays 7200, 93600 and so on, 15 notifications in all.
                if (_pushes[i].push_Length == 0) // неограниченно по длине
                {
                    endTime = 15 * 24 * SECONDS_IN_HOUR + delay;
                }

                while (delay < endTime)
                {
                    AdServerUtils.LogInfo_E(string.Format("Registre local push[{0}:{1}] with text '{2}', with delay {3}", _pushes[i].ID, _pushes[i].push_Name, _pushes[i].push_Template, delay), AdServerPushes.LOG_TAG);

                    PushwooshDummy.PushwooshPlugin.SheduleLocalNotification(_pushes[i].push_Template, delay);

                    // A period of 0 or less schedules the first delay once and then stops, because
                    // the delay would never reach endTime.
                    delay += timePeriod;
                    if (timePeriod <= 0)
                        break;
                }
            }
        }
    }
}
