// Board: the changeling mark on a candy, which changes the candy after a move.
using UnityEngine;

public class Changeling : MonoBehaviour
{
    public CandyObject candy;
}
