// A stand-in for the Unity engine's physics (Unity is not here): boxes that are checked after each
// CharacterController move, with Unity's trigger messages, and the ground as the plane y = 0.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;
	}

	/// <summary>An upright box, radius wide and height tall, that stands on its transform's position.</summary>
	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2;
		HashSet<BoxCollider> m_touching = new HashSet<BoxCollider>();

		public bool isGrounded { get; private set; }

		public void Move(Vector3 motion)
		{
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0;
			if (isGrounded)
				p.y = 0;
			transform.position = p;
			foreach (BoxCollider box in new List<BoxCollider>(Host.Components<BoxCollider>()))
			{
				Vector3 c = box.transform.position + box.center;
				bool touching = box.enabled && box.isTrigger && box.gameObject.activeInHierarchy
					&& Math.Abs(c.x - p.x) < box.size.x / 2 + radius
					&& Math.Abs(c.z - p.z) < box.size.z / 2 + radius
					&& Math.Abs(c.y - p.y - height / 2) < (box.size.y + height) / 2;
				if (touching == m_touching.Contains(box))
					continue;
				if (touching)
					m_touching.Add(box);
				else
					m_touching.Remove(box);
				string message = touching ? "OnTriggerEnter" : "OnTriggerExit";
				Host.SendAll(gameObject, message, box);
				Host.SendAll(box.gameObject, message, this);
			}
		}
	}
}
