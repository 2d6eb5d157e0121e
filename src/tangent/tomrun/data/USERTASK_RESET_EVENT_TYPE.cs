namespace tangent.tomrun.data
{
	/// <summary>
	/// Events that reset a task's progress, as bit flags joined into a task's reset mask. INVALID is "no reset" and
	/// equals NONE (0), which the managers compare against.
	/// </summary>
	public enum USERTASK_RESET_EVENT_TYPE
	{
		NONE = 0,
		INVALID = NONE,
		ON_OBTAIN_COIN = 1,
		ON_OBTAIN_ITEM = 2,
		MAX = 4,
	}
}
