using UnityEngine;

namespace tangent.gamelib
{
	/// <summary>
	/// Helpers for the children of a UI holder.
	/// </summary>
	public static class GameObjectTool
	{
		public static void RemoveAllChild(Transform tfmParent)
		{
			foreach (Transform tfmChild in tfmParent)
			{
				Object.Destroy(tfmChild.gameObject);
			}
		}

		public static void DisableAllChild(Transform tfmParent)
		{
			foreach (Transform tfmChild in tfmParent)
			{
				tfmChild.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The first child that is itself inactive, or null.
		/// </summary>
		public static GameObject FindFirstSelfInactiveChild(Transform tfmParent)
		{
			foreach (Transform tfmChild in tfmParent)
			{
				if (!tfmChild.gameObject.activeSelf)
				{
					return tfmChild.gameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// A copy of objSource under tfmParent with unit scale at the parent's origin; bActivate
		/// turns it on, otherwise it keeps the source's active state.
		/// </summary>
		public static GameObject CreateAndAttach(GameObject objSource, Transform tfmParent, bool bActivate = false)
		{
			GameObject objNew = Object.Instantiate(objSource);
			objNew.transform.SetParent(tfmParent);
			objNew.transform.localScale = Vector3.one;
			objNew.transform.localPosition = Vector3.zero;
			if (bActivate)
			{
				objNew.SetActive(true);
			}
			return objNew;
		}
	}
}
