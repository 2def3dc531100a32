/*
 * Simulates water spreading over a grid where each board cell splits into a 6x6 block of
 * sub-cells, each holding a fill level from 0 to 1. Add seeds sources, and each ManualUpdate grows
 * sub-cells from their neighbours, but only inside front cells that the isAvailable callback
 * approves; the new levels are then copied back into flow. Subclasses draw through the three
 * abstract callbacks, and a cell whose sub-cells are all full is reported once to the game logic
 * as flooded. ManualStart must run before Add or ManualUpdate.
 */
using System;
using UnityEngine;

public abstract class WaterFlow : MonoBehaviour
{
	protected const int scale = 6;

	/// <summary>
	/// Neighbours below this level do not feed water onward.
	/// </summary>
	private const float sourceLimit = 0.01f;

	private const float floodScale = 10.5f;

	protected int width;

	protected int height;

	protected int widthScaled;

	protected int heightScaled;

	private float[,] flow;

	private float[,] nextFlow;

	private bool[,] fullFilled;

	private bool[,] front;

	private Func<int, int, bool> isAvailable;

	internal int maxYfilled;

	internal bool isReady = true;

	private bool isReadyPrev;

	private int beforey = 1;

	private int beforex = 1;

	private AudioSource audioSource;

	protected abstract void FillCellFull(int x, int y);

	protected abstract void FillCellPartially(int x, int y, float t);

	protected abstract void OnFilledBigCell(int i, int j);

	public virtual void ManualStart(int columns, int rows, int addXBefore, int addYBefore, int addXAfter, int addYAfter, Func<int, int, bool> isAvailableCallback)
	{
		this.beforex = addXBefore;
		this.beforey = addYBefore;
		// Padding cells are added on both sides; for example, 9 columns with 1 before and 1 after
		// give width 11 and widthScaled 66.
		this.width = this.beforex + columns + addXAfter;
		this.height = this.beforey + rows + addYAfter;
		this.widthScaled = this.width * scale;
		this.heightScaled = this.height * scale;
		this.isAvailable = isAvailableCallback;
		this.flow = new float[this.heightScaled, this.widthScaled];
		this.nextFlow = new float[this.heightScaled, this.widthScaled];
		this.fullFilled = new bool[this.height, this.width];
		this.front = new bool[this.height, this.width];
		this.maxYfilled = -2147482648;
	}

	public void Add(int x, int y, GateSide side)
	{
		// Shifts board coordinates into the padded grid.
		x += this.beforex;
		y += this.beforey;
		int offsetX = 0;
		int offsetY = 0;
		// Seeds the sub-cell at the middle of the given edge; Right, for example, uses sub-column
		// 5, sub-row 3 of that cell.
		switch (side)
		{
		case GateSide.Up:
			offsetX = 3;
			offsetY = 0;
			break;
		case GateSide.Right:
			offsetY = 3;
			offsetX = 5;
			break;
		case GateSide.Down:
			offsetX = 3;
			offsetY = 5;
			break;
		case GateSide.Left:
			offsetY = 3;
			offsetX = 0;
			break;
		default:
			throw new ArgumentOutOfRangeException("side");
		}
		this.flow[y * scale + offsetY, x * scale + offsetX] = 1f;
		// Marking the cell as front makes ManualUpdate start processing it.
		this.front[y, x] = true;
	}

	public bool IsFlooded(int x, int y)
	{
		return this.fullFilled[y + this.beforey, x + this.beforex];
	}

	public virtual void ManualUpdate()
	{
		this.isReadyPrev = this.isReady;
		this.isReady = true;
		for (int i = 0; i < this.width; i++)
		{
			for (int j = 0; j < this.height; j++)
			{
				// Only front cells that are not yet full are processed, and only when the callback
				// allows them; other cells keep their levels.
				if (this.front[j, i] && !this.fullFilled[j, i])
				{
					if (this.isAvailable(i - this.beforex, j - this.beforey))
					{
						bool allFilled = true;
						bool changed = false;
						for (int k = 0; k < scale; k++)
						{
							for (int l = 0; l < scale; l++)
							{
								int px = i * scale + k;
								int py = j * scale + l;
								// The spread rate wobbles over space and time between 0.35 and
								// 1.35 times floodScale per second, which gives the front an
								// uneven edge.
								float speed = (float)(Math.Abs(Mathf.Sin(px * 0.2f + py * 0.3f + Time.time)) + 0.35) * floodScale * Time.deltaTime;
								// Neighbours are read from flow, the previous frame's levels,
								// while results go to nextFlow, so growth made this frame does not
								// cascade within the same pass.
								float value = this.flow[py, px];
								if (px > 0)
								{
									float left = this.flow[py, px - 1];
									if (left >= sourceLimit)
									{
										value += left * speed;
									}
								}
								if (py > 0)
								{
									float up = this.flow[py - 1, px];
									if (up >= sourceLimit)
									{
										value += up * speed;
									}
								}
								if (px + 1 < this.widthScaled)
								{
									float right = this.flow[py, px + 1];
									if (right >= sourceLimit)
									{
										value += right * speed;
									}
								}
								if (py + 1 < this.heightScaled)
								{
									float down = this.flow[py + 1, px];
									if (down > sourceLimit)
									{
										value += down * speed;
									}
								}
								// Example: a sub-cell at 0.2 with a full left neighbour and speed
								// 0.1 becomes 0.3; levels are capped at 1.
								value = Mathf.Clamp01(value);
								// Levels only rise: a write happens only when the new value beats
								// nextFlow by more than 0.0001, which also keeps isReady true once
								// growth stops.
								if (this.nextFlow[py, px] + 0.0001f < value)
								{
									changed = true;
									this.isReady = false;
									float previous = this.nextFlow[py, px];
									this.nextFlow[py, px] = value;
									float fullLevel = 0.9999f;
									// FillCellFull fires once, when the level crosses the full
									// threshold; smaller rises go to FillCellPartially.
									if (previous < fullLevel && value >= fullLevel)
									{
										this.FillCellFull(px, py);
									}
									else if (value > 0.0001f)
									{
										this.FillCellPartially(px, py, value);
									}
								}
								if (value < 0.9999f)
								{
									allFilled = false;
								}
							}
						}
						// Reported only once, because fullFilled then keeps this cell out of the
						// loop.
						if (allFilled && !this.fullFilled[j, i])
						{
							this.fullFilled[j, i] = true;
							The.gameLogic.OnWaterFlood(i - this.beforex, j - this.beforey);
							this.OnFilledBigCell(i, j);
							this.maxYfilled = Mathf.Max(this.maxYfilled, j - this.beforey);
						}
						// Any growth opens the four neighbouring cells; one the loop has not
						// reached yet may be processed later in this same pass.
						if (changed)
						{
							if (j > 0)
							{
								this.front[j - 1, i] = true;
							}
							if (i > 0)
							{
								this.front[j, i - 1] = true;
							}
							if (j + 1 < this.height)
							{
								this.front[j + 1, i] = true;
							}
							if (i + 1 < this.width)
							{
								this.front[j, i + 1] = true;
							}
						}
					}
				}
			}
		}
		for (int m = 0; m < this.widthScaled; m++)
		{
			for (int n = 0; n < this.heightScaled; n++)
			{
				this.flow[n, m] = this.nextFlow[n, m];
			}
		}
		if (this.audioSource == null)
		{
			this.audioSource = base.gameObject.AddComponent<AudioSource>();
		}
		// The flow sound starts looping when growth begins and fades out over 0.7 seconds when it
		// stops.
		if (!this.isReady && this.isReadyPrev)
		{
			SoundUtils.PlaySoundLoop(this.audioSource, SoundFxManager.instance.waterStartToFlow, 1f);
			return;
		}
		if (this.isReady && !this.isReadyPrev)
		{
			this.audioSource.loop = false;
			base.StartCoroutine(SoundUtils.FadeOutStopLoop(this.audioSource, 0.7f));
		}
	}
}
