// Plays the planner's part: builds a small scene, asks each resolver once and prints the answers.
using System;
using Common;
using Common.Math;
using Game;
using GoapBrain;
using UnityEngine;

// A 7x3 grid split by a wall at x = 3: a classroom on the left, a female-only restroom on the right
TileGrid grid = new TileGrid(7, 3);
// Each array holds one 3x3 area of nine tiles.
IntVector2[] classroom = new IntVector2[9], restroom = new IntVector2[9];

for (int i = 0; i < 9; i++)
{
	// i / 3 is the column and i % 3 the row: i = 4 gives (1, 1) here and (5, 1) in the restroom.
	classroom[i] = new IntVector2(i / 3, i % 3);
	restroom[i] = new IntVector2(4 + i / 3, i % 3);
}

// Each call relabels the grid, so after the loop the left and right halves carry different labels.
for (int y = 0; y < 3; y++)
	grid.SetPhysicalBlocker(new IntVector2(3, y), true);

Zone classroomZone = new Zone(1, new ZoneType("Classroom"), classroom);
// The constructor registers the zone by type, so the reference need not be kept.
new Zone(1, new ZoneType("Restroom"), restroom).Gender = Gender.Female;
grid.GetTile(new IntVector2(4, 0)).AddLayer("Furniture");
grid.GetTile(new IntVector2(5, 0)).AddLayer("Furniture");

// A desk with two slots, the first taken by another game object
ObjectData desk = new ObjectData("Desk");
// The occupant is a different game object from the pupil, so this slot counts as taken.
desk.AddSlot(new CharacterSlot(grid.GetTile(new IntVector2(1, 0))) { Occupant = new GameObject() });
desk.AddSlot(new CharacterSlot(grid.GetTile(new IntVector2(1, 1))));
classroomZone.AddObject(desk);

GameObject pupil = new GameObject();
Character character = pupil.AddComponent<Character>();
GoapAgent agent = pupil.AddComponent<GoapAgent>();
// All three components share the pupil, so lookups through the agent's game object find them.
TilePositionContainer container = pupil.AddComponent<TilePositionContainer>();
// Floors to tile (0, 0), inside the classroom.
character.WorldPosition = new Vector3(0.5f, 0.5f, 0f);
character.Gender = Gender.Male;

NamedString Text(string value) => new NamedString { Value = value };

string Ask(ConditionResolver resolver, string parameters)
{
	// Each line shows the resolver's type name, its parameters and the IsMet result.
	return resolver.GetType().Name + "(" + parameters + "): " + resolver.IsMet(agent);
}

Console.WriteLine(Ask(new HasZone { zoneId = Text("Classroom") }, "zoneId=Classroom"));
Console.WriteLine(Ask(new HasGenderedZone { zoneId = Text("Restroom") }, "zoneId=Restroom, gender=" + character.Gender));
Console.WriteLine(Ask(new HasFreeZoneTile { zoneId = Text("Restroom"), layer = Text("Furniture") }, "zoneId=Restroom, layer=Furniture"));
Console.WriteLine(Ask(new CanReachZone { zoneType = Text("Classroom") }, "zoneType=Classroom"));
Console.WriteLine(Ask(new CanReachZone { zoneType = Text("Restroom") }, "zoneType=Restroom"));
Console.WriteLine(Ask(new HasReachableZone { zoneType = Text("Classroom"), positionId = Text("target") }, "zoneType=Classroom, positionId=target")
	+ ", stored " + container.Get("target"));
HasSlotInZone slotResolver = new HasSlotInZone { zoneType = Text("Classroom"), zoneId = new NamedInt { Value = 1 }, objectNames = Text("Desk"), slotId = Text("seat"), resolveRandomly = new NamedBool() };
// Relies on a slot having been remembered under "seat"; GetRememberedSlot returns null otherwise.
Console.WriteLine(Ask(slotResolver, "zoneType=Classroom, zoneId=1, objectNames=Desk, slotId=seat, resolveRandomly=False")
	+ ", slot tile " + character.GetRememberedSlot("seat").Tile.Position);
