using System;
using UnityEngine;

public class SpellPopupTutorial : MonoBehaviour
{
    public void ShowTutorial(SpellKind spellKind)
    {
        throw new NotImplementedException("shop");
    }
}
