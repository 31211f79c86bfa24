/*
 * Registers onOK for KS_OK and then triggers KS_OK immediately in Start, so this listener is
 * called.
 */
using UnityEngine;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;

public class TestEvent : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        EventManager.AddListener(EventCollection.KS_OK, onOK);
        EventManager.TriggerEvent(EventCollection.KS_OK);
    }

    private void onOK()
    {
        Console.LogMessage("On on triggered...");
    }
}
