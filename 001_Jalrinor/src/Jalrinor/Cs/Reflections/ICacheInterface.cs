/*
 * A generic cache interface keyed by TKey that declares no members.
 */
namespace Jalrinor.Cs.Reflections
{
    public interface ICache<TKey, TValue>
    {
    }
}
