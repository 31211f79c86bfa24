/*
 * Holds one catalog part's ID, prefab name, default flag, price and locomotion stats, filled in by
 * Database.
 */
using System;
using Pelnevia.Downhill.SaveGame.Parameter;

namespace Pelnevia.Downhill.Data
{
    public class Part
    {
        public String name;
        public String prefabName;
        public bool isDefault;
        public int price;
        public LocomotionParameter locomotionParameter;
    }
}
