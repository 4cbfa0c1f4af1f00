/*
 * Declares a contract of two parameterless void methods for implementers to provide.
 */
namespace SettingsConfiguration.FileSystemConfigure
{
    public interface MethodsInterface
    {
        void Method1();
        void Method2();
    }
}
