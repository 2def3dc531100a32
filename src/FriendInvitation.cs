/*
 * A serializable record of when a friend was invited, stored as DateTime ticks.
 */
using System;

namespace Core
{
    [Serializable]
    public class FriendInvitation
    {
        public long invitedOn;
    }
}
