// Stand-in for NGUI's EventDelegate (NGUI plug-in), for running the game's scripts outside Unity.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    public Callback callback;
    public bool oneShot;

    public EventDelegate(Callback call, bool oneShot = false)
    {
        callback = call;
        this.oneShot = oneShot;
    }

    public void Execute()
    {
        if (callback != null)
        {
            callback();
        }
    }

    public static void Set(List<EventDelegate> list, Callback call, bool oneShot = false)
    {
        if (list != null)
        {
            list.Clear();
            list.Add(new EventDelegate(call, oneShot));
        }
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate d in list.ToArray())
        {
            if (d.oneShot)
            {
                list.Remove(d);
            }
            d.Execute();
        }
    }
}
