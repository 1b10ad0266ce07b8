/*
 * Platform hook returning a string; on Android, App uses it as the whole default query string.
 */
namespace ElneRex
{
    public interface IDevice
	{
		string GetIdentifier();
	}
}
