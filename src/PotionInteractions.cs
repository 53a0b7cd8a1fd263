/*
 * Adds pouring to the item interactions. Rotating the item pours it once: OnPour fires, pourSound
 * plays at its position, the sprite switches to pouredSprite and its Consumable type becomes None.
 */
using UnityEngine;
using UnityEngine.Events;

public class PotionInteractions : ItemInteractions
{
    public Sprite pouredSprite;
    public AudioClip pourSound;
    public UnityEvent OnPour;

    private SpriteRenderer spriteRenderer;

    private bool isPoured;

    // Start is called before the first frame update
    protected override void Start()
    {
        // Calling base.Start keeps the place and combine subscriptions from ItemInteractions.
        base.Start();
        inventoryItem.OnRotate += Pour;
        spriteRenderer = GetComponent<SpriteRenderer>();

    }

    private void Pour()
    {
        // Later rotations do nothing once the potion has been poured.
        if(isPoured == false)
        {
            OnPour.Invoke();

            AudioSource.PlayClipAtPoint(pourSound, transform.position);
            spriteRenderer.sprite = pouredSprite;

            isPoured = true;

            Debug.Log("Pour");

            var consumable = GetComponent<Consumable>();
            consumable.ConsumableType = ConsumableType.None;
        }
    }
}
