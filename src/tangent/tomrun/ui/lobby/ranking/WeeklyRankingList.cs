/*
 * Empty MonoBehaviour component for the weekly ranking list; it declares no fields or methods.
 */
using UnityEngine;

using tangent.gamelib.localization ;
using tangent.tomrun.data ;
using tangent.tomrun.data.rank ;
using tangent.tomrun.database;
using tangent.tomrun.resource ;
using tangent.tomrun.user;
using tangent.tomrun.time;

namespace tangent.tomrun.ui.lobby.ranking
{
	public class WeeklyRankingList : MonoBehaviour
	{
	}
}
