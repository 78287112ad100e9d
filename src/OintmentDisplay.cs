using UnityEngine;

// The ointment tool's bottle: displaySlot shows the chosen ointment.
public class OintmentDisplay : MonoBehaviour
{
    public DisplaySpriteFrames displaySlot;
}
