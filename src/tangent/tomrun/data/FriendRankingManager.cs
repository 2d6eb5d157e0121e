/*
 * Defines a class with only an empty constructor, and no state or behaviour.
 */
using UnityEngine;

namespace tangent.tomrun.data {
	public class FriendRankingManager {
		public FriendRankingManager() {
		}
	}
}
