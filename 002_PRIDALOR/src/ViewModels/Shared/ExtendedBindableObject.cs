/*
 * Lets view models raise PropertyChanged from a lambda such as () => IsLoading instead of a
 * string, by unpacking the expression to its member and passing that member's name to
 * OnPropertyChanged.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Xamarin.Forms;

namespace PRIDALOR.ViewModels.Shared
{
   public class ExtendedBindableObject : BindableObject
   {
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = GetMemberInfo(property).Name;
            OnPropertyChanged(name);
        }

        private MemberInfo GetMemberInfo(Expression expression)
        {
            MemberExpression operand;
            LambdaExpression lambdaExpression = (LambdaExpression)expression;
            // A UnaryExpression body appears when the lambda converts the property, for example
            // boxing a bool to object. Its operand holds the member.
            if (lambdaExpression.Body is UnaryExpression)
            {
                UnaryExpression unaryExpression = (UnaryExpression)lambdaExpression.Body;
                operand = (MemberExpression)unaryExpression.Operand;
            }
            else
            {
                operand = (MemberExpression)lambdaExpression.Body;
            }

            return operand.Member;

        }
    }
}
