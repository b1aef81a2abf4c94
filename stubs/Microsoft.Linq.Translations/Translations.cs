// Stand-in for Microsoft.Linq.Translations: computed properties defined by an expression, evaluated in memory and expanded inside LINQ (EF) queries.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Microsoft.Linq.Translations
{
    /// <summary>
    /// A property's defining expression, compiled once for in-memory use.
    /// </summary>
    public sealed class CompiledExpression<T, TResult>
    {
        private readonly Lazy<Func<T, TResult>> function;

        internal CompiledExpression(Expression<Func<T, TResult>> expression)
        {
            Expression = expression;
            function = new Lazy<Func<T, TResult>>(expression.Compile);
        }

        public Expression<Func<T, TResult>> Expression { get; }

        public TResult Evaluate(T instance) => function.Value(instance);
    }

    /// <summary>
    /// Registers how a property of T is computed: DefaultTranslationOf&lt;T&gt;.Property(m => m.P).Is(m => ...).
    /// </summary>
    public static class DefaultTranslationOf<T>
    {
        public static IncompletePropertyTranslation<TResult> Property<TResult>(Expression<Func<T, TResult>> property)
            => new(property.Body is MemberExpression { Member: PropertyInfo p } ? p
                : throw new ArgumentException("The expression must select a property.", nameof(property)));

        public sealed class IncompletePropertyTranslation<TResult>
        {
            private readonly PropertyInfo property;

            internal IncompletePropertyTranslation(PropertyInfo property) => this.property = property;

            public CompiledExpression<T, TResult> Is(Expression<Func<T, TResult>> expression)
            {
                TranslationMap.Add(property, expression);
                return new CompiledExpression<T, TResult>(expression);
            }
        }
    }

    internal static class TranslationMap
    {
        private static readonly ConcurrentDictionary<(Type, string), LambdaExpression> map = new();
        private static readonly ConcurrentDictionary<Type, bool> initialized = new();

        internal static void Add(PropertyInfo property, LambdaExpression expression) => map[(property.DeclaringType, property.Name)] = expression;

        internal static LambdaExpression Find(MemberInfo member)
        {
            var type = member.DeclaringType;
            // Translations are registered by the declaring class's static fields: run them first.
            if (type != null && initialized.TryAdd(type, true))
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            return type != null && map.TryGetValue((type, member.Name), out var expression) ? expression : null;
        }
    }

    public static class ExpressiveExtensions
    {
        /// <summary>
        /// Replaces every translated property in the query by its defining expression, so the provider (EF) can run it.
        /// </summary>
        public static IQueryable<T> WithTranslations<T>(this IQueryable<T> source)
            => source.Provider.CreateQuery<T>(new TranslatingVisitor().Visit(source.Expression));

        private sealed class TranslatingVisitor : ExpressionVisitor
        {
            protected override Expression VisitMember(MemberExpression node)
            {
                if (node.Expression != null && node.Member is PropertyInfo && TranslationMap.Find(node.Member) is { } translation)
                {
                    var parameter = translation.Parameters[0];
                    var instance = Visit(node.Expression);
                    if (!parameter.Type.IsAssignableFrom(instance.Type))
                        instance = Expression.Convert(instance, parameter.Type);
                    var body = new ParameterReplacer(parameter, instance).Visit(translation.Body);
                    // The definition may itself use translated properties.
                    return Visit(body);
                }
                return base.VisitMember(node);
            }
        }

        private sealed class ParameterReplacer(ParameterExpression parameter, Expression replacement) : ExpressionVisitor
        {
            protected override Expression VisitParameter(ParameterExpression node) => node == parameter ? replacement : node;
        }
    }
}
