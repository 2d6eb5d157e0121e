namespace tangent.tomrun.data
{
	/// <summary>
	/// What the runner jumped over, rolled under or bumped into. Task targets mix these with item ids, so the values
	/// stay clear of them.
	/// </summary>
	public enum USERTASK_ACTION_TARGET_TYPE
	{
		AT_BUS = 1000,
		AT_HURDLE,
	}
}
