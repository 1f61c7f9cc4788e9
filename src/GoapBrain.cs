using Common;
using UnityEngine;

namespace GoapBrain
{
	// The planner's agent
	public class GoapAgent : MonoBehaviour
	{
	}

	public abstract class ConditionResolver
	{
		// The call with which the planner asks the condition
		public bool IsMet(GoapAgent agent)
		{
			return Resolve(agent);
		}

		protected abstract bool Resolve(GoapAgent agent);
	}

	public abstract class ComponentConditionResolver<T> : ConditionResolver where T : Component
	{
		protected T CachedComponent { get; private set; }

		// Fetches the agent's component T once
		protected override bool Resolve(GoapAgent agent)
		{
			if (CachedComponent == null)
				CachedComponent = agent.GetRequiredComponent<T>();

			return true;
		}
	}
}
