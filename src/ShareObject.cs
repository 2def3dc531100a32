/*
 * Holds one share: the action type, the image URL, text parameters and two level indices, which
 * the constructor leaves at 0. ToString gives a one-line log form such as "Share Bonus <image>
 * level 0".
 */
using System.Collections.Generic;

public class ShareObject
{
    public ShareActionTypes actionType;
    public string image;
    public Dictionary<string, string> parameters;
    public int CurrentLevelIndex;
    public int CurrentLevelTotalIndex;

    public ShareObject(ShareActionTypes actionType, string image, Dictionary<string, string> parameters)
    {
        this.actionType = actionType;
        this.image = image;
        this.parameters = parameters;
    }

    public override string ToString()
    {
        return "Share " + actionType + " " + image + " level " + CurrentLevelTotalIndex;
    }
}
