// Stand-in for Unity's Transform and RectTransform: the parent/child tree with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[SerializeField] Vector3 localPos;
		[SerializeField] Quaternion localRot = Quaternion.identity;
		[SerializeField] Vector3 localScl = Vector3.one;
		Transform parentTrans;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 lossyScale
		{
			get { return parentTrans == null ? localScl : Vector3.Scale(parentTrans.lossyScale, localScl); }
		}

		public Vector3 position
		{
			get { return parentTrans == null ? localPos : parentTrans.TransformPoint(localPos); }
			set { localPos = parentTrans == null ? value : parentTrans.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTrans == null ? localRot : parentTrans.rotation * localRot; }
			set { localRot = parentTrans == null ? value : Quaternion.Inverse(parentTrans.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
		}

		public Transform parent { get { return parentTrans; } set { SetParent(value, true); } }
		public Transform root { get { return parentTrans == null ? this : parentTrans.root; } }
		public Transform GetChild(int index) { return children[index]; }
		internal List<Transform> Children() { return new List<Transform>(children); }
		internal void RemoveChild(Transform t) { children.Remove(t); t.parentTrans = null; }
		public IEnumerator GetEnumerator() { return Children().GetEnumerator(); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (parentTrans != null) parentTrans.children.Remove(this);
			parentTrans = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
			if (!wasActive && gameObject.activeInHierarchy) Engine.Activated(gameObject);
			else if (wasActive && !gameObject.activeInHierarchy) Engine.Deactivated(gameObject);
		}

		public Transform FindChild(string name) { return Find(name); }
		public Transform Find(string name)
		{
			// Only direct children are matched, by exact name. Unity's Find also takes a
			// slash-separated path to reach deeper descendants.
			return children.Find(c => c.name == name);
		}

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
		public void Rotate(Vector3 eulerAngles)
		{
			localRot = localRot * Quaternion.Euler(eulerAngles);
		}
	}

	public class RectTransform : Transform
	{
		[SerializeField] Vector2 size = new Vector2(100, 100);

		public Vector2 sizeDelta { get { return size; } set { size = value; } }
		/// <summary>
		/// The rect is always centred on the origin, as if the pivot were in the middle. Unity
		/// places it by the RectTransform's pivot.
		/// </summary>
		public Rect rect { get { return new Rect(-size.x / 2, -size.y / 2, size.x, size.y); } }
	}
}
