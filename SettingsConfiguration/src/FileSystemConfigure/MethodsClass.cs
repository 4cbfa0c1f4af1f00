/*
 * Implements MethodsInterface with two parameterless methods that do nothing.
 */
namespace SettingsConfiguration.FileSystemConfigure
{
	public class MethodsClass : MethodsInterface
	{
		public void Method1()
		{
		}
		public void Method2()
		{
		}
	}
}
