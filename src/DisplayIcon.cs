using UnityEngine;

public class DisplayIcon : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// These messages appear only when some camera starts or stops rendering this object.
	/// </summary>
	void OnBecameVisible () {
		DebugConsole.Log ("OnBecameVisible");
	}

	void OnBecameInvisible () {
		DebugConsole.Log ("OnBecameInvisible");
	}

	// Update is called once per frame
	void Update () {
		// Moves left at 2 local units per second, whatever the frame rate.
		var pos = transform.localPosition;
		pos.x -= Time.deltaTime * 2;
		transform.localPosition = pos;
	}
}
