/*
 * Read-only stamina view: current amount, and whether boost is active or possible.
 */
namespace Pelnevia.Downhill.Players {
    public interface IStaminaInfo {
        float CurrentStamina { get; }
		bool IsBoostActive { get; }
		bool IsBoostPossible { get; }
	}
}
