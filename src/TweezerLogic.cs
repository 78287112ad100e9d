/*
 * AddItem shows a sprite and keeps it as item; ClearItem hides the renderer and empties item.
 */
using UnityEngine;

// Shows the scale held in the tweezer.
public class TweezerLogic : MonoBehaviour
{
    public SpriteRenderer itemRender;
    public Sprite item { get; private set; }

    public void AddItem(Sprite s)
    {
        item = s;
        itemRender.sprite = s;
        itemRender.gameObject.SetActive(true);
    }

    public void ClearItem()
    {
        item = null;
        itemRender.gameObject.SetActive(false);
    }
}
