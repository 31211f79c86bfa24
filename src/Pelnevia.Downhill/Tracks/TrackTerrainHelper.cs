namespace Pelnevia.Downhill.Tracks
{
    /// <summary>
    /// Dimensions of a track's terrain by its <see cref="TerrainSize"/>. A terrain is square and made of
    /// (int)size x (int)size tiles of 50 metres ("Normal_100m_2x2": 2 x 2 tiles, 100 m a side);
    /// each tile on an edge holds one connection point to the neighbouring track.
    /// </summary>
    public static class TrackTerrainHelper
    {
        /// <summary>
        /// Edge length of one terrain tile in metres.
        /// </summary>
        private const int TILE_EDGE_LENGTH = 50;

        /// <summary>
        /// Width (x) and length (z) of the terrain in metres.
        /// </summary>
        public static void GetTerrainSize(TerrainSize size, out int width, out int length)
        {
            // Both are equal because the terrain is square. Two tiles give 100 m by 100 m.
            width = GetTilesPerSide(size) * TILE_EDGE_LENGTH;
            length = GetTilesPerSide(size) * TILE_EDGE_LENGTH;
        }

        /// <summary>
        /// Width (x) of the terrain in metres.
        /// </summary>
        public static float GetTerrainWidth(TerrainSize size)
        {
            int width, length;
            GetTerrainSize(size, out width, out length);
            return width;
        }

        /// <summary>
        /// Length (z) of the terrain in metres.
        /// </summary>
        public static float GetTerrainLength(TerrainSize size)
        {
            int width, length;
            GetTerrainSize(size, out width, out length);
            return length;
        }

        /// <summary>
        /// Number of connection points on each side of the terrain: one per tile.
        /// </summary>
        public static int GetConnectionCountPerSide(TerrainSize size)
        {
            // Connections are counted per tile, so the result equals the number of tiles per side.
            return GetTilesPerSide(size);
        }

        private static int GetTilesPerSide(TerrainSize size)
        {
            // The enum's numeric value is used as the tile count, so each TerrainSize value must
            // equal its tiles per side.
            return (int)size;
        }
    }
}
