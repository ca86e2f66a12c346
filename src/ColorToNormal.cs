/*
 * Eases the sprite's tint back toward white every frame, so a color set elsewhere fades out.
 */
using UnityEngine;

public class ColorToNormal : MonoBehaviour
{
    private SpriteRenderer myRenderer;

	private void Start()
	{
        myRenderer = GetComponent<SpriteRenderer>();
	}

	private void Update()
	{
        myRenderer.color = Color.Lerp(myRenderer.color, Color.white, Time.deltaTime * 2f);
	}
}
