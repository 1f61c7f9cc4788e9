/*
 * Reports whether the scene has at least one usable zone of the configured type. The zone list is
 * cached once a lookup returns one, and a null lookup is retried on every call.
 */
using Common;
using GoapBrain;

namespace Game
{
	[Group("Game.Zone")]
	[Doc("Check if there is at least one zone of the indicated type")]
	[Component]
	internal class HasZone : ConditionResolver
	{
		[Doc("identifier of the zone type to iterate among the scene and retrieve available tiles")]
		public NamedString zoneId
		{
			get; set;
		}

		private SimpleList<Zone> zones;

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

			for (int i = 0; i < zones.Count; i++)
			{
				Zone zone = zones[i];

				if (!zone.IsUsable)
					continue;

				// The first usable zone ends the scan.
				return true;
			}

			return false;
		}

		#endregion // GoapBrain.ConditionResolver
	}
}
