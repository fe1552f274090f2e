/*
 * Each frame the sorting order is set from y; at y 1.25 it is -12, so higher objects draw behind
 * lower ones.
 */
using UnityEngine;

public class IsometricSpriteRenderer : MonoBehaviour
{
	private void Update()
	{
		this.myRenderer.sortingOrder = (int)(base.transform.position.y * -10f);
	}

	public Renderer myRenderer;
}
