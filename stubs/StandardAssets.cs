// Stand-in for the engine's standard assets that the game uses: the cross-platform input manager
// (axes and buttons that the host sets) and the camera rig's update mode. Not the assets.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> held = new HashSet<string>();
		internal static readonly HashSet<string> down = new HashSet<string>();

		public static float GetAxis(string name) => axes.TryGetValue(name, out float value) ? value : 0;

		public static bool GetButton(string name) => held.Contains(name);

		/// <summary>
		/// True only in the frame in which the button went down.
		/// </summary>
		public static bool GetButtonDown(string name) => down.Contains(name);

		public static void SetAxis(string name, float value) => axes[name] = value;

		public static void SetButtonDown(string name)
		{
			held.Add(name);
			down.Add(name);
		}

		public static void SetButtonUp(string name) => held.Remove(name);

		internal static void Clear()
		{
			axes.Clear();
			held.Clear();
			down.Clear();
		}
	}
}

namespace UnityStandardAssets.Cameras
{
	public abstract class AbstractTargetFollower : MonoBehaviour
	{
		public enum UpdateType
		{
			FixedUpdate,
			LateUpdate,
			ManualUpdate
		}

		public UpdateType m_UpdateType;
	}

	public class AutoCam : AbstractTargetFollower
	{
	}
}
