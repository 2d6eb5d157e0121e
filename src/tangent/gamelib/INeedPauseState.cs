namespace tangent.gamelib
{
	/// <summary>
	/// Something whose tweens and waits hold while it is paused.
	/// </summary>
	public interface INeedPauseState
	{
		bool IsPause();
	}
}
