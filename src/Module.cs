namespace TalonTelemetryDemo
{
	public class Module
	{
		// The length of the separator array menuItemLoad_Click splits layout lines on; only its
		// first entry, the space, is set.
		public const int SeparatorCount=1;
	}
}
