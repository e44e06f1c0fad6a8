/*
 * A generic interface for types that produce a typed copy of themselves through Clone.
 */
namespace Platfighter
{
	public interface ICloneable<T>
	{
		T Clone();
	}
}
