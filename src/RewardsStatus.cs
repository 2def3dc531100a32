/*
 * Serializable class with no fields; GetEmpty returns a new instance on each call.
 */
using System;

namespace Core
{
    [Serializable]
    public class RewardsStatus
    {
        public static RewardsStatus GetEmpty()
        {
            return new RewardsStatus();
        }
    }
}
