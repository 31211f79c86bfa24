/*
 * On each Space press, logs four messages and loads the Route asset at Resources path
 * Routes/testRoute into a field.
 */
using UnityEngine;
using Pelnevia.Framework;

public class TestLoadReferenceOnSO : MonoBehaviour
{

    Route prefab;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Console.LogMessage("balala");
            Console.LogMessage("balala");
            Console.LogMessage("balala");
            Console.LogMessage("balala");
            prefab = Resources.Load<Route>("Routes/testRoute");
        }
    }
}
