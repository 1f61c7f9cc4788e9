// A plain stand-in for the Unity engine, which is not rebuilt here: only the members this
// project calls, so that its code builds and runs outside the engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject
	{
		private readonly List<Component> components = new List<Component>();

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components)
			{
				if (component is T found)
					return found;
			}

			return null;
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
	}

	public class MonoBehaviour : Component
	{
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		// max excluded
		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}
}
