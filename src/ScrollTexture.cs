/*
 * While scrolling is on, moves the sprite material's main texture offset along direction at speed
 * units per second. The offset read in Start is restored when the component is disabled.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ScrollTexture : MonoBehaviour {

	SpriteRenderer sprite;
	Vector2 savedOffset;

	public Vector2 direction = Vector2.right;
	public float speed = 1f;

	private bool isScrolling;

	void Start () {
		sprite = GetComponent<SpriteRenderer> ();
		savedOffset = sprite.sharedMaterial.GetTextureOffset ("_MainTex");
	}

	void Update()
    {
		if(isScrolling)
        {
			Scroll (speed * Time.deltaTime);
		}
	}

    public void StartScroll()
    {
		isScrolling = true;
	}

    public void StopScroll()
    {
		isScrolling = false;
	}

	public void Scroll (float amount) {
		Vector2 offset = sprite.sharedMaterial.GetTextureOffset ("_MainTex");
		offset += direction * amount;
		// sharedMaterial is the asset shared by every renderer that uses it, so all of them scroll
		// together.
		sprite.sharedMaterial.SetTextureOffset ("_MainTex", offset);
	}

	void OnDisable () {
		sprite.sharedMaterial.SetTextureOffset ("_MainTex", savedOffset);
	}
}
