namespace tangent.tomrun.item
{
	/// <summary>
	/// A vehicle's special power, named in the vehicle table's Skills column; an empty cell is None.
	/// </summary>
	public enum VehicleSkillType
	{
		None = 0,
		SuperJump,
	}
}
