// A plain stand-in for the Unity engine: animator parameters, layer weights and IK goals, with no animation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

	public struct AnimatorStateInfo { }

	public class Animator : Behaviour
	{
		Dictionary<int, object> parameters = new Dictionary<int, object>();
		Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		Dictionary<AvatarIKGoal, (Vector3 position, float weight)> goals = new Dictionary<AvatarIKGoal, (Vector3, float)>();

		/// <summary>
		/// In this stub the id comes from .NET's string hash, which can differ from one process run
		/// to the next, unlike Unity's StringToHash, which gives the same id every run.
		/// </summary>
		public static int StringToHash(string name) => name.GetHashCode();

		T Get<T>(int id) => parameters.TryGetValue(id, out object v) ? (T)v : default;
		public float GetFloat(string name) => Get<float>(StringToHash(name));
		public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }

		// Damped: eases toward the value over about dampTime.
		public void SetFloat(int id, float value, float dampTime, float deltaTime)
		{
			float current = Get<float>(id);
			parameters[id] = current + (value - current) * Math.Min(1f, dampTime > 0 ? deltaTime / dampTime : 1f);
		}

		public bool GetBool(string name) => Get<bool>(StringToHash(name));
		public bool GetBool(int id) => Get<bool>(id);
		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { parameters[id] = value; }
		public int GetInteger(string name) => Get<int>(StringToHash(name));
		public int GetInteger(int id) => Get<int>(id);
		public void SetInteger(int id, int value) { parameters[id] = value; }
		public void SetTrigger(int id) { parameters[id] = true; }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) => layerWeights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1 : 0;
		public void SetIKPosition(AvatarIKGoal goal, Vector3 position) { goals[goal] = (position, GetIKPositionWeight(goal)); }
		public void SetIKPositionWeight(AvatarIKGoal goal, float weight) { goals[goal] = (GetIKPosition(goal), weight); }
		public Vector3 GetIKPosition(AvatarIKGoal goal) => goals.TryGetValue(goal, out var g) ? g.position : Vector3.zero;
		public float GetIKPositionWeight(AvatarIKGoal goal) => goals.TryGetValue(goal, out var g) ? g.weight : 0;
	}
}
