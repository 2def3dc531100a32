/*
 * Serializable challenge record in Core: an event id, a startTo value and a validity flag that
 * defaults to true.
 */
using System;

namespace Core
{
    [Serializable]
    public class Challenge
    {
        public int eventId;
        public long startTo;
        public bool valid = true;
    }
}
