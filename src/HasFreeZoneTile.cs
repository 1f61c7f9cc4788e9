/*
 * Answers whether any usable zone of the configured type still has a tile free of physical
 * blockers and of every configured layer. The zones and the split layer names are cached on the
 * first call. Each call then walks the zones in list order, and each zone's positions, until it
 * finds the first free tile.
 */
using Common;
using GoapBrain;
using Common.Math;

namespace Game
{
	[Group("Game.Zone")]
	[Doc("Check if there is at least one free tile for one of the zones")]
	[Component]
	public class HasFreeZoneTile : ConditionResolver
	{
		[Doc("identifier of the zone type to iterate among the scene and retrieve available tiles")]
		public NamedString zoneId
		{
			get; set;
		}

		[Doc("The layers to check for a free tile. At least one value required")]
		public NamedString layer
		{
			get; set;
		}

		private SimpleList<Zone> zones;

		private string[] layersToCheck;

		// -----------------------------------

		#region GoapBrain.ConditionResolver

		protected override bool Resolve(GoapAgent agent)
		{
			if (zones == null)
			{
				zones = ZoneUtils.GetZonesOfType(zoneId.Value);
			}

			if (zones == null)
				return false;

			if (layersToCheck == null)
			{
				Assertion.AssertNotEmpty(layer.Value, agent.gameObject);
				// The layer string is split once into a pooled array and then cleared, so later
				// calls rely on layersToCheck, and layer.Value reads null afterwards.
				layersToCheck = StringArraysPool.Request(layer.Value);
				layer.Value = null;
			}

			for (int i = 0; i < zones.Count; i++)
			{
				Zone zone = zones[i];

				if (!zone.IsUsable)
					continue;

				if (HasFreeTile(zone))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Virtual so a subclass can change how a zone is scanned. The grid is resolved on every
		/// call rather than cached.
		/// </summary>
		protected virtual bool HasFreeTile(Zone zone)
		{
			TileGrid grid = TileUtils.ResolveTileGrid();

			foreach (IntVector2 position in zone.Positions)
			{
				Tile tile = grid.GetTile(position);

				if (IsFree(tile))
					return true;

			}

			return false;
		}

		private bool IsFree(Tile tile)
		{
			for (int i = 0; i < layersToCheck.Length; i++)
			{
				if (tile.HasPhysicalBlocker || tile.Contains(layersToCheck[i]))
					return false;
			}

			return true;
		}

		#endregion // GoapBrain.ConditionResolver
	}
}
