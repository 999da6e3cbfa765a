// Stand-in for Unity's UnityEngine.Camera: a perspective camera over the fixed Screen, with the
// real projection math (view space looks down -z, as in Unity). Camera.main is the first enabled
// camera on a live object named "Main Camera" (the name Unity gives its MainCamera-tagged camera;
// src uses no tags), or null.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> s_Cameras = new List<Camera>();

		internal Camera() { s_Cameras.Add(this); }

		public static Camera main
		{
			get
			{
				s_Cameras.RemoveAll(c => !c);
				foreach (Camera c in s_Cameras)
					if (c.enabled && c.gameObject.name == "Main Camera" && EngineHost.IsLive(c.gameObject))
						return c;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float[] layerCullDistances { get; set; } = new float[32];

		float aspect { get { return (float)Screen.width / Screen.height; } }

		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}

		public Matrix4x4 projectionMatrix
		{
			get { return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
		}

		// x and y from 0 to 1 across the view, z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector4 clip = Matrix4x4.Mul(projectionMatrix, new Vector4(v.x, v.y, v.z, 1f));
			if (clip.w == 0f)
				return new Vector3(0.5f, 0.5f, -v.z);
			return new Vector3((clip.x / clip.w + 1f) * 0.5f, (clip.y / clip.w + 1f) * 0.5f, -v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = WorldToViewportPoint(position);
			return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
		}

		// The world point at screen (x, y) and distance z in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float t = Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			float nx = position.x / Screen.width * 2f - 1f;
			float ny = position.y / Screen.height * 2f - 1f;
			Vector3 view = new Vector3(nx * t * aspect * position.z, ny * t * position.z, -position.z);
			return worldToCameraMatrix.inverse.MultiplyPoint3x4(view);
		}

		// From the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
	}
}
