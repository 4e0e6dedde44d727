// Stand-in for the Unity engine: Transform, the position of a GameObject and its place in the hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_local_position = Vector3.zero, m_local_scale = Vector3.one;
		Quaternion m_local_rotation = Quaternion.identity;

		internal Transform() { }

		#region Hierarchy
		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform new_parent, bool worldPositionStays)
		{
			if (new_parent == m_parent || is_dead) return;
			for (var p = new_parent; p != null; p = p.m_parent) if (p == this) return;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			bool was_active = m_game_object.activeInHierarchy;
			m_parent?.m_children.Remove(this);
			m_parent = new_parent;
			m_parent?.m_children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				var ps = m_parent != null ? m_parent.lossyScale : Vector3.one;
				m_local_scale = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
			}
			if (was_active != m_game_object.activeInHierarchy) Engine.refresh_active(m_game_object);
		}
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				if (part == "..") { t = t.m_parent; if (t == null) return null; continue; }
				t = t.m_children.Find(c => !c.is_dead && c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		#endregion

		#region Position
		static float div(float a, float b) { return b == 0f ? 0f : a / b; }
		static Quaternion inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		static Quaternion euler(float x, float y, float z)
		{
			float d = (float)(Math.PI / 360.0);
			float cx = (float)Math.Cos(x * d), sx = (float)Math.Sin(x * d), cy = (float)Math.Cos(y * d), sy = (float)Math.Sin(y * d), cz = (float)Math.Cos(z * d), sz = (float)Math.Sin(z * d);
			return new Quaternion(cy * sx * cz + sy * cx * sz, sy * cx * cz - cy * sx * sz, cy * cx * sz - sy * sx * cz, cy * cx * cz + sy * sx * sz);
		}

		public Vector3 localPosition { get { return m_local_position; } set { m_local_position = value; } }
		public Quaternion localRotation { get { return m_local_rotation; } set { m_local_rotation = value; } }
		public Vector3 localScale { get { return m_local_scale; } set { m_local_scale = value; } }
		public Vector3 position
		{
			get { return m_parent == null ? m_local_position : m_parent.TransformPoint(m_local_position); }
			set { m_local_position = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_local_rotation : m_parent.rotation * m_local_rotation; }
			set { m_local_rotation = m_parent == null ? value : inverse(m_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return m_parent == null ? m_local_scale : Vector3.Scale(m_parent.lossyScale, m_local_scale); } }
		/// <summary>
		/// This stub builds the point from position, rotation and lossyScale instead of a full
		/// matrix. A rotated child of a non-uniformly scaled parent therefore gets no skew, unlike
		/// Unity's localToWorldMatrix.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			var v = inverse(rotation) * (p - position);
			return new Vector3(div(v.x, s.x), div(v.y, s.y), div(v.z, s.z));
		}
		public void Rotate(float xAngle, float yAngle, float zAngle) { m_local_rotation = m_local_rotation * euler(xAngle, yAngle, zAngle); }
		#endregion

		internal override void destroy_now() { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); }
	}
}
