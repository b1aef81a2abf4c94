/*
 * Shorthands that await tasks with ConfigureAwait(false), so continuations do not capture the
 * caller's synchronization context.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace QualaNor.Core.Classes.CachePolicy
{
	internal static class TaskExtensions
	{
		[DebuggerStepThrough]
		public static ConfiguredTaskAwaitable<TResult> AnyContext<TResult>(this Task<TResult> task) => task.ConfigureAwait(false);

		[DebuggerStepThrough]
		public static ConfiguredTaskAwaitable AnyContext(this Task task) => task.ConfigureAwait(false);
	}
}
