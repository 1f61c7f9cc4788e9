/*
 * Builds a fresh scene for every test, since xUnit creates a new instance per test and the
 * TileGrid field clears the zone registry and becomes the scene grid. Parallel runs are turned off
 * because that grid and the registries are static. The first region checks each resolver's true
 * and false cases; the second checks connection labels, own and gendered slots, random picking,
 * durability, failing assertions and an off-grid character.
 */
using System;
using Common;
using Common.Math;
using GoapBrain;
using UnityEngine;
using Xunit;

// The scene and the registries are static
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class ResolverTests
	{
		// A 7x3 grid split by a wall at x = 3: a classroom on the left, a female-only restroom on the right
		private readonly TileGrid grid = new TileGrid(7, 3);

		/// <summary>
		/// Both zones use id 1 and differ only by type, so any lookup by id needs the type as well.
		/// </summary>
		private readonly Zone classroom, restroom;

		/// <summary>
		/// Starts without slots; each test adds the slots it needs.
		/// </summary>
		private readonly ObjectData desk = new ObjectData("Desk");

		private readonly Character character;

		private readonly GoapAgent agent;

		private readonly TilePositionContainer container;

		public ResolverTests()
		{
			// The field initializer has already created the grid, so the wall exists before the
			// zones are built.
			for (int y = 0; y < 3; y++)
				grid.SetPhysicalBlocker(new IntVector2(3, y), true);

			classroom = new Zone(1, new ZoneType("Classroom"), Area(0));
			// Gender left unset on the character is Male, the enum's first member, so by default
			// this zone excludes it.
			restroom = new Zone(1, new ZoneType("Restroom"), Area(4)) { Gender = Gender.Female };
			classroom.AddObject(desk);

			GameObject pupil = new GameObject();
			character = pupil.AddComponent<Character>();
			agent = pupil.AddComponent<GoapAgent>();
			container = pupil.AddComponent<TilePositionContainer>();
			character.WorldPosition = new Vector3(0.5f, 0.5f, 0f);
		}

		private static IntVector2[] Area(int left)
		{
			IntVector2[] area = new IntVector2[9];

			// Area(0) covers x 0..2 and Area(4) covers x 4..6, both across y 0..2.
			for (int i = 0; i < 9; i++)
				area[i] = new IntVector2(left + i / 3, i % 3);

			return area;
		}

		private static NamedString Text(string value)
		{
			return new NamedString { Value = value };
		}

		private CharacterSlot AddSlot(ObjectData data, int x, int y, GameObject occupant = null)
		{
			CharacterSlot slot = new CharacterSlot(grid.GetTile(new IntVector2(x, y))) { Occupant = occupant };
			data.AddSlot(slot);
			return slot;
		}

		private static HasSlotInZone SlotResolver(string zoneType, bool randomly)
		{
			// zoneId 1 matches either zone, so the zone type alone decides which one is searched.
			return new HasSlotInZone { zoneType = Text(zoneType), zoneId = new NamedInt { Value = 1 }, objectNames = Text("Desk"), slotId = Text("seat"), resolveRandomly = new NamedBool { Value = randomly } };
		}

		// -----------------------------------

		#region Jobs

		[Fact]
		public void HasZoneIsFalseWhileItsOnlyZoneIsUnusable()
		{
			HasZone resolver = new HasZone { zoneId = Text("Classroom") };
			Assert.True(resolver.IsMet(agent));
			classroom.IsUsable = false;
			Assert.False(resolver.IsMet(agent));
		}

		[Fact]
		public void HasGenderedZoneFollowsTheCharactersGender()
		{
			HasGenderedZone resolver = new HasGenderedZone { zoneId = Text("Restroom") };
			Assert.False(resolver.IsMet(agent));
			character.Gender = Gender.Female;
			Assert.True(resolver.IsMet(agent));
		}

		[Fact]
		public void HasFreeZoneTileIsFalseOnceEveryTileIsBlockedOrHoldsALayer()
		{
			// The space in "Furniture, Bin" is trimmed by the split. Tile 0 becomes blocked and
			// tiles 1..7 hold Bin, leaving only Positions[8], (6, 2), free.
			HasFreeZoneTile resolver = new HasFreeZoneTile { zoneId = Text("Restroom"), layer = Text("Furniture, Bin") };
			grid.SetPhysicalBlocker(restroom.Positions[0], true);

			for (int i = 1; i < 8; i++)
				grid.GetTile(restroom.Positions[i]).AddLayer("Bin");

			Assert.True(resolver.IsMet(agent));
			grid.GetTile(restroom.Positions[8]).AddLayer("Furniture");
			Assert.False(resolver.IsMet(agent));
		}

		[Fact]
		public void CanReachZoneIsFalseBehindAWall()
		{
			Assert.True(new CanReachZone { zoneType = Text("Classroom") }.IsMet(agent));
			// The pupil's tile (0, 0) has label 1 and the restroom has label 5.
			Assert.False(new CanReachZone { zoneType = Text("Restroom") }.IsMet(agent));
		}

		[Fact]
		public void HasReachableZoneStoresThePositionUnderTheId()
		{
			Assert.True(new HasReachableZone { zoneType = Text("Classroom"), positionId = Text("target") }.IsMet(agent));
			// Contains relies on IntVector2 equality by field value.
			Assert.Contains(container.Get("target"), classroom.Positions);
			Assert.False(new HasReachableZone { zoneType = Text("Restroom"), positionId = Text("target") }.IsMet(agent));
		}

		[Fact]
		public void HasSlotInZoneRemembersTheFirstFreeSlot()
		{
			// The occupied slot comes first, so a true result has to come from the second one.
			AddSlot(desk, 1, 0, new GameObject());
			CharacterSlot free = AddSlot(desk, 1, 1);
			HasSlotInZone resolver = SlotResolver("Classroom", false);
			Assert.True(resolver.IsMet(agent));
			Assert.Same(free, character.GetRememberedSlot("seat"));
			free.Occupant = new GameObject();
			Assert.False(resolver.IsMet(agent));
		}

		#endregion

		// -----------------------------------

		#region Rules

		[Fact]
		public void ConnectionLabelsSplitAtAWallAndJoinWhenItIsRemoved()
		{
			Tile left = grid.GetTile(new IntVector2(0, 0)), right = grid.GetTile(new IntVector2(6, 2));
			// (3, 0) is blocked and holds its own label, so it matches neither side.
			Assert.False(Character.CanReach(left, right, character));
			Assert.False(Character.CanReach(grid.GetTile(new IntVector2(3, 0)), grid.GetTile(new IntVector2(4, 0)), character));
			// Opening (3, 1) lets one fill reach both halves, so left and right share a label.
			grid.SetPhysicalBlocker(new IntVector2(3, 1), false);
			Assert.True(Character.CanReach(left, right, character));
		}

		[Fact]
		public void HasSlotInZoneKeepsItsOwnSlotAndRefusesAZoneOfTheOtherGender()
		{
			// Occupied, but by the pupil's own game object; the test expects this slot to count as
			// usable.
			CharacterSlot own = AddSlot(desk, 1, 0, character.gameObject);
			Assert.True(SlotResolver("Classroom", false).IsMet(agent));
			Assert.Same(own, character.GetRememberedSlot("seat"));

			ObjectData restroomDesk = new ObjectData("Desk");
			AddSlot(restroomDesk, 5, 1);
			restroom.AddObject(restroomDesk);
			// A free slot exists, yet the male character must be refused by the female-only zone.
			Assert.False(SlotResolver("Restroom", false).IsMet(agent));
		}

		[Fact]
		public void RandomModeFindsASlotWhenAllAreUsable()
		{
			AddSlot(desk, 1, 0);
			AddSlot(desk, 1, 1);
			Assert.True(SlotResolver("Classroom", true).IsMet(agent));
			Assert.Contains(character.GetRememberedSlot("seat"), desk.Slots);
		}

		/// <summary>
		/// Gives the test access to HasSlotInZone's ContainsOneOfTargetObjects through a subclass.
		/// </summary>
		private class ObjectCheck : HasSlotInZone
		{
			public bool Check(CharacterSlot slot)
			{
				return ContainsOneOfTargetObjects(slot);
			}
		}

		[Fact]
		public void ContainsOneOfTargetObjectsIsFalseOnceDurabilityIsUsedUp()
		{
			CharacterSlot slot = AddSlot(desk, 1, 0);
			// "Chair" matches nothing on the slot; "Desk" supplies the match.
			ObjectCheck check = new ObjectCheck { objectNames = Text("Chair,Desk") };
			Assert.True(check.Check(slot));
			// Durability.IsUsable needs a value above 0, so 0 marks the desk as used up.
			desk.Durability = 0;
			Assert.False(check.Check(slot));
		}

		[Fact]
		public void EmptyNamesAndUnknownZoneTypesFailTheirAssertions()
		{
			HasSlotInZone slots = SlotResolver("Classroom", false);
			slots.objectNames.Value = "";
			Assert.Throws<InvalidOperationException>(() => slots.IsMet(agent));
			Assert.Throws<InvalidOperationException>(() => new HasFreeZoneTile { zoneId = Text("Restroom"), layer = Text("") }.IsMet(agent));
			// No zone type has the id "Nowhere".
			Assert.Throws<InvalidOperationException>(() => new CanReachZone { zoneType = Text("Nowhere") }.IsMet(agent));
		}

		[Fact]
		public void ACharacterOffTheGridGetsFalse()
		{
			AddSlot(desk, 1, 0);
			// x = -0.5 floors to -1, so the character's tile resolves to null.
			character.WorldPosition = new Vector3(-0.5f, 0.5f, 0f);
			Assert.False(new CanReachZone { zoneType = Text("Classroom") }.IsMet(agent));
			Assert.False(new HasReachableZone { zoneType = Text("Classroom"), positionId = Text("target") }.IsMet(agent));
			Assert.False(SlotResolver("Classroom", false).IsMet(agent));
		}

		#endregion
	}
}
