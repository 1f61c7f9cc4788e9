/*
 * Holds shared helpers: marker attributes, Named wrappers that carry a single settable value,
 * assertions that throw InvalidOperationException, a cache that splits comma lists once per
 * distinct string, a lookup for a component that must sit on the same game object, and an integer
 * grid coordinate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
	public class GroupAttribute : Attribute
	{
		public readonly string Name;

		public GroupAttribute(string name)
		{
			Name = name;
		}
	}

	public class DocAttribute : Attribute
	{
		public readonly string Text;

		public DocAttribute(string text)
		{
			Text = text;
		}
	}

	public class ComponentAttribute : Attribute
	{
	}

	// -----------------------------------

	#region Named values

	// A parameter that the planner sets from its data
	public class Named<T>
	{
		/// <summary>
		/// Unset, Value is the type's default: null for NamedString, 0 for NamedInt, false for
		/// NamedBool.
		/// </summary>
		public T Value { get; set; }
	}

	public class NamedString : Named<string>
	{
	}

	public class NamedInt : Named<int>
	{
	}

	public class NamedBool : Named<bool>
	{
	}

	#endregion

	// -----------------------------------

	public class SimpleList<T> : List<T>
	{
	}

	public static class Assertion
	{
		public static void AssertNotNull(object value, string name)
		{
			// Throwing InvalidOperationException here is what the tests catch with Assert.Throws.
			if (value == null)
				throw new InvalidOperationException("Assertion failed, null: " + name);
		}

		public static void AssertNotEmpty(string value, object context = null)
		{
			if (string.IsNullOrEmpty(value))
				throw new InvalidOperationException("Assertion failed, empty string" + (context == null ? "" : " in " + context));
		}
	}

	public static class StringArraysPool
	{
		/// <summary>
		/// Keyed by the exact input string and never cleared, so it grows by one entry per distinct
		/// list.
		/// </summary>
		private static readonly Dictionary<string, string[]> pool = new Dictionary<string, string[]>();

		// "Desk,Chair" gives { "Desk", "Chair" }; the same string gives the same array
		public static string[] Request(string list)
		{
			if (!pool.TryGetValue(list, out string[] array))
			{
				// TrimEntries strips spaces but keeps empty entries: "Furniture, Bin" gives {
				// "Furniture", "Bin" }, and "" gives a single empty entry.
				array = list.Split(',', StringSplitOptions.TrimEntries);
				// Every caller passing the same string gets this one array back, so writing into
				// it changes what all of them see.
				pool[list] = array;
			}

			return array;
		}
	}

	public static class ComponentExtensions
	{
		// The component of type T on the same game object, asserted present
		public static T GetRequiredComponent<T>(this Component component) where T : Component
		{
			T found = component.gameObject.GetComponent<T>();
			// A missing component throws here with the type name, e.g. "Assertion failed, null:
			// Character".
			Assertion.AssertNotNull(found, typeof(T).Name);
			return found;
		}
	}
}

namespace Common.Math
{
	/// <summary>
	/// A struct, so it is copied on assignment, and the default Equals compares x and y field by
	/// field.
	/// </summary>
	public struct IntVector2
	{
		public int x, y;

		public IntVector2(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ")";
		}
	}
}
