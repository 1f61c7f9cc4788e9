/*
 * Picks a slot the character may use on an object in one specific zone instance, and remembers it
 * on the character under slotId. Resolve looks up the zone and the character's tile, caches the
 * split object names, then runs either a random or an ordered search depending on resolveRandomly.
 * Both searches scan names in order and share IsUsableSlot as their filter.
 */
using Common;
using GoapBrain;

namespace Game
{
	[Group("Game.Zone")]
	[Doc("Resolve the first encountered slot of the indicated that is currently free or occupied by the character itself")]
	[Component]
	public class HasSlotInZone : ComponentConditionResolver<Character>
	{
		[Doc("The identifier of the slot to store for the character")]
		public NamedString slotId { get; set; }

		[Doc("The type of the zone to iterate searching for the target slot")]
		public NamedString zoneType { get; set; }

		[Doc("The id of the zone instance")]
		public NamedInt zoneId { get; set; }

		[Doc("One of the names the object to search has to contain")]
		public NamedString objectNames { get; set; }

		[Doc("Indicates if the object should be solved BY randomly iterating among available slots, once, or by iterating deterministically through slots")]
		public NamedBool resolveRandomly { get; set; }

		private string[] targetObjectNames;

		private Tile currentTile;

		// -----------------------------------

		#region GoapBrain.ConditionResolver

		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			// The zone is looked up by type and instance id on every call rather than cached.
			Zone zone = ZoneUtils.GetZoneWithId(zoneType.Value, zoneId.Value);

			// There is not zone with given id
			if (zone == null)
				return false;

			currentTile = TileUtils.ResolveTile(CachedComponent.WorldPosition);

			// The character is not stadning over a Tile
			if (currentTile == null)
				return false;


			CacheObjectList();


			if (resolveRandomly.Value)
			{
				return ResolveSlotRandomly(zone);
			}

			return ResolveSlotDeterministically(zone);
		}

		private bool ResolveSlotRandomly(Zone zone)
		{
			for (int i = 0; i < targetObjectNames.Length; i++)
			{
				var objectsList = zone.GetObjects(targetObjectNames[i]);

				if (objectsList == null)
					continue;

				int objectsCount = objectsList.Count;

				// Makes as many random picks as there are objects, with replacement. With three
				// objects, the same one may be drawn three times and the others never, so false
				// does not prove every slot is taken.
				for (int j = 0; j < objectsCount; j++)
				{
					ObjectData data = objectsList[UnityEngine.Random.Range(0, objectsCount)];

					CharacterSlot slot = data.GetRandomSlot();

					if (!IsUsableSlot(slot))
						continue;

					CachedComponent.RememberSlot(slotId.Value, slot);

					return true;
				}
			}

			return false;
		}

		private bool ResolveSlotDeterministically(Zone zone)
		{
			for (int i = 0; i < targetObjectNames.Length; i++)
			{
				var objectsList = zone.GetObjects(targetObjectNames[i]);

				if (objectsList == null)
					continue;

				// Takes the first usable slot in object order, then slot order, so repeated calls
				// on unchanged state pick the same slot.
				foreach (ObjectData data in objectsList)
				{
					foreach (CharacterSlot slot in data.Slots)
					{
						if (!IsUsableSlot(slot))
							continue;

						CachedComponent.RememberSlot(slotId.Value, slot);

						return true;
					}
				}
			}

			return false;
		}

		protected virtual bool IsUsableSlot(CharacterSlot slot)
		{
			Character c = CachedComponent;

			// A slot on a tile with no zone passes the gender check. A slot the character already
			// occupies counts as usable, so resolving again can return its own slot.
			if (slot.Tile.Zone != null && !slot.Tile.Zone.IsAllowed(c.Gender))
			{
				return false;
			}

			return !slot.Occupied || slot.IsOccupiedBy(c.gameObject);
		}

		private void CacheObjectList()
		{
			if (targetObjectNames == null)
			{
				// The names are split once and then cleared, so targetObjectNames must be built
				// before objectNames is read again.
				Assertion.AssertNotEmpty(objectNames.Value);
				targetObjectNames = StringArraysPool.Request(objectNames.Value);
				objectNames.Value = null;
			}
		}

		/// <summary>
		/// True when the slot holds an entry for any target name whose object Durability reports as
		/// usable. Names are checked in order, and names with no entry are skipped.
		/// </summary>
		protected bool ContainsOneOfTargetObjects(CharacterSlot slot)
		{
			// Ensures targetObjectNames is built even if this is called before Resolve.
			CacheObjectList();
			for (int i = 0; i < targetObjectNames.Length; i++)
			{
				CharacterSlotEntry entry  = slot.GetEntry(targetObjectNames[i]);

				if (entry == null)
					continue;

				if (Durability.IsUsable(entry.ObjectData))
					return true;
			}

			return false;
		}

		#endregion // GoapBrain.ConditionResolver
	}
}
