/*
 * Keeps a character's position, gender and the slots it has remembered by id, and decides
 * reachability between two tiles from the connection labels that TileGrid stamps on them.
 * TilePositionContainer is a separate per-object store of grid positions under string ids.
 */
using System.Collections.Generic;
using Common.Math;
using UnityEngine;

namespace Game
{
	public enum Gender
	{
		Male,
		Female
	}

	public class Character : MonoBehaviour
	{
		/// <summary>
		/// A second RememberSlot with the same id replaces the earlier slot.
		/// </summary>
		private readonly Dictionary<string, CharacterSlot> slots = new Dictionary<string, CharacterSlot>();

		public Vector3 WorldPosition { get; set; }

		public Gender Gender { get; set; }

		public void RememberSlot(string id, CharacterSlot slot)
		{
			slots[id] = slot;
		}

		public CharacterSlot GetRememberedSlot(string id)
		{
			// TryGetValue leaves slot null for an unknown id, so callers get null rather than an
			// exception.
			slots.TryGetValue(id, out CharacterSlot slot);
			return slot;
		}

		// Both tiles carry the same label of the same pass
		public static bool CanReach(Tile from, Tile to, Character character)
		{
			// Labels restart at 1 on every pass, so equal numbers mean connected only when both
			// stamps come from the same pass; a blocked tile holds a label of its own and so
			// matches no other tile.
			return from.ConnectionLabelTimestamp == to.ConnectionLabelTimestamp && from.ConnectionLabel == to.ConnectionLabel;
		}
	}

	// Tile positions that later actions find by id
	public class TilePositionContainer : MonoBehaviour
	{
		private readonly Dictionary<string, IntVector2> positions = new Dictionary<string, IntVector2>();

		public void Add(string id, IntVector2 position)
		{
			positions[id] = position;
		}

		public IntVector2 Get(string id)
		{
			// The dictionary indexer throws KeyNotFoundException for an id never added.
			return positions[id];
		}
	}
}
