// Plain stand-in of Unity's physics: rigid bodies, colliders, joints and contact messages.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PhysicMaterialCombine { Average = 0, Multiply = 1, Minimum = 2, Maximum = 3 }

	public class PhysicMaterial : Object
	{
		public PhysicMaterial(string name) { this.name = name; }

		public float bounciness { get; set; }
		public float dynamicFriction { get; set; } = 0.6f;
		/// <summary>
		/// Stored but never read: friction in this stub always uses dynamicFriction, where Unity
		/// also uses staticFriction to hold a body at rest.
		/// </summary>
		public float staticFriction { get; set; } = 0.6f;
		public PhysicMaterialCombine bounceCombine { get; set; }
		public PhysicMaterialCombine frictionCombine { get; set; }
	}

	// the other side of a contact: its body's object, or its collider's when it has no body
	public class Collision
	{
		/// <summary>
		/// This is the only member in this stub; Unity's Collision also gives the other collider
		/// and rigidbody, the contact points, relativeVelocity and impulse.
		/// </summary>
		public GameObject gameObject { get; internal set; }
	}

	public static partial class Physics
	{
		const float Margin = 0.01f;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		// bodies held together by joints move as one; the master is a kinematic member or the heaviest
		internal class Group
		{
			public int index;
			public Rigidbody master;
			public readonly List<Rigidbody> members = new List<Rigidbody>();
			public readonly List<Collider> cols = new List<Collider>();
			public bool dynamic;
			public float inv;
			public Vector3 mask = Vector3.one;
			public Vector3 v, w, off;
		}

		class Msg
		{
			public GameObject to;
			public Collider self, other;
			public Rigidbody otherBody;
		}

		struct Edge
		{
			public Joint joint;
			public Rigidbody a, b;
		}

		static Dictionary<object, Msg> _contacts = new Dictionary<object, Msg>();
		static Dictionary<object, Msg> _triggers = new Dictionary<object, Msg>();

		// forgets every body, collider, joint and contact (between scenes of a test host)
		internal static void Reset() {
			Rigidbody.all.Clear();
			Collider.all.Clear();
			Joint.all.Clear();
			_contacts.Clear();
			_triggers.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}

		// called by the frame loop once per fixed step, after the FixedUpdate messages
		internal static void Step(float dt) {
			Rigidbody.all.RemoveAll(x => x == null);
			Collider.all.RemoveAll(x => x == null);
			Joint.all.RemoveAll(x => x == null);

			List<Group> groups = MakeGroups();
			List<Collider> live = new List<Collider>();
			foreach (Collider c in Collider.all) {
				c.body = null;
				if (!c.enabled || !c.gameObject.activeInHierarchy)
					continue;
				c.body = c.attachedRigidbody;
				if (c.body && c.body.group == null)
					c.body = null;
				c.UpdateShape();
				if (c.body)
					c.body.cols.Add(c);
				WheelCollider wc = c as WheelCollider;
				if (wc != null)
					wc.isGrounded = false;
				live.Add(c);
			}
			foreach (Group g in groups)
				Move(g, dt);
			foreach (Collider c in live) {
				if (!c.body)
					continue;
				if (c.body.group.dynamic)
					c.UpdateShape();
				c.body.group.cols.Add(c);
			}

			Dictionary<long, Collider[]> contacts = new Dictionary<long, Collider[]>();
			List<Collider> solid = live.FindAll(c => !c.isTrigger);
			foreach (Group g in groups) {
				if (!g.dynamic)
					continue;
				foreach (Collider a in g.cols) {
					if (a.isTrigger || a.kind == Collider.Kind.Mesh)
						continue;
					foreach (Collider b in solid) {
						Group h = b.body ? b.body.group : null;
						if (h == g || (h != null && h.dynamic && h.index < g.index && b.kind != Collider.Kind.Mesh))
							continue;
						if (!Near(a, g.off, b, Off(h)))
							continue;
						Touch(g, a, h, b, contacts);
					}
				}
			}
			foreach (Group g in groups) {
				if (g.off == Vector3.zero)
					continue;
				foreach (Rigidbody b in g.members) {
					if (!HasAncestorIn(b.transform, g))
						b.transform.position += g.off;
				}
			}
			foreach (Group g in groups) {
				if (!g.dynamic)
					continue;
				foreach (Rigidbody b in g.members) {
					if (b.isKinematic)
						continue;
					b.velocity = b.MaskPosition(g.v);
					if (b == g.master)
						b.angularVelocity = g.w;
				}
			}

			Dictionary<long, Collider[]> triggers = new Dictionary<long, Collider[]>();
			int n = live.Count;
			Group[] lg = new Group[n];
			Vector3[] off = new Vector3[n], lo = new Vector3[n], hi = new Vector3[n];
			for (int i = 0; i < n; i++) {
				Collider c = live[i];
				lg[i] = c.body ? c.body.group : null;
				off[i] = Off(lg[i]);
				lo[i] = c.bmin + off[i];
				hi[i] = c.bmax + off[i];
			}
			for (int i = 0; i < n; i++) {
				Collider t = live[i];
				if (!t.isTrigger)
					continue;
				for (int j = 0; j < n; j++) {
					if (lg[i] == lg[j] || hi[i].x < lo[j].x || lo[i].x > hi[j].x || hi[i].y < lo[j].y || lo[i].y > hi[j].y || hi[i].z < lo[j].z || lo[i].z > hi[j].z)
						continue;
					Collider o = live[j];
					if ((o.isTrigger && j < i) || !Overlap(t, off[i], o, off[j]))
						continue;
					triggers[Key(t, o)] = new[] { t, o };
				}
			}

			Dictionary<object, Msg> oldContacts = _contacts, oldTriggers = _triggers;
			_contacts = Messages(contacts.Values, false);
			_triggers = Messages(triggers.Values, true);
			Dispatch(_contacts, oldContacts, "OnCollision", false);
			Dispatch(_triggers, oldTriggers, "OnTrigger", true);
		}

		static List<Group> MakeGroups() {
			_via.Clear();
			List<Rigidbody> bodies = new List<Rigidbody>();
			Dictionary<Rigidbody, int> index = new Dictionary<Rigidbody, int>();
			foreach (Rigidbody b in Rigidbody.all) {
				b.group = null;
				b.cols.Clear();
				if (b.gameObject.activeInHierarchy) {
					index[b] = bodies.Count;
					bodies.Add(b);
				}
			}
			int[] uf = new int[bodies.Count];
			for (int i = 0; i < uf.Length; i++)
				uf[i] = i;
			List<Edge> edges = new List<Edge>();
			foreach (Joint j in Joint.all) {
				Rigidbody a = j.gameObject.GetComponent<Rigidbody>(), b = j.connectedBody;
				int ia, ib;
				if (!a || !b || a == b || !index.TryGetValue(a, out ia) || !index.TryGetValue(b, out ib))
					continue;
				edges.Add(new Edge { joint = j, a = a, b = b });
				uf[Find(uf, ia)] = Find(uf, ib);
			}
			Dictionary<int, Group> byRoot = new Dictionary<int, Group>();
			List<Group> groups = new List<Group>();
			for (int i = 0; i < bodies.Count; i++) {
				int r = Find(uf, i);
				Group g;
				if (!byRoot.TryGetValue(r, out g)) {
					g = new Group { index = groups.Count };
					byRoot[r] = g;
					groups.Add(g);
				}
				Rigidbody b = bodies[i];
				b.group = g;
				g.members.Add(b);
				if (g.master == null || Better(b, g.master))
					g.master = b;
			}
			foreach (Group g in groups) {
				g.dynamic = !g.master.isKinematic;
				float m = 0f;
				foreach (Rigidbody b in g.members) {
					m += b.M;
					g.mask = b.MaskPosition(g.mask);
				}
				g.inv = g.dynamic && g.mask != Vector3.zero ? 1f / m : 0f;
				if (g.members.Count > 1)
					Order(g, edges);
			}
			return groups;
		}

		static int Find(int[] uf, int i) {
			while (uf[i] != i)
				i = uf[i] = uf[uf[i]];
			return i;
		}

		static bool Better(Rigidbody b, Rigidbody m) {
			if (b.isKinematic != m.isKinematic)
				return b.isKinematic;
			if (b.M != m.M)
				return b.M > m.M;
			return Depth(b.transform) < Depth(m.transform);
		}

		static int Depth(Transform t) {
			int d = 0;
			for (t = t.parent; t != null; t = t.parent)
				d++;
			return d;
		}

		static bool HasAncestorIn(Transform t, Group g) {
			for (t = t.parent; t != null; t = t.parent) {
				Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
				if (r && r.group == g)
					return true;
			}
			return false;
		}

		// members in tree order from the master, each with the body and joint it hangs from
		static readonly Dictionary<Rigidbody, Edge> _via = new Dictionary<Rigidbody, Edge>();

		static void Order(Group g, List<Edge> edges) {
			List<Rigidbody> order = new List<Rigidbody> { g.master };
			for (int i = 0; i < order.Count; i++) {
				Rigidbody p = order[i];
				foreach (Edge e in edges) {
					Rigidbody c = e.a == p ? e.b : (e.b == p ? e.a : null);
					if (c == null || order.Contains(c))
						continue;
					order.Add(c);
					_via[c] = new Edge { joint = e.joint, a = c, b = p };
				}
			}
			g.members.Clear();
			g.members.AddRange(order);
		}

		static void Move(Group g, float dt) {
			if (!g.dynamic) {
				foreach (Rigidbody b in g.members)
					b.torqueAcc = b.dw = Vector3.zero;
				return;
			}
			Vector3 p = Vector3.zero;
			float m = 0f;
			foreach (Rigidbody b in g.members) {
				Transform t = b.transform;
				b.p0 = t.position;
				b.r0 = t.rotation;
				Vector3 f = Vector3.zero, tq = b.torqueAcc;
				ConstantForce cf = b.gameObject.GetComponent<ConstantForce>();
				if (cf && cf.enabled) {
					f += cf.force + b.r0 * cf.relativeForce;
					tq += cf.torque + b.r0 * cf.relativeTorque;
				}
				b.tq = tq;
				Vector3 v = b.velocity + ((b.useGravity ? gravity : Vector3.zero) + f / b.M) * dt;
				v *= Mathf.Clamp01(1f - b.drag * dt);
				p += v * b.M;
				m += b.M;
				if (b == g.master) {
					Vector3 w = b.angularVelocity + b.dw + b.InvInertia(tq) * dt;
					g.w = b.MaskRotation(w * Mathf.Clamp01(1f - b.angularDrag * dt));
				}
				b.torqueAcc = b.dw = Vector3.zero;
			}
			// Jointed bodies here share one mass-weighted linear velocity and the master's angular
			// velocity, so a joint other than a turning hinge holds its bodies rigidly. In Unity
			// each body keeps its own velocity, and PhysX solves every joint with its own limits,
			// springs and break force.
			g.v = Vector3.Scale(p / m, g.mask);
			g.off = Vector3.zero;

			foreach (Rigidbody b in g.members) {
				if (b == g.master) {
					b.pn = b.p0 + g.v * dt;
					float a = g.w.magnitude * dt * Mathf.Rad2Deg;
					b.rn = a > 1e-6f ? Quaternion.AngleAxis(a, g.w.normalized) * b.r0 : b.r0;
					continue;
				}
				Edge e = _via[b];
				Rigidbody par = e.b;
				bool still = (b.constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
				Quaternion ip = Quaternion.Inverse(par.r0);
				Vector3 pos;
				Quaternion rot;
				if (still) {
					pos = b.p0 + (par.pn - par.p0);
					rot = b.r0;
				} else {
					pos = par.pn + par.rn * (ip * (b.p0 - par.p0));
					rot = par.rn * (ip * b.r0);
				}
				Vector3 w = g.w;
				HingeJoint h = e.joint as HingeJoint;
				if (h != null && h.gameObject == b.gameObject && !still && h.axis != Vector3.zero && !b.isKinematic) {
					Vector3 axis = (rot * h.axis).normalized;
					Vector3 anchor = pos + rot * Vector3.Scale(h.anchor, b.transform.lossyScale);
					Quaternion q = Quaternion.AngleAxis(h.Turn(b, pos, axis, anchor, b.tq, dt), axis);
					rot = q * rot;
					pos = anchor + q * (pos - anchor);
					w += axis * h.speed;
				}
				if (b.Frozen(RigidbodyConstraints.FreezePositionX)) pos.x = b.p0.x;
				if (b.Frozen(RigidbodyConstraints.FreezePositionY)) pos.y = b.p0.y;
				if (b.Frozen(RigidbodyConstraints.FreezePositionZ)) pos.z = b.p0.z;
				b.pn = pos;
				b.rn = rot;
				if (!b.isKinematic)
					b.angularVelocity = b.MaskRotation(w);
			}
			List<Rigidbody> byDepth = new List<Rigidbody>(g.members);
			byDepth.Sort((x, y) => Depth(x.transform).CompareTo(Depth(y.transform)));
			foreach (Rigidbody b in byDepth) {
				if (b.isKinematic && b != g.master)
					continue;
				b.transform.position = b.pn;
				b.transform.rotation = b.rn;
			}
		}

		static Vector3 Off(Group g) {
			return g != null ? g.off : Vector3.zero;
		}

		// whether the two boxes of bounds come within Margin of each other
		static bool Near(Collider a, Vector3 oa, Collider b, Vector3 ob) {
			Vector3 amin = a.bmin + oa, amax = a.bmax + oa, bmin = b.bmin + ob, bmax = b.bmax + ob;
			return amin.x <= bmax.x + Margin && bmin.x <= amax.x + Margin && amin.y <= bmax.y + Margin && bmin.y <= amax.y + Margin
				&& amin.z <= bmax.z + Margin && bmin.z <= amax.z + Margin;
		}

		static long Key(Collider a, Collider b) {
			return ((long)a.id << 32) | (uint)b.id;
		}

		// pushes group g (collider a) out of collider b (group h or static) and takes the velocity into b away
		static void Touch(Group g, Collider a, Group h, Collider b, Dictionary<long, Collider[]> contacts) {
			WheelCollider wheel = a as WheelCollider;
			for (int k = 0; k < 3; k++) {
				Vector3 n;
				float d;
				if (!Contact(a, g.off, b, Off(h), out n, out d))
					return;
				float ia = g.inv, ib = h != null ? h.inv : 0f, sum = ia + ib;
				Vector3 vb = h != null && h.dynamic ? h.v : Vector3.zero;
				Vector3 rel = g.v - vb;
				if (k == 0) {
					if (wheel != null) {
						wheel.isGrounded = true;
						Vector3 along = rel - n * Vector3.Dot(rel, n);
						wheel.rpm = Vector3.Dot(along, wheel.transform.forward) / (2f * Mathf.PI * Mathf.Max(a.wr, 1e-4f)) * 60f;
					} else {
						contacts[Key(a, b)] = new[] { a, b };
					}
					float vn = Vector3.Dot(rel, n);
					if (vn < 0f && sum > 0f) {
						PhysicMaterial ma = a.material, mb = b.material;
						float e = Combine(ma ? ma.bounciness : 0f, ma ? ma.bounceCombine : 0, mb ? mb.bounciness : 0f, mb ? mb.bounceCombine : 0);
						float mu = Combine(ma ? ma.dynamicFriction : 0.6f, ma ? ma.frictionCombine : 0, mb ? mb.dynamicFriction : 0.6f, mb ? mb.frictionCombine : 0);
						float jn = -(1f + (vn < -2f ? e : 0f)) * vn / sum; // no bounce below 2 m/s, as Unity
						// Contact impulses here change only linear velocity, so a knock never sets
						// a body spinning; only a free sphere's friction turns it. In Unity the
						// impulse acts at the contact point and also gives torque.
						g.v += Vector3.Scale(n * (jn * ia), g.mask);
						if (h != null)
							h.v -= Vector3.Scale(n * (jn * ib), h.mask);
						// A WheelCollider gets no friction here, only grounding and rpm; Unity's
						// WheelCollider grips through its forward and sideways friction curves.
						if (wheel == null && mu > 0f)
							Friction(g, a, h, n, rel, jn * mu, sum);
					}
				}
				if (d <= 0f || sum <= 0f)
					return;
				g.off += Vector3.Scale(n * (d * ia / sum), g.mask);
				if (h != null)
					h.off -= Vector3.Scale(n * (d * ib / sum), h.mask);
			}
		}

		// Coulomb friction on the sliding speed at the contact point; a free-turning sphere rolls instead
		static void Friction(Group g, Collider a, Group h, Vector3 n, Vector3 rel, float limit, float sum) {
			Vector3 r = a.wc + g.off - n * a.Reach(n) - (g.master.transform.position + g.off);
			Vector3 vc = rel + Vector3.Cross(g.w, r);
			Vector3 vt = vc - n * Vector3.Dot(vc, n);
			float s = vt.magnitude;
			if (s < 1e-6f)
				return;
			Vector3 t = vt / s;
			Vector3 rt = Vector3.Cross(r, t);
			float lever = rt.sqrMagnitude, turn = 0f;
			Vector3 u = Vector3.zero;
			if (lever > 1e-8f && a.kind == Collider.Kind.Sphere) {
				u = rt / Mathf.Sqrt(lever);
				if ((g.master.MaskRotation(u) - u).sqrMagnitude < 1e-6f)
					turn = lever / g.master.InertiaAbout(u);
			}
			float jt = Mathf.Min(s / (sum + turn), limit);
			g.v -= Vector3.Scale(t * (jt * g.inv), g.mask);
			if (h != null)
				h.v += Vector3.Scale(t * (jt * h.inv), h.mask);
			if (turn > 0f)
				g.w -= u * (jt * Mathf.Sqrt(lever) / g.master.InertiaAbout(u));
		}

		static int Rank(PhysicMaterialCombine c) {
			switch (c) {
				case PhysicMaterialCombine.Minimum: return 1;
				case PhysicMaterialCombine.Multiply: return 2;
				case PhysicMaterialCombine.Maximum: return 3;
				default: return 0;
			}
		}

		static float Combine(float x, PhysicMaterialCombine cx, float y, PhysicMaterialCombine cy) {
			switch (Rank(cx) >= Rank(cy) ? cx : cy) {
				case PhysicMaterialCombine.Minimum: return Mathf.Min(x, y);
				case PhysicMaterialCombine.Maximum: return Mathf.Max(x, y);
				case PhysicMaterialCombine.Multiply: return x * y;
				default: return (x + y) * 0.5f;
			}
		}

		static bool Alive(Collider c) {
			return c && c.enabled && c.gameObject.activeInHierarchy;
		}

		// Each side hears of the other at its collider's object and at its body's object. A body's object hears
		// once per other collider for collisions; for triggers once per collider pair, as Unity does.
		static Dictionary<object, Msg> Messages(IEnumerable<Collider[]> pairs, bool trigger) {
			Dictionary<object, Msg> d = new Dictionary<object, Msg>();
			foreach (Collider[] p in pairs) {
				Add(d, p[0], p[1], trigger);
				Add(d, p[1], p[0], trigger);
			}
			return d;
		}

		static void Add(Dictionary<object, Msg> d, Collider self, Collider other, bool trigger) {
			GameObject go = self.gameObject;
			while (true) {
				object key = trigger ? (object)(go, self, other) : (go, other);
				if (!d.ContainsKey(key))
					d[key] = new Msg { to = go, self = self, other = other, otherBody = other.body };
				if (!self.body || self.body.gameObject == go)
					return;
				go = self.body.gameObject;
			}
		}

		static void Dispatch(Dictionary<object, Msg> now, Dictionary<object, Msg> before, string prefix, bool trigger) {
			foreach (KeyValuePair<object, Msg> kv in now)
				Send(kv.Value, prefix + (before.ContainsKey(kv.Key) ? "Stay" : "Enter"), trigger);
			foreach (KeyValuePair<object, Msg> kv in before) {
				if (!now.ContainsKey(kv.Key))
					Send(kv.Value, prefix + "Exit", trigger);
			}
		}

		// a side that is destroyed, disabled or inactive hears nothing (so a pair ends silently)
		static void Send(Msg m, string msg, bool trigger) {
			if (!Alive(m.self) || !Alive(m.other) || !m.to || !m.to.activeInHierarchy)
				return;
			object arg = trigger ? (object)m.other : new Collision { gameObject = m.otherBody ? m.otherBody.gameObject : m.other.gameObject };
			m.to.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
