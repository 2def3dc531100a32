using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyBonusButton : MonoBehaviour
{
    public int day;

    public void SetConfig(List<BonusResponse> config)
    {
        throw new NotImplementedException("online");
    }

    public void SetTodaysDesign()
    {
        throw new NotImplementedException("online");
    }

    public void SetPastDesign()
    {
        throw new NotImplementedException("online");
    }

    public void SetFutureDesign()
    {
        throw new NotImplementedException("online");
    }
}
