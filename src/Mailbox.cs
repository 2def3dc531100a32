/*
 * Ids of gifts already received; Contains is false for a null gift and otherwise checks the gift's
 * id against the list.
 */
using System;
using System.Collections.Generic;

namespace Core
{
    [Serializable]
    public class Mailbox
    {
        public List<string> receivedGifts = new List<string>();

        public bool Contains(GiftResponse gift)
        {
            return gift != null && receivedGifts.Contains(gift.id);
        }
    }
}
