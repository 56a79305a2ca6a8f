/*
 * Gets the property or field that a lambda such as x => x.Name accesses.
 */
namespace Aim {
    using System.Linq.Expressions;
    using System.Reflection;

    /// <summary>
    /// Helper functions for Expressions
    /// </summary>
    public static class ExpressionHelper {

        public static MemberInfo MemberInfo(this Expression expression) {
            var lambda = (LambdaExpression)expression;
            MemberExpression memberExpression;
            // Value-type members returned as object arrive wrapped in a Convert node, so it is
            // unwrapped; a body that is no member access throws InvalidCastException.
            if (lambda.Body is UnaryExpression) {
                var unaryExpression = (UnaryExpression)lambda.Body;
                memberExpression = (MemberExpression)unaryExpression.Operand;
            }
            else
                memberExpression = (MemberExpression)lambda.Body;

            return memberExpression.Member;
        }

    }
}
