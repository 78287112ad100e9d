using UnityEngine;

public class MermaidMia : MonoBehaviour
{
    public MermaidTouchBody touchBody;

    // The potion takes effect: the tail body is masked and swapped for the normal one.
    public void ShowTouchMia()
    {
        touchBody.ChangeToNormalBody();
    }
}
