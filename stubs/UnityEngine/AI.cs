// A plain stand-in for the Unity engine: a nav mesh that is the plane y = 0, agents that walk straight to their goal, and events.
using System.Collections.Generic;

namespace UnityEngine.AI
{
	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, acceleration = 8;
		public bool updatePosition = true, updateRotation = true;
		public Vector3 destination;
		internal bool hasPath;
		public bool isOnNavMesh => enabled;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			return true;
		}
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		// The plane is area 0, so a mask without bit 0 finds nothing.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
			return (areaMask & 1) != 0 && System.Math.Abs(sourcePosition.y) <= maxDistance;
		}

		public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask) => SamplePosition(sourcePosition, out hit, float.MaxValue, areaMask);
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
			{
				call();
			}
		}
	}
}

namespace UnityEngine.UI
{
	class Namespace { }
}

namespace UnityEngine.SceneManagement
{
	class Namespace { }
}
