/*
 * Checks whether any usable zone of the configured type allows the character's gender. The zone
 * list is cached once a lookup returns one, and a null lookup is retried on each call.
 */
using Common;
using GoapBrain;

namespace Game
{
	[Group("Game.Zone")]
	[Doc("Check if there is at least one zone of the gender of the character")]
	[Component]
	public class HasGenderedZone : ComponentConditionResolver<Character>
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
			base.Resolve(agent);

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

				// An unusable zone is skipped even when it would allow the gender.
				if (zone.IsAllowed(CachedComponent.Gender))
					return true;
			}

			return false;
		}

		#endregion // GoapBrain.ConditionResolver
	}
}
