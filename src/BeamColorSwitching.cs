/*
 * Switches the beam's sprite to the one at the given color index and passes that index to the
 * "color" integer on the child "anim" Animator.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Puzzle2dLogic;

public class BeamColorSwitching : MonoBehaviour
{
  [SerializeField]
  public List<Sprite> sprites;
  private SpriteRenderer rend;

  void Awake()
  {
    rend = GetComponent<SpriteRenderer>();
  }

  public void SwitchSprite(int index)
  {
    rend.sprite = sprites[index];
    transform.FindChild("anim").GetComponent<Animator>().SetInteger("color", index);
  }
}
