/*
 * Declares a parameterless delegate, in the LiteDB namespace, that returns a newly created object.
 */
namespace LiteDB
{
    using QualaNor.TableStorage.LiteDb;
    using System.Linq.Expressions;

    internal delegate object CreateObjectLocal();
}
