/*
 * Resolves navigation targets from the Autofac container, optionally feeding constructor
 * arguments.
 */
using System.Linq;
using Autofac;
using Autofac.Core;

namespace Bravora.UI.Navigation
{
    internal class AutofacNavigationResolver : INavigationResolver
    {
        private readonly IComponentContext context;

        public AutofacNavigationResolver(IComponentContext context)
        {
            this.context = context;
        }

        public T Get<T>()
        {
            return context.Resolve<T>();
        }
        /// <summary>
        /// Each argument becomes a positional parameter by index, so Get&lt;T&gt;("a", 5) passes
        /// "a" to the first constructor parameter and 5 to the second.
        /// </summary>
        public T Get<T>(params object[] arguments)
        {
            var args = arguments.Select((argument, index) => new PositionalParameter(index, argument)).Cast<Parameter>().ToList();
            return context.Resolve<T>(args);
        }
    }
}
