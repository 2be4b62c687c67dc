// Stand-in for Unity's physics and cameras (UnityEngine): Rigidbody, Collider, Physics, Ray, RaycastHit, Camera — plain 2D in the x-y plane.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force }

	public class Rigidbody : Component
	{
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
		public bool isKinematic { get; set; }
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }   // radians a second; only z is integrated
		Vector3 force, torque;
		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) { force += f; }
		public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) { torque += t; }
		/// <summary>
		/// The body moves at once in this stub, whereas Unity's MovePosition and MoveRotation take
		/// effect during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }

		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				var m = mass > 0 ? mass : 1;
				velocity = (velocity + force / m * dt) * Math.Max(0, 1 - drag * dt);
				var w = (angularVelocity + torque / m * dt) * Math.Max(0, 1 - angularDrag * dt);
				if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
				angularVelocity = w;
				transform.position += velocity * dt;
				if (w.z != 0) transform.rotation = Quaternion.Euler(0, 0, w.z * dt * 180 / Mathf.PI) * transform.rotation;
			}
			force = torque = Vector3.zero;
		}
	}

	// The 2D extent is set by the host: a box `size` (width, height in local units), centred on the transform,
	// scaled by its lossy scale, rotation ignored.
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public Vector2 size = new Vector2(1, 1);
		internal bool Live => enabled && !destroyed && gameObject.inWorld && !gameObject.destroyed && gameObject.activeInHierarchy;
		internal (float x, float y, float hx, float hy) Shape()
		{
			var p = transform.position; var s = transform.lossyScale;
			return (p.x, p.y, size.x * Math.Abs(s.x) / 2, size.y * Math.Abs(s.y) / 2);
		}
		internal static bool Overlap((float x, float y, float hx, float hy) a, (float x, float y, float hx, float hy) b)
		{
			// the gap between the two boxes along x and along y; they overlap when neither has one
			float dx = Math.Max(0, Math.Abs(b.x - a.x) - a.hx - b.hx), dy = Math.Max(0, Math.Abs(b.y - a.y) - a.hy - b.hy);
			return dx <= 0 && dy <= 0;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider?.transform;
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static Physics() { StandIn.WorldReset += () => touching.Clear(); }

		static List<Collider> Colliders() => StandIn.objects.Where(g => !g.destroyed && g.activeInHierarchy)
			.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Live).ToList();

		internal static void Step(float dt)
		{
			foreach (var g in StandIn.objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList())
				foreach (var rb in g.components.OfType<Rigidbody>().ToList()) if (!rb.destroyed) rb.Step(dt);
			var cs = Colliders(); var shapes = cs.Select(c => c.Shape()).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
					if (Collider.Overlap(shapes[i], shapes[j])) now.Add((cs[i], cs[j]));
			var before = touching; touching = now;
			// Any two overlapping live colliders get trigger messages here, with no check for a
			// trigger flag or a Rigidbody, and OnTriggerExit is never sent. Unity needs a trigger
			// and a Rigidbody and sends OnTriggerExit on separation.
			foreach (var (a, b) in now)
			{
				if (!before.Contains((a, b))) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
				Send(a, "OnTriggerStay", b); Send(b, "OnTriggerStay", a);
			}
		}

		static void Send(Collider to, string method, Collider other)
		{
			if (!to.Live || !other.Live) return;
			foreach (var m in to.gameObject.components.OfType<MonoBehaviour>().ToList()) if (!m.destroyed) StandIn.Call(m, method, other);
		}

		/// <summary>
		/// Only colliders whose box contains the ray origin's x and y are hit, whatever the
		/// direction, and hits come nearest first, whereas Unity's RaycastAll follows the ray and
		/// returns hits in no guaranteed order.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in Colliders())
			{
				var s = c.Shape(); var p = (ray.origin.x, ray.origin.y, 0f, 0f);
				if (Collider.Overlap(s, p)) hits.Add(new RaycastHit { collider = c, distance = Math.Abs(c.transform.position.z - ray.origin.z), point = new Vector3(ray.origin.x, ray.origin.y, c.transform.position.z) });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}

	// Orthographic: the view is 2 * orthographicSize world units high (times Screen's aspect wide), centred on the camera's position.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float aspect => (float)Screen.width / Screen.height;
		public static Camera main => StandIn.objects.Where(g => !g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy)
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		public Ray ScreenPointToRay(Vector3 p)
		{
			var c = transform.position;
			var w = new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z);
			return new Ray(w, new Vector3(0, 0, 1));
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1) * Screen.width / 2, ((p.y - c.y) / orthographicSize + 1) * Screen.height / 2, p.z - c.z);
		}
	}
}
