/*
 * Declares an empty abstract base type, held by each Node through its Properties property.
 */
namespace PropagationEngine
{
    public abstract class Properties
    {

    }
}
