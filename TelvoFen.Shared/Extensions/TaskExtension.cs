/*
 * Runs tasks in the background on the thread pool, logs any exception to the console, then passes
 * the outcome to a callback. It can also run a task to completion on the calling thread through
 * Nito.AsyncEx AsyncContext. The factory overloads invoke the factory inside Task.Run and hand the
 * resulting task to the extension overloads, so callbacks run on a pool thread, not in the
 * caller's context. None of the background overloads return a task, so callers can neither await
 * them nor observe their errors.
 */
using System;
using System.Reflection.Metadata;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace TelvoFen.Shared.Extensions;

public static class TaskExtension
{
    /// <summary>
    /// Execute current task asynchronously.
    /// </summary>
    /// <typeparam name="T">Type of task result.</typeparam>
    /// <param name="task">Current task.</param>
    /// <param name="completed">Task completed action, it will be call when task is completed no matter successfully or not.</param>
    public static void RunAsync<T>(this Task<T> task, Action<T> completed, CancellationToken? token = null)
    {
        // The Task.Run result is not awaited, so this method returns at once. A token canceled
        // before the wrapper starts stops it from running, and completed is then never called.
        Task.Run(new Func<Task>( async () =>
        {
            try
            {
                var result = await task.ConfigureAwait(false);
                if (completed != null)
                    completed(result);
            }catch (Exception ex)
            {
                Console.WriteLine($"RunAsync<T> {ex.ToString()}");
                // A failure still calls completed, passing default(T), such as null or 0. The
                // callback can't tell a failed task from one that returned the default.
                completed?.Invoke(default(T));
            }
        }), token ?? CancellationToken.None).ConfigureAwait(false);
    }

    /// <summary>
    /// Short method for void methods execute asynchronously.
    /// </summary>
    /// <param name="task">Current task.</param>    
    public static void RunAsync(this Task task)
    {
        Task.Run(new Func<Task>(async () =>
        {
            try {
                await task.ConfigureAwait(false);
            }catch(Exception ex)
            {
                Console.WriteLine(ex.ToString());                
            }
        }));
    }

    /// <summary>
    /// Execute current task asynchronously.
    /// </summary>    
    /// <param name="task">Current task.</param>
    /// <param name="completed">Task completed action, it will be call when task is completed no matter successfully or not.</param>
    public static void RunAsync(this Task task, Action completed, CancellationToken? token = null)
    {
        Task.Run(new Func<Task>(async () =>
        {
            try
            {
                await task.ConfigureAwait(false);

                if (completed != null)
                    completed();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"RunAsync {ex.ToString()}");
                // Errors reach the caller only through the console log; completed fires either
                // way.
                completed?.Invoke();
            }
        }), token ?? CancellationToken.None).ConfigureAwait(false);
    }

    /// <summary>
    /// Execute async method synchronously.
    /// </summary>
    /// <param name="invokeAsync">Invoke async method.</param>
    /// <returns>Return async method result.</returns>
    public static TResult RunTimeSync<TResult>(Task<TResult> invokeAsync)
    {
        return ExecuteSync(invokeAsync);
    }

    private static TResult ExecuteSync<TResult>(Task<TResult> invokeAsync)
    {
        // AsyncContext.Run blocks until the task finishes and rethrows the task's exception to the
        // caller.
        return AsyncContext.Run(async () => await invokeAsync.ConfigureAwait(false));
    }

    public static void RunAsync<T>(Func<Task<T>> func, Action<T> completed, CancellationToken? token = null, bool preRender = false)
    {
        if (preRender)
        {
            // In prerender mode the factory runs synchronously and completed is called before the
            // method returns. An exception here propagates to the caller and completed is skipped.
            completed(RunSync(func));
            return;
        }
        Task.Run(new Action(() => func.Invoke().RunAsync(r => {
                completed(r);
        }, token))).ConfigureAwait(false);
    }

    public static void RunAsync(Func<Task> func, Action completed, CancellationToken? token = null, bool preRender = false)
    {
        if (preRender)
        {
            AsyncContext.Run(func);
            completed();
            return;
        }
        Task.Run(new Action(() => RunAsync(func.Invoke(), () => {
                completed();
        }, token))).ConfigureAwait(false);
    }

    public static TResult RunSync<TResult>(Func<Task<TResult>> invokeAsync)
    {
        return AsyncContext.Run<TResult>(invokeAsync);
    }
}
