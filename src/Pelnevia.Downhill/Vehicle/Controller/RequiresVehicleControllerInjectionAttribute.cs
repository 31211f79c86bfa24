/*
 * Marker attribute with no members, so only its presence on a type carries meaning.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Vehicle.Controller
{
    public class RequiresVehicleControllerInjectionAttribute : System.Attribute 
    {
        
    }
}
