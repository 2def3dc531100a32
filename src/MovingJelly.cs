/*
 * A board overlay that spends one life per spread pass and hops one cell per pass into a
 * neighbouring candy. CheckMovingJelly drives every jelly in the scene: each one loses a life,
 * dies at zero, and otherwise moves to a random eligible neighbour, preferring NormalCandy. The
 * static dirtyCells list records cells vacated during a pass so no other jelly enters them before
 * the pass ends. The global jelly counter rises in ManualStart and falls in KillSilent, so those
 * two must stay paired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingJelly : CellContent
{
	public TextLabel text;

	private int leftLives;

	private static List<Cell> dirtyCells = new List<Cell>();

	public override void ManualStart(Cell cell)
	{
		base.ManualStart(cell);
		The.gameLogic.TotalNoOfMovingJellies++;
		// Lives come from the cell config; zero or less means CheckLives never counts down and the
		// label is disabled.
		this.leftLives = cell.cellConfig.lives;
		this.UpdateLivesText();
	}

	private void UpdateLivesText()
	{
		if (this.text != null)
		{
			if (this.leftLives > 0)
			{
				this.text.SetText(this.leftLives);
				return;
			}
			this.text.Disable();
		}
	}

	public override void Kill()
	{
		// Prefers the candy sound manager and falls back to the generic jelly sound when there is
		// no manager or it plays nothing.
		bool soundPlayed = SoundCandyManager.instance != null && SoundCandyManager.instance.PlayOnKill(ItemKind.MovingJelly, ColorKind.Random);
		if (!soundPlayed)
		{
			SoundUtils.PlaySound(SoundFxManager.instance.JellyDestoryed, 1f);
		}
		The.gameLogic.AddScoreNoMult(ScoresSetup.movingJellyKill, base.gameObject, ColorKind.Random, false);
		// Unity's Destroy takes effect at the end of the frame, so transform.position can still be
		// read for the particle spawn below.
		this.KillSilent();
		UnityEngine.Object.Instantiate<GameObject>(GamePrefabs.instance.jellyParticles, base.transform.position, Quaternion.identity);
	}

	private void KillSilent()
	{
		// Clears the cell link before destroying, so the cell stops reporting a jelly right away.
		this.cell.movingJelly = null;
		UnityEngine.Object.Destroy(base.gameObject);
		The.gameLogic.TotalNoOfMovingJellies--;
	}

	public override void OnCandyKilled()
	{
		this.ClearContent();
	}

	public override bool CanMove()
	{
		return false;
	}

	public override void OnNeighbourKilled(int comboId)
	{
	}

	public override void ClearContent()
	{
		this.Kill();
	}

	public override int GetEstimatedScore()
	{
		return 500;
	}

	public override int GetNeighbourEstimatedScore()
	{
		return 0;
	}

	public bool CanSpread()
	{
		return !this.cell.cage;
	}

	public bool CanSpreadTo(CandyObject candy)
	{
		// A target must hold a movable candy suited to jelly, must have no cage and no jelly, and
		// must not be a cell vacated earlier in this pass.
		return candy != null && candy.CanMove() && candy.SuitableForMovingJelly() && !candy.Cell.cage && candy.Cell.movingJelly == null && !MovingJelly.dirtyCells.Contains(candy.Cell);
	}

	public static void CheckMovingJelly()
	{
		MovingJelly[] jellies = UnityEngine.Object.FindObjectsOfType(typeof(MovingJelly)) as MovingJelly[];
		for (int i = 0; i < jellies.Length; i++)
		{
			MovingJelly movingJelly = jellies[i];
			// && short-circuits, so a caged jelly skips CheckLives and loses no life.
			if (movingJelly.CanSpread() && movingJelly.CheckLives())
			{
				// A HashSet keeps each candidate only once.
				HashSet<CandyObject> candidates = new HashSet<CandyObject>();
				GameLogic.XY[] neighbours = GameLogic.Neighbours4;
				for (int j = 0; j < neighbours.Length; j++)
				{
					GameLogic.XY offset = neighbours[j];
					CandyObject neighbour = movingJelly.cell.GetNeighbour(offset.x, offset.y);
					if (movingJelly.CanSpreadTo(neighbour) && neighbour is NormalCandy)
					{
						candidates.Add(neighbour);
					}
				}
				// Falls back to any eligible neighbour only when no NormalCandy qualified.
				if (candidates.Count == 0)
				{
					GameLogic.XY[] allNeighbours = GameLogic.Neighbours4;
					for (int k = 0; k < allNeighbours.Length; k++)
					{
						GameLogic.XY anyOffset = allNeighbours[k];
						CandyObject anyNeighbour = movingJelly.cell.GetNeighbour(anyOffset.x, anyOffset.y);
						if (movingJelly.CanSpreadTo(anyNeighbour))
						{
							candidates.Add(anyNeighbour);
						}
					}
				}
				if (candidates.Count != 0)
				{
					int index = The.gameLogic.RandomRange(0, candidates.Count);
					CandyObject target = new List<CandyObject>(candidates)[index];
					if (SoundCandyManager.instance != null)
					{
						SoundCandyManager.instance.PlayOnChange(ItemKind.MovingJelly, ColorKind.Random);
					}
					// Marks the cell being left; the target is protected because Move sets its
					// movingJelly, which CanSpreadTo checks.
					MovingJelly.dirtyCells.Add(movingJelly.cell);
					movingJelly.Move(target.Cell);
				}
			}
		}
		MovingJelly.dirtyCells.Clear();
	}

	/// <summary>
	/// Returns false only when this call brought lives to zero and killed the jelly; a jelly
	/// without a life count always returns true.
	/// </summary>
	private bool CheckLives()
	{
		if (this.leftLives > 0)
		{
			this.leftLives--;
			this.UpdateLivesText();
			if (this.leftLives == 0)
			{
				this.Kill();
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Board links change at once; only the visual position lags behind, driven by the coroutine.
	/// </summary>
	private void Move(Cell target)
	{
		this.cell.movingJelly = null;
		target.movingJelly = this;
		this.cell = target;
		base.StartCoroutine(this.MoveAnimation(target, target.localPosition - base.transform.localPosition));
	}

	private IEnumerator MoveAnimation(Cell target, Vector3 direction)
	{
		float targetPath = direction.magnitude;
		direction = direction.normalized;
		float path = 0f;
		for (;;)
		{
			// Moves at 7.5 local units per second; the last partial step is dropped and replaced
			// by snapping to the target.
			float currentPath = 7.5f * Time.deltaTime;
			path += currentPath;
			if (path >= targetPath)
			{
				break;
			}
			this.transform.localPosition += direction * currentPath;
			yield return null;
		}
		// If the target cell was destroyed mid-animation, the jelly stays where the loop left it.
		if (target == null)
		{
			yield break;
		}
		this.transform.localPosition = target.localPosition;
		yield break;
	}

	public override CellKind GetCellKind()
	{
		return CellKind.MovingJelly;
	}
}
