namespace tangent.tomrun.data
{
	/// <summary>
	/// The lane of a jump, roll or bump; values stay clear of item ids and action targets (one target set).
	/// </summary>
	public enum USERTASK_RUNNING_LANE_TYPE
	{
		AT_LANE_LEFT = 2000,
		AT_LANE_CENTER,
		AT_LANE_RIGHT,
	}
}
