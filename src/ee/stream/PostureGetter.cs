namespace com.weldelia.ee.stream
{
	/// <summary>
	/// Anything that can supply a posture; a Posture supplies itself.
	/// </summary>
	public interface PostureGetter
	{
		Posture getPosture();
	}
}
