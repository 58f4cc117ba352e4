/*
 * Empty marker interface; implementers provide no members.
 */
namespace Jalrinor.Events
{
    public interface IEvent
    {
    }
}
