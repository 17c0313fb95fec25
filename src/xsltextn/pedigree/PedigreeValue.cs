namespace com.weldelia.xsltextn.pedigree
{
	/// <summary>
	/// A map or array that knows the container it was selected from.
	/// </summary>
	public interface PedigreeValue
	{
		Pedigree getPedigree();

		// The getOrigin default: the outermost container reached through the pedigrees.
		static PedigreeValue defaultGetOrigin(PedigreeValue value)
		{
			PedigreeValue origin = value;
			while (origin.getPedigree() != null && origin.getPedigree().getContainer() != null)
			{
				origin = origin.getPedigree().getContainer();
			}
			return origin;
		}
	}
}
