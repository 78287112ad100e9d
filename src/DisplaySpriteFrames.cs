/*
 * The index setter picks a sprite from the list and puts it on whichever SpriteRenderer or Image
 * the object has.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Shows frame displayIndex of its sprite list on its SpriteRenderer or Image.
public class DisplaySpriteFrames : MonoBehaviour
{
    public List<Sprite> displaySpriteList = new List<Sprite>();
    private int _displayIndex;

    public int displayIndex
    {
        get { return _displayIndex; }
        set
        {
            // The index is stored even when out of range: with three sprites, setting 5 leaves the
            // shown sprite as it was and reads back 5.
            _displayIndex = value;
            if (value < 0 || value >= displaySpriteList.Count)
                return;
            var render = GetComponent<SpriteRenderer>();
            if (render)
                render.sprite = displaySpriteList[value];
            var image = GetComponent<Image>();
            if (image)
                image.sprite = displaySpriteList[value];
        }
    }
}
