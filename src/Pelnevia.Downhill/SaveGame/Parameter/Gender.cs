/*
 * Gender values in the save-game parameters: Female is 0, Male 1.
 */
namespace Pelnevia.Downhill.SaveGame.Parameter {
    public enum Gender {
		Female = 0,
		Male = 1,
	}
}
