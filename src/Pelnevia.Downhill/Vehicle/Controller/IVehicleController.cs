namespace Pelnevia.Downhill.Vehicle.Controller
{
    /// <summary>
    /// A vehicle controller, e.g. the bike's locomotion. It has no members of its own: it is the common base of the
    /// IVehicle* interfaces, and whoever holds a controller casts it to the interface of the part it needs
    /// (<see cref="IVehicleInstance"/>, <see cref="IVehicleMovement"/>, <see cref="IVehicleStatistics"/>, ...).
    /// </summary>
    public interface IVehicleController
    {
    }
}
