using System;

namespace Core
{
    [Serializable]
    public class RewardsStatus
    {
        public int day;
        public DateTime lastReceived;

        public static RewardsStatus GetEmpty()
        {
            return new RewardsStatus();
        }
    }
}
