using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Sylenix.Linq.Expressions
{
    /// <summary>
    /// Extensions and other methods that extends the capabilities of expressions
    /// </summary>
    public static partial class ExpressionExtensions
    {
        /// <summary>
        /// Gets the member expression from a lambda method.
        /// The method goes through Convert, MemberAccess and Coalesce nodes
        /// </summary>
        public static MemberExpression GetMemberInfo(this Expression method)
        {
            if (method == null)
            {
                throw new ArgumentNullException(nameof(method));
            }

            // A non-lambda expression also raises ArgumentNullException, naming lambda.
            var lambda = method as LambdaExpression;
            if (lambda == null)
            {
                throw new ArgumentNullException(nameof(lambda));
            }

            MemberExpression memberExpression = null;
            // Convert appears when a value-type property is boxed to object, as in m => m.Id.
            if (lambda.Body.NodeType == ExpressionType.Convert)
            {
                memberExpression = ((UnaryExpression)lambda.Body).Operand as MemberExpression;
            }
            else if (lambda.Body.NodeType == ExpressionType.MemberAccess)
            {
                memberExpression = lambda.Body as MemberExpression;
            }
            else if (lambda.Body.NodeType == ExpressionType.Coalesce)
            {
                // Both branches take Left; the left cast can throw if that side is not a
                // member access.
                var body = (BinaryExpression)lambda.Body;
                if ((body.Right as MemberExpression)?.Expression != null)
                {
                    memberExpression = (MemberExpression)body.Left;
                }
                else if (((MemberExpression)body.Left).Expression != null)
                {
                    memberExpression = (MemberExpression)body.Left;
                }
            }

            if (memberExpression == null)
            {
                throw new ArgumentException("memberExpr");
            }

            return memberExpression;
        }

        public static PropertyInfo GetPropertyInfo(this Expression expression)
        {
            var member = expression.GetMemberInfo();

            if (member.NodeType != ExpressionType.MemberAccess)
            {
                throw new InvalidOperationException(string.Format("The given expression ({0}) is not valid.", expression));
            }

            // A field access passes the check above but fails this cast.
            var property = (PropertyInfo)member.Member;

            return property;
        }
    }
}
