/*
 * Declares a ranking manager class whose only member is an empty constructor.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace tangent.tomrun.data
{
    public class WeeklyRankingManager
    {
        public WeeklyRankingManager()
        {

        }
    }
}
