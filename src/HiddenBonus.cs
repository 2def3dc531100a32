/*
 * A serializable bonus record holding its status and the time it was received.
 */
using System;

namespace Core
{
    [Serializable]
    public class HiddenBonus
    {
        public BonusStatus status;
        public DateTime receivedAt;
    }
}
