/*
 * Draws the water simulation into a texture with one pixel per sub-cell, shown on a plane spawned
 * from planePrefab and centred on the board. Fill callbacks only set pixels and raise
 * textureChanged; ManualUpdate then uploads them with a single Apply per frame after the base
 * simulation.
 */
using System;
using UnityEngine;

public class WaterFlowShader : WaterFlow
{
	public GameObject planePrefab;

	public Color waterColor;

	private Texture2D texture;

	private MeshRenderer meshRenderer;

	private bool textureChanged;

	public override void ManualStart(int columns, int rows, int addXBefore, int addYBefore, int addXAfter, int addYAfter, Func<int, int, bool> isAvailableCallback)
	{
		base.ManualStart(columns, rows, addXBefore, addYBefore, addXAfter, addYAfter, isAvailableCallback);
		this.texture = new Texture2D(this.widthScaled, this.heightScaled);
		this.texture.wrapMode = TextureWrapMode.Clamp;
		GameObject plane = The.gameLogic.AddChild(this.planePrefab, Cell.GetTargetPosition(columns / 2f - 0.5f, rows / 2f - 0.5f));
		// The plane spans the padded grid, and the negative y scale flips it vertically.
		plane.transform.localScale = new Vector3(this.width, -this.height * Cell.height);
		this.meshRenderer = plane.GetComponent<MeshRenderer>();
		this.meshRenderer.material.mainTexture = this.texture;
		this.meshRenderer.material.SetVector("Scale", new Vector4(this.width, this.height, 0f, 0f));
		for (int i = 0; i < this.widthScaled; i++)
		{
			for (int j = 0; j < this.heightScaled; j++)
			{
				// Starts fully transparent, so unflooded areas show nothing.
				this.texture.SetPixel(i, j, new Color(0f, 0f, 0f, 0f));
			}
		}
		this.texture.Apply();
		this.textureChanged = false;
	}

	protected override void FillCellFull(int x, int y)
	{
		this.texture.SetPixel(x, y, new Color(this.waterColor.r, this.waterColor.g, this.waterColor.b, 1f));
		this.textureChanged = true;
	}

	protected override void FillCellPartially(int x, int y, float t)
	{
		// Alpha equals the fill level, so partial water fades in as the level rises.
		this.texture.SetPixel(x, y, new Color(this.waterColor.r, this.waterColor.g, this.waterColor.b, t));
		this.textureChanged = true;
	}

	protected override void OnFilledBigCell(int i, int j)
	{
	}

	public override void ManualUpdate()
	{
		base.ManualUpdate();
		if (this.textureChanged)
		{
			this.texture.Apply();
			this.textureChanged = false;
		}
	}
}
