/*
 * Animates a mesh material by cycling two texture arrays at animationSpeed frames per second,
 * picking frames from elapsed time so both cycles stay in step with game time.
 */
using UnityEngine;

internal class WaterAnimation : MonoBehaviour
{
	private MeshRenderer meshRenderer;

	public Texture2D[] textureFrames1;

	public Texture2D[] textureFrames2;

	public int animationSpeed = 15;

	private void Start()
	{
		this.meshRenderer = base.GetComponent<MeshRenderer>();
	}

	private void Update()
	{
		// Example: speed 15 at 2.1 seconds gives frame 31, and with 8 textures that picks index 7;
		// each array wraps by its own length.
		int frame = (int)(Time.time * this.animationSpeed);
		this.meshRenderer.material.SetTexture("Texture1", this.textureFrames1[frame % this.textureFrames1.Length]);
		this.meshRenderer.material.SetTexture("Texture2", this.textureFrames2[frame % this.textureFrames2.Length]);
	}
}
