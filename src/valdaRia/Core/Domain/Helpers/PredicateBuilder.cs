/*
 * Combines LINQ filter expressions so the result stays an expression tree that EF Core can
 * translate.
 */
using System.Linq.Expressions;

namespace valdaRia.Core.Domain.Helpers
{
    /// <summary>
    /// Builds filters that EF Core can translate, by joining expression bodies over one parameter.
    /// </summary>
    public static class PredicateBuilder
    {
        /// <summary>
        /// Seed for Or chains: false OR x reduces to x. A fold that starts here matches any of the
        /// joined filters, and matches nothing when there are none.
        /// </summary>
        public static Expression<Func<T, bool>> False<T>() => it => false;

        public static Expression<Func<T, bool>> Or<T>(Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            var parameter = left.Parameters[0];
            // The right body refers to its own parameter. Rewriting it to the left parameter makes
            // both halves share the single parameter of the new lambda, which is required for the
            // lambda to be valid.
            var body = new ParameterReplacer(right.Parameters[0], parameter).Visit(right.Body);
            return Expression.Lambda<Func<T, bool>>(Expression.OrElse(left.Body, body), parameter);
        }

        private sealed class ParameterReplacer(ParameterExpression from, ParameterExpression to) : ExpressionVisitor
        {
            /// <summary>
            /// Only that exact parameter object is swapped; other parameters, such as those of
            /// nested lambdas, stay as they are.
            /// </summary>
            protected override Expression VisitParameter(ParameterExpression node) => node == from ? to : node;
        }
    }
}
