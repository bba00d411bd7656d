// Stand-in for UnityEngine.Camera: a real perspective or orthographic projection from its transform onto the fixed-size screen; RenderAll is the plain renderer's frame (image-effect messages, nothing drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Host;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }

	[Flags]
	public enum DepthTextureMode { None = 0, Depth = 1 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public RenderTexture targetTexture;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public DepthTextureMode depthTextureMode;
		float _aspect;

		// The first enabled camera on an active GameObject tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects)
					if (go.CompareTag("MainCamera") && go.activeInHierarchy)
						foreach (Component c in go.components)
							if (c is Camera cam && cam.enabled && !cam.destroyed)
								return cam;
				return null;
			}
		}

		public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

		// Width over height of the view: the target's unless the code sets it.
		public float aspect
		{
			get => _aspect > 0f ? _aspect : (float)pixelWidth / pixelHeight;
			set => _aspect = value;
		}

		public Matrix4x4 projectionMatrix => orthographic
			? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
			: Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);

		// Half the view's width and height at one unit in front of the camera (perspective) or in all (orthographic).
		Vector2 HalfExtent()
		{
			float h = orthographic ? orthographicSize : MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}

		// Viewport: (0,0) bottom left to (1,1) top right of the camera's view; z is the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtent();
			float scale = orthographic ? 1f : local.z;
			return new Vector3(0.5f + 0.5f * local.x / (half.x * scale), 0.5f + 0.5f * local.y / (half.y * scale), local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		// The ray starts on the near plane and runs through the given point of the view.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector2 half = HalfExtent();
			var offset = new Vector3((2f * position.x - 1f) * half.x, (2f * position.y - 1f) * half.y, 0f);
			Vector3 local = orthographic ? offset + Vector3.forward * nearClipPlane : (offset + Vector3.forward) * nearClipPlane;
			Vector3 direction = orthographic ? Vector3.forward : offset + Vector3.forward;
			return new Ray(transform.position + transform.rotation * local, transform.rotation * direction);
		}

		public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));

		// The plain renderer's frame: enabled cameras by depth; each passes a source image of its size through the
		// OnRenderImage of the enabled behaviours on its GameObject, in component order, into its target (null = screen).
		internal static void RenderAll()
		{
			var cameras = new List<Camera>();
			foreach (GameObject go in Engine.SceneObjects)
				foreach (Component c in go.components)
					if (c is Camera cam && cam.isActiveAndEnabled && !cam.destroyed)
						cameras.Add(cam);
			foreach (Camera cam in cameras.OrderBy(c => c.depth))
			{
				var effects = new List<(MonoBehaviour, MethodInfo)>();
				foreach (Component c in cam.gameObject.components.ToArray())
					if (c is MonoBehaviour b && b.isActiveAndEnabled && !b.destroyed && ImageEffect(b.GetType()) is MethodInfo m)
						effects.Add((b, m));
				if (effects.Count == 0)
					continue;
				RenderTexture source = RenderTexture.GetTemporary(cam.pixelWidth, cam.pixelHeight);
				for (int i = 0; i < effects.Count; i++)
				{
					RenderTexture destination = i == effects.Count - 1 ? cam.targetTexture : RenderTexture.GetTemporary(cam.pixelWidth, cam.pixelHeight);
					try
					{
						effects[i].Item2.Invoke(effects[i].Item1, new object[] { source, destination });
					}
					catch (TargetInvocationException e)
					{
						Engine.Exceptions.Add(e.InnerException);
						Debug.LogException(e.InnerException);
					}
					RenderTexture.ReleaseTemporary(source);
					source = destination;
				}
			}
		}

		static MethodInfo ImageEffect(Type type)
		{
			for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
				if (m != null)
					return m;
			}
			return null;
		}
	}
}
