// Stand-in for the GameAnalytics SDK: each progression event is printed as one line.
using System;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        /// <summary>
        /// Only prints; the SDK queues the event for sending.
        /// </summary>
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02)
        {
            Console.WriteLine("Analytics: " + status + " " + progression01 + " " + progression02);
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score)
        {
            Console.WriteLine("Analytics: " + status + " " + progression01 + " " + progression02 + " score " + score);
        }
    }
}
