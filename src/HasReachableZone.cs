/*
 * Finds a reachable tile in a usable zone of the configured type and stores its position in the
 * agent's TilePositionContainer under positionId. Zones, grid and container are cached on first
 * use. Each zone gets one random tile sample, and the first sample that Character.CanReach accepts
 * wins.
 */
using Common;
using GoapBrain;

namespace Game
{
	[Group("Game.Zone")]
	[Doc("Checks if one of the tiles of the zone can be reached")]
	[Component]
	internal class HasReachableZone : ComponentConditionResolver<Character>
	{
		[Doc("The identifier of the position")]
		public NamedString positionId { get; set; }

		[Doc("The Id of the scene type to iterate in order to retrieve availale tiles")]
		public NamedString zoneType { get; set; }

		private SimpleList<Zone> zones;

		private TileGrid grid;

		private TilePositionContainer positionContainer;

		// ----------------------------

		#region GoapBrain.ConditionResolver
		
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			if (zones == null)
			{
				zones = ZoneUtils.GetZonesOfType(zoneType.Value);
			}

			if (zones == null)
				return false;

			if (grid == null)
			{
				grid = TileUtils.ResolveTileGrid();
			}

			Tile currentTile = grid.ResolveTileAtWorld(CachedComponent.WorldPosition);

			if (currentTile == null)
				return false;

			if (positionContainer == null)
			{
				positionContainer = agent.GetRequiredComponent<TilePositionContainer>();
			}

			for (int i = 0; i < zones.Count; i++)
			{
				Zone zone = zones[i];

				// The zone hasn't been totally discovered\opened yet
				if (!zone.IsUsable)
					continue;

				// Gets a random tile in the zone
				Tile targetTile = grid.GetTile(zone.GetRandomPosition());

				// A single blocked sample skips the whole zone for this call, so a partly blocked
				// zone can pass on one call and fail on the next.
				if (targetTile.HasPhysicalBlocker)
					continue;

				// Reachable position
				if (Character.CanReach(currentTile, targetTile, CachedComponent))
				{
					// The position is written only on success, so a false result leaves the
					// container untouched.
					positionContainer.Add(positionId.Value, targetTile.Position);
					return true;
				}
			}

			return false;
		}

		#endregion // GoapBrain.ConditionResolver
	}
}
