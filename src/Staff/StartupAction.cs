/*
 * Abstract base for actions run by one Execute call that returns success.
 */
namespace Staff
{
	public abstract class StartupAction
	{
		public abstract bool Execute();
	}
}
