/*
 * Decides whether any zone of the configured type can be reached from the tile the character
 * stands on. The zone list is fetched once and kept. For each zone, one unblocked tile is sampled
 * and compared with the character's tile by connection data, so no path search is run.
 */
using Common;
using GoapBrain;

namespace Game
{
	[Group("Game.Zone")]
	[Doc("Checks if one of the tiles of the zone can be reached")]
	[Component]
	public class CanReachZone : ComponentConditionResolver<Character>
	{
		[Doc("zone type")]
		public NamedString zoneType { get; set; }

		private SimpleList<Zone> zoneList;

		private const int TRY_COUNT = 10;

		// -----------------------------------

		#region GoapBrain.ConditionResolver

		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			Assertion.AssertNotNull(ZoneType.ConvertFromId(zoneType.Value), zoneType.Value);

			// Retrieve zones of that type
			if (zoneList == null)
			{
				// Only a non-null list is kept, so a scene with no such zones repeats the lookup
				// on the next call.
				zoneList = ZoneUtils.GetZonesOfType(zoneType.Value);

				// No zones of that type
				if (zoneList == null)
					return false;
			}

			TileGrid tileGrid = TileUtils.ResolveTileGrid();
			Tile currentTile = tileGrid.ResolveTileAtWorld(CachedComponent.WorldPosition);

			// Not standing on a Tile
			if (currentTile == null)
				return false;

			for (int i= 0; i < zoneList.Count; i++)
			{
				// A zone whose ten random samples all land on blocked tiles is skipped for this
				// call, even if it has free tiles.
				Tile zoneTile = ResolveZoneTile(zoneList[i], tileGrid);

				if (zoneTile == null)
					continue;

				// Check for quick paths
				if (zoneTile.ConnectionLabelTimestamp == currentTile.ConnectionLabelTimestamp && zoneTile.ConnectionLabel == currentTile.ConnectionLabel)
					return true;
			}

			return false;
		}

		private Tile ResolveZoneTile(Zone zone, TileGrid grid)
		{
			// Up to TRY_COUNT random positions are tried. The first tile without a physical
			// blocker is returned, and null is returned once all attempts are blocked.
			for (int i = 0; i < TRY_COUNT; i++)
			{
				Tile tile = grid.GetTile(zone.GetRandomPosition());

				if (tile.HasPhysicalBlocker)
					continue;

				return tile;
			}

			return null;
		}

		#endregion // GoapBrain.ConditionResolver
	}
}
