/*
 * Plays the door-open, door-close and work animations on the Armature on this object, and on Start
 * hooks the button click to an empty handler.
 */
using UnityEngine;
using UnityEngine.Events;
using Bone2D;
public class OvenSkeleton : MonoBehaviour {
    public UITouchScale button;
	Armature _ovenArmature;
    // Use this for initialization
    void Start()
    {
        button.onTouchClick.AddListener(OnButtonClick);
        // Until Start runs, _ovenArmature is null and the three methods throw.
        _ovenArmature = GetComponent<Armature>();
    }

    void OnButtonClick()
	{
  }

    public void OpenDoor()
    {
        
        _ovenArmature.animator.Play("open_door");
    }

    public void CloseDoor()
    {
        _ovenArmature.animator.Play("close_door");
    }


     public void StartWork()
    {
        _ovenArmature.animator.Play("work");


    }


}
