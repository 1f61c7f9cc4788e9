/*
 * Models the grid of tiles and tracks which tiles connect. The constructor builds every tile,
 * makes the new grid the scene grid and clears the zone registry, so zones must be created after
 * it. Each blocker change reruns a full flood fill that stamps connection labels, which
 * Character.CanReach compares; world positions map to tiles by flooring.
 */
using System.Collections.Generic;
using Common.Math;
using UnityEngine;

namespace Game
{
	public class Tile
	{
		// What stands on the tile, by layer name
		private readonly HashSet<string> layers = new HashSet<string>();

		public IntVector2 Position { get; }

		/// <summary>
		/// Set by the Zone constructor; a tile listed by two zones keeps the one built last.
		/// </summary>
		public Zone Zone { get; internal set; }

		public bool HasPhysicalBlocker { get; internal set; }

		public int ConnectionLabel { get; internal set; }

		public int ConnectionLabelTimestamp { get; internal set; }

		public Tile(IntVector2 position)
		{
			Position = position;
		}

		public void AddLayer(string layer)
		{
			layers.Add(layer);
		}

		public bool Contains(string layer)
		{
			return layers.Contains(layer);
		}
	}

	public class TileGrid
	{
		/// <summary>
		/// Four-way steps only, so tiles touching only at a corner are not joined by a fill.
		/// </summary>
		private static readonly IntVector2[] neighbours = { new IntVector2(1, 0), new IntVector2(-1, 0), new IntVector2(0, 1), new IntVector2(0, -1) };

		private readonly Tile[,] tiles;

		/// <summary>
		/// Starts at 0 and the first Relabel makes it 1, so a fresh tile's timestamp of 0 never
		/// counts as labelled.
		/// </summary>
		private int pass;

		// The new grid is the scene's grid
		public TileGrid(int width, int height)
		{
			tiles = new Tile[width, height];

			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
					tiles[x, y] = new Tile(new IntVector2(x, y));
			}

			// These steps run in this order so that the zones built afterwards use this grid and
			// start from an empty registry.
			TileUtils.grid = this;
			ZoneUtils.zones.Clear();
			Relabel();
		}

		// Null off the grid
		public Tile GetTile(IntVector2 position)
		{
			if (position.x < 0 || position.y < 0 || position.x >= tiles.GetLength(0) || position.y >= tiles.GetLength(1))
				return null;

			return tiles[position.x, position.y];
		}

		public Tile ResolveTileAtWorld(Vector3 world)
		{
			// Floor rather than a cast: (0.5, 0.5) gives (0, 0), while (-0.5, 0.5) gives (-1, 0),
			// which is off the grid and yields null.
			return GetTile(new IntVector2((int)System.Math.Floor(world.x), (int)System.Math.Floor(world.y)));
		}

		public void SetPhysicalBlocker(IntVector2 position, bool blocked)
		{
			// The position must be on the grid; GetTile returns null otherwise and the assignment
			// would fail.
			GetTile(position).HasPhysicalBlocker = blocked;
			// The whole grid is relabelled on every call, so building a three-tile wall runs three
			// passes.
			Relabel();
		}

		// Connected tiles without a blocker share a label, stamped with this pass; a blocked tile
		// gets a label of its own
		private void Relabel()
		{
			// Stamping with a new pass number marks old labels as stale without clearing every
			// tile first.
			pass++;
			int label = 0;
			Stack<Tile> open = new Stack<Tile>();

			// Enumeration varies y fastest: on the 7x3 grid with a wall at x = 3, (0,0) takes
			// label 1 and fills x 0..2, wall tiles take 2, 3 and 4, and (4,0) takes 5 and fills x
			// 4..6.
			foreach (Tile start in tiles)
			{
				if (start.ConnectionLabelTimestamp == pass)
					continue;

				label++;
				start.ConnectionLabel = label;
				start.ConnectionLabelTimestamp = pass;

				// A blocked start is never pushed, so it keeps its label without spreading it.
				if (!start.HasPhysicalBlocker)
					open.Push(start);

				while (open.Count > 0)
				{
					IntVector2 position = open.Pop().Position;

					foreach (IntVector2 offset in neighbours)
					{
						Tile next = GetTile(new IntVector2(position.x + offset.x, position.y + offset.y));

						if (next == null || next.HasPhysicalBlocker || next.ConnectionLabelTimestamp == pass)
							continue;

						next.ConnectionLabel = label;
						// Stamping when pushing, not when popping, stops a tile from entering the
						// stack twice.
						next.ConnectionLabelTimestamp = pass;
						open.Push(next);
					}
				}
			}
		}
	}

	public static class TileUtils
	{
		/// <summary>
		/// Replaced by each new TileGrid; until one exists ResolveTile has no grid to use.
		/// </summary>
		internal static TileGrid grid;

		// The scene's grid: the one last created
		public static TileGrid ResolveTileGrid()
		{
			return grid;
		}

		public static Tile ResolveTile(Vector3 world)
		{
			return grid.ResolveTileAtWorld(world);
		}
	}
}
