/*
 * Adapts the base criterion to a typed test on the value of the asset's property.
 */
namespace QualaNor.Core.DbModels.MoveOperationRules.AssetCriteria.Generic;

public abstract class AssetMoveCriterion<T> :Abstractions.AssetMoveCriterion
{
	protected abstract bool Evaluate(T value);

	public override bool Evaluate(InstrumentMoveRecord moveOperation)
	{
		object? value = Property.GetValue(moveOperation.Asset);
		// Null, or a value of another runtime type such as a boxed int when T is double, throws.
		if (value is not T t)
		{
			throw new InvalidCastException($"{GetType().Name} does not support {nameof(moveOperation.Asset)}.{Property.Name} because its values cannot be cast as a {typeof(T).FullName}.");
		}
		return Evaluate(t);
	}
}
