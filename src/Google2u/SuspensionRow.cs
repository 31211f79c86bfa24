namespace Google2u
{
	/// <summary>A row of the Suspension table: the same columns as a FrameRow.</summary>
	[System.Serializable]
	public class SuspensionRow : FrameRow
	{
		/// <summary>
		/// Passes every column unchanged, in the order FrameRow takes them; every value arrives as
		/// a string.
		/// </summary>
		public SuspensionRow ( string __GOOGLEFU_ID, string __Prefab, string __Available, string __Default, string __Price, string __Speed, string __Accelerate, string __Brake, string __Handling, string __Grip, string __Weight )
			: base(__GOOGLEFU_ID, __Prefab, __Available, __Default, __Price, __Speed, __Accelerate, __Brake, __Handling, __Grip, __Weight)
		{
		}
	}
}
