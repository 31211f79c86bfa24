/*
 * Resolves layer names to layer indexes once, during static initialization. The index fields read
 * the name fields above them, and C# runs static initializers in declaration order, so the names
 * must stay first. NameToLayer gives -1 for a name that is not defined in the project's layers.
 */
using UnityEngine;
namespace Pelnevia.Downhill
{
    public static class LayerCollection
    {
        public static string Bike = "Bike";
        public static string Ground = "Ground";
        public static string Obstacle = "Obstacle";
        public static string Water = "Water";
        public static string EnvironmentOther = "EnvironmentOther";
        public static string TrackRegion = "TrackRegion";
        public static string TrackRegionChecker = "TrackRegionChecker";
        public static string CameraModifier = "CameraModifier";
        public static string PostProcessVolume = "PostProcessing";

        /// <summary>
        /// Changing a name field at run time does not update its index, because each index is
        /// computed only once.
        /// </summary>
        public static int BikeLayer = LayerMask.NameToLayer(Bike);
        public static int GroundLayer = LayerMask.NameToLayer(Ground);
        public static int ObstacleLayer = LayerMask.NameToLayer(Obstacle);
        public static int WaterLayer = LayerMask.NameToLayer(Water);
        public static int EnvironmentOtherLayer = LayerMask.NameToLayer(EnvironmentOther);
        public static int TrackRegionLayer = LayerMask.NameToLayer(TrackRegion);
        public static int TrackRegionCheckerLayer = LayerMask.NameToLayer(TrackRegionChecker);
        public static int CameraModifierLayer = LayerMask.NameToLayer(CameraModifier);
        public static int PostProcessVolumeLayer = LayerMask.NameToLayer(PostProcessVolume);
    }
}
