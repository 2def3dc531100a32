/*
 * Request body with a list of target strings, a gift type, a request flag and a message.
 */
using System.Collections.Generic;

public class SendGiftRequest : AbstractRequest
{
    public List<string> to;
    public GiftType giftType;
    public bool request;
    public string message;
}
