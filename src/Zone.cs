using System.Collections.Generic;
using Common;
using Common.Math;

namespace Game
{
	public class ZoneType
	{
		private static readonly Dictionary<string, ZoneType> types = new Dictionary<string, ZoneType>();

		public string Id { get; }

		public ZoneType(string id)
		{
			Id = id;
			types[id] = this;
		}

		// Null for an unknown id
		public static ZoneType ConvertFromId(string id)
		{
			types.TryGetValue(id, out ZoneType type);
			return type;
		}
	}

	public class Zone
	{
		private readonly Dictionary<string, SimpleList<ObjectData>> objects = new Dictionary<string, SimpleList<ObjectData>>();

		public int Id { get; }

		public IntVector2[] Positions { get; }

		// A zone not yet opened is skipped
		public bool IsUsable { get; set; } = true;

		// Null when the zone is for all
		public Gender? Gender { get; set; }

		// Marks its tiles and registers the zone in the scene
		public Zone(int id, ZoneType type, IntVector2[] positions)
		{
			Id = id;
			Positions = positions;

			TileGrid grid = TileUtils.ResolveTileGrid();

			foreach (IntVector2 position in positions)
				grid.GetTile(position).Zone = this;

			if (!ZoneUtils.zones.TryGetValue(type.Id, out SimpleList<Zone> list))
				ZoneUtils.zones[type.Id] = list = new SimpleList<Zone>();

			list.Add(this);
		}

		public IntVector2 GetRandomPosition()
		{
			return Positions[UnityEngine.Random.Range(0, Positions.Length)];
		}

		public bool IsAllowed(Gender gender)
		{
			return Gender == null || Gender == gender;
		}

		public void AddObject(ObjectData data)
		{
			if (!objects.TryGetValue(data.Name, out SimpleList<ObjectData> list))
				objects[data.Name] = list = new SimpleList<ObjectData>();

			list.Add(data);
		}

		// The objects of that name placed in the zone, or null
		public SimpleList<ObjectData> GetObjects(string name)
		{
			objects.TryGetValue(name, out SimpleList<ObjectData> list);
			return list;
		}
	}

	public static class ZoneUtils
	{
		// The scene's zones by type id, cleared by a new TileGrid
		internal static readonly Dictionary<string, SimpleList<Zone>> zones = new Dictionary<string, SimpleList<Zone>>();

		// Null when there is none
		public static SimpleList<Zone> GetZonesOfType(string typeId)
		{
			zones.TryGetValue(typeId, out SimpleList<Zone> list);
			return list;
		}

		public static Zone GetZoneWithId(string typeId, int id)
		{
			SimpleList<Zone> list = GetZonesOfType(typeId);

			for (int i = 0; list != null && i < list.Count; i++)
			{
				if (list[i].Id == id)
					return list[i];
			}

			return null;
		}
	}
}
