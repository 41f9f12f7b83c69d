// Stand-in for MvvmCross.Binding.BindingContext.MvxFluentBindingDescription<TTarget> (MvvmCross binding).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using MvvmCross.Binding.Bindings;

namespace MvvmCross.Binding.BindingContext
{
    /// <summary>
    /// A binding described in code: For names the target property by an expression, To the source path by
    /// an expression on the view model, Apply makes the binding in the owner's context.
    /// </summary>
    public class MvxFluentBindingDescription<TTarget>
        where TTarget : class
    {
        private readonly IMvxBindingContextOwner owner;
        private readonly TTarget target;
        private readonly MvxBindingDescription description = new MvxBindingDescription { SourcePath = string.Empty };

        /// <summary>A binding of the target in the owner's context.</summary>
        public MvxFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target)
        {
            this.owner = owner;
            this.target = target;
        }

        /// <summary>The target property, e.g. t => t.Title.</summary>
        public MvxFluentBindingDescription<TTarget> For(Expression<Func<TTarget, object>> targetPropertyPath)
        {
            description.TargetName = PathOf(targetPropertyPath.Body);
            return this;
        }

        /// <summary>The source path, e.g. (MyViewModel vm) => vm.Items[index].Name.</summary>
        public MvxFluentBindingDescription<TTarget> To<TSource>(Expression<Func<TSource, object>> sourcePropertyPath)
        {
            description.SourcePath = PathOf(sourcePropertyPath.Body);
            return this;
        }

        /// <summary>Makes the binding; it starts with the context's data context.</summary>
        public void Apply()
        {
            if (description.TargetName == null)
            {
                throw new InvalidOperationException("A fluent binding needs For(...) before Apply()");
            }
            owner.BindingContext.Bind(target, description);
        }

        private static string PathOf(Expression expression)
        {
            var parts = new List<string>();
            var current = expression;
            while (true)
            {
                if (current is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                {
                    current = unary.Operand;
                }
                else if (current is MemberExpression member)
                {
                    parts.Insert(0, "." + member.Member.Name);
                    current = member.Expression;
                }
                else if (current is MethodCallExpression call && call.Method.Name == "get_Item" && call.Arguments.Count == 1)
                {
                    parts.Insert(0, Index(call.Arguments[0]));
                    current = call.Object;
                }
                else if (current is BinaryExpression index && index.NodeType == ExpressionType.ArrayIndex)
                {
                    parts.Insert(0, Index(index.Right));
                    current = index.Left;
                }
                else if (current is ParameterExpression || current == null)
                {
                    break;
                }
                else
                {
                    throw new ArgumentException($"'{expression}' is no property path");
                }
            }
            return string.Concat(parts).TrimStart('.');
        }

        private static string Index(Expression argument)
        {
            var value = Expression.Lambda(argument).Compile().DynamicInvoke();
            return value is string text ? "['" + text + "']" : "[" + Convert.ToString(value, CultureInfo.InvariantCulture) + "]";
        }
    }
}
