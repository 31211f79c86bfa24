/*
 * Crash causes numbered in bands 0–1, 10–13, 20–25 and 99; NoCrash is 0, so a default CrashReason
 * means no crash.
 */
namespace Pelnevia.Downhill.Vehicle {
    public enum CrashReason {
		NoCrash = 0,
		LostControl = 1,
			
		OutOfBounds = 10,
		ObstacleHit = 11,
		ExternalTrigger = 12,
		Water = 13,
			
		FallHeight = 20,
		FallTime = 21,
		ExtremSlope = 22,
		BottomOut = 23,
		BackwardMovement = 24,
		FallImpact = 25,

        Unknown = 99
    }
}
