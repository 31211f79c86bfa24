using UnityEngine;

public class EventManager_GUI : MonoBehaviour
{
    // Use this for initialization
	void Awake ()
    {
        // Removes the whole GameObject as soon as it wakes, along with any other components on it.
        Destroy(this.gameObject);
	}
}
