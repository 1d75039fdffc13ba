/*
 * Declares a class whose only member is a constructor that does nothing.
 */
namespace SmartBeat
{
	public class SmartBeatIOSBinding
	{
    	public SmartBeatIOSBinding()
    	{
    	}
	}
}
