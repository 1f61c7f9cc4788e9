using Common;
using UnityEngine;

namespace Game
{
	// An object placed in a zone, with the slots where characters use it
	public class ObjectData
	{
		public string Name { get; }

		public SimpleList<CharacterSlot> Slots { get; } = new SimpleList<CharacterSlot>();

		// Used up at 0
		public float Durability { get; set; } = 1f;

		public ObjectData(string name)
		{
			Name = name;
		}

		public void AddSlot(CharacterSlot slot)
		{
			Slots.Add(slot);
			slot.entries.Add(new CharacterSlotEntry(this));
		}

		public CharacterSlot GetRandomSlot()
		{
			return Slots[UnityEngine.Random.Range(0, Slots.Count)];
		}
	}

	public class CharacterSlot
	{
		// One entry for each object the slot belongs to
		internal readonly SimpleList<CharacterSlotEntry> entries = new SimpleList<CharacterSlotEntry>();

		public Tile Tile { get; }

		public GameObject Occupant { get; set; }

		public bool Occupied
		{
			get { return Occupant != null; }
		}

		public CharacterSlot(Tile tile)
		{
			Tile = tile;
		}

		public bool IsOccupiedBy(GameObject gameObject)
		{
			return Occupant == gameObject;
		}

		// Null when the slot belongs to no object of that name
		public CharacterSlotEntry GetEntry(string objectName)
		{
			foreach (CharacterSlotEntry entry in entries)
			{
				if (entry.ObjectData.Name == objectName)
					return entry;
			}

			return null;
		}
	}

	public class CharacterSlotEntry
	{
		public ObjectData ObjectData { get; }

		public CharacterSlotEntry(ObjectData data)
		{
			ObjectData = data;
		}
	}

	public static class Durability
	{
		public static bool IsUsable(ObjectData data)
		{
			return data.Durability > 0;
		}
	}
}
