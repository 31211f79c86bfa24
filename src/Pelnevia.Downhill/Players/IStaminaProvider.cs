/*
 * Player stamina source: boost requests, per-frame update by delta time, reset, and adding or
 * removing stamina.
 */
namespace Pelnevia.Downhill.Players {
    public interface IStaminaProvider {
        bool IsBoostActive { get; }
        bool RequestStamina { get; }
        void RequestBoost();
        void OnUpdate(float deltaTime);
		void Reset();

		void AddStamina(float staminaValueToAdd);
		void RemoveStamina(float staminaValueToRemove);
	}
}
