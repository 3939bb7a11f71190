// Stand-in for Unity's Transform and RectTransform: a real hierarchy with local position,
// rotation and scale. Nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space { World }

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value); }
		}

		// Keeps the world position and rotation, as Unity does.
		public void SetParent(Transform newParent) {
			Vector3 p = position;
			Quaternion r = rotation;
			// Unlike Unity, which also keeps the world scale when reparenting, this stub leaves
			// localScale as it was, so a scaled new parent changes the child's world scale.
			Attach(newParent);
			position = p;
			rotation = r;
			gameObject.Refresh();
		}

		internal void Attach(Transform newParent) {
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public Vector3 position {
			get { return parent ? parent.TransformPoint(localPosition) : localPosition; }
			set { localPosition = parent ? parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation {
			get { return parent ? parent.rotation * localRotation : localRotation; }
			set { localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value; }
		}

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 point) {
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parent ? parent.TransformPoint(p) : p;
		}

		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 p = Quaternion.Inverse(localRotation) * ((parent ? parent.InverseTransformPoint(point) : point) - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public void Translate(Vector3 translation, Space relativeTo) {
			position += translation;
		}

		public void Rotate(float x, float y, float z) {
			localRotation = localRotation * Quaternion.Euler(x, y, z);
		}
	}

	public class RectTransform : Transform { }
}
