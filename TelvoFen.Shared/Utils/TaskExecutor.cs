/*
 * Bridges asynchronous calls, mostly JavaScript interop, into code that needs a result
 * synchronously or through a callback. The WhenAll overloads await several differently typed tasks
 * together and return their results as a tuple. RunTimeSync routes to an ExecuteSync variant. The
 * delegate-based variants start the call and poll it for at most seven seconds, while the
 * IJSRuntime variant blocks inside a Nito.AsyncEx AsyncContext until the call finishes. RunAsync
 * either runs work synchronously during prerender or hands it to a background thread and reports
 * back through a callback.
 */
using Microsoft.JSInterop;
using Nito.AsyncEx;
using TelvoFen.Shared.Extensions;

namespace TelvoFen.Shared.Utils ;

/// <summary>
/// Clase para ejecutar tarea de forma sincrona a partir de una operación asincrona
/// </summary>
public static class TaskExecutor
{
    public static async Task<(T0, T1)> WhenAll<T0, T1>(Task<T0> task0, Task<T1> task1)
    {
        // In each overload, results are read only after every task has completed, so .Result does
        // not block. If any task faults, the await rethrows and no tuple is returned.
        await Task.WhenAll(task0, task1);
        return (task0.Result, task1.Result);
    }
    public static async Task<(T0, T1, T2)> WhenAll<T0, T1, T2>(Task<T0> task0, Task<T1> task1, Task<T2> task2)
    {
        await Task.WhenAll(task0, task1, task2);
        return (task0.Result, task1.Result, task2.Result);
    }
    public static async Task<(T0, T1, T2, T3)> WhenAll<T0, T1, T2, T3>(Task<T0> task0, Task<T1> task1, Task<T2> task2,
    Task<T3> task3)
    {
        await Task.WhenAll(task0, task1, task2, task3);
        return (task0.Result, task1.Result, task2.Result, task3.Result);
    }
    public static async Task<(T0, T1, T2, T3, T4)> WhenAll<T0, T1, T2, T3, T4>(Task<T0> task0, Task<T1> task1,
    Task<T2> task2,
    Task<T3> task3, Task<T4> task4)
    {
        await Task.WhenAll(task0, task1, task2, task3, task4);
        return (task0.Result, task1.Result, task2.Result, task3.Result, task4.Result);
    }
    public static async Task<(T0, T1, T2, T3, T4, T5)> WhenAll<T0, T1, T2, T3, T4, T5>(Task<T0> task0, Task<T1> task1,
    Task<T2> task2, Task<T3> task3, Task<T4> task4, Task<T5> task5)
    {
        await Task.WhenAll(task0, task1, task2, task3, task4, task5);
        return (task0.Result, task1.Result, task2.Result, task3.Result, task4.Result, task5.Result);
    }
    public static async Task<(T0, T1, T2, T3, T4, T5, T6)> WhenAll<T0, T1, T2, T3, T4, T5, T6>(Task<T0> task0, Task<T1> task1, Task<T2> task2, Task<T3> task3, Task<T4> task4, Task<T5> task5, Task<T6> task6)
    {
        await Task.WhenAll(task0, task1, task2, task3, task4, task5, task6);
        return (task0.Result, task1.Result, task2.Result, task3.Result, task4.Result, task5.Result, task6.Result);
    }
    public static async Task<(T0, T1, T2, T3, T4, T5, T6, T7, T8, T9)> WhenAll<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>(
    Task<T0> task0, Task<T1> task1, Task<T2> task2, Task<T3> task3, Task<T4> task4, Task<T5> task5,
    Task<T6> task6, Task<T7> task7, Task<T8> task8, Task<T9> task9)
    {
        await Task.WhenAll(task0, task1, task2, task3, task4, task5, task6, task7, task8, task9);
        return (task0.Result, task1.Result, task2.Result, task3.Result, task4.Result, task5.Result,
        task6.Result, task7.Result, task8.Result, task9.Result);
    }
    public static async Task<(T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10)> WhenAll<T0, T1, T2, T3, T4, T5, T6, T7,
    T8,
    T9, T10>(Task<T0> task0, Task<T1> task1, Task<T2> task2, Task<T3> task3, Task<T4> task4, Task<T5> task5,
    Task<T6> task6, Task<T7> task7, Task<T8> task8, Task<T9> task9, Task<T10> task10)
    {
        await Task.WhenAll(task0, task1, task2, task3, task4, task5, task6, task7, task8, task9, task10);
        return (task0.Result, task1.Result, task2.Result, task3.Result, task4.Result, task5.Result,
        task6.Result, task7.Result, task8.Result, task9.Result, task10.Result);
    }

    /// <summary>
    /// Accepts any delegate shaped like IJSRuntime.InvokeAsync, such as
    /// runtime.InvokeAsync&lt;T&gt;, so other invokers can be polled the same way.
    /// </summary>
    public static TResult RunTimeSync<TResult>(Func<string, object[], ValueTask<TResult>> invokeAsync, string name, params object[] parameters)
    {
        return ExecuteSync<TResult>(invokeAsync, name, parameters);
    }
    public static TResult RunTimeSync<TResult>(IJSRuntime runtime, string name, params object[] parameters)
    {
        return ExecuteSync<TResult>(runtime, name, parameters);
    }
    public static void RunTimeSync(Func<string, object[], ValueTask> invokeAsync, string name, params object[] parameters)
    {
        ExecuteSync(invokeAsync, name, parameters);
    }

    /// <summary>
    /// Stops waiting after 7 seconds, cancels the token source, and returns without reporting
    /// whether the call finished.
    /// </summary>
    private static void ExecuteSync(Func<string, object[], ValueTask> invokeAsync, string name, params object[] parameters)
    {

        DateTime date = DateTime.Now;
        CancellationTokenSource source = new();
        var taskFactory = new TaskFactory();
        var task = taskFactory.StartNew(async () =>
        {
            await invokeAsync(name, parameters).ConfigureAwait(false);
        }, source.Token);

        if (task.IsCompletedSuccessfully)
        {
            return;
        }
        while (!task.IsCompleted)
        {
            if ((DateTime.Now - date).TotalSeconds > 7)
            {
                source.Cancel();
                break;
            }

            Task.Delay(90);
        }
    }

    /// <summary>
    /// The lambda captures the result. Whatever it holds when the wait ends is returned, so a call
    /// still pending after 7 seconds yields default(TResult).
    /// </summary>
    private static TResult ExecuteSync<TResult>(Func<string, object[], ValueTask<TResult>> invokeAsync, string name, params object[] parameters)
    {

        TResult result;
        DateTime date = DateTime.Now;
        CancellationTokenSource source = new();
        TResult result1 = default(TResult);
        result = result1;
        var taskFactory = new TaskFactory();
        var task = taskFactory.StartNew(async () =>
        {
            TResult item1 = await invokeAsync(name, parameters).ConfigureAwait(false);
            result = item1;
        });

        if (task.IsCompletedSuccessfully)
        {
            return result;
        }
        while (!task.IsCompleted)
        {
            if ((DateTime.Now - date).TotalSeconds > 7)
            {
                source.Cancel();
                break;
            }

            Task.Delay(10);
        }
        return result;
    }

    /// <summary>
    /// AsyncContext.Run blocks the caller until the task completes, then returns its result or
    /// rethrows its exception. Task.Run starts the interop call on a thread-pool thread, so its
    /// continuations don't need the blocked context.
    /// </summary>
    private static TResult ExecuteSync<TResult>(IJSRuntime runtime, string name, params object[] parameters)
    {
        return AsyncContext.Run(() => Task.Run(async () =>
        {
            return await runtime.InvokeAsync<TResult>(name, parameters).AsTask().ConfigureAwait(false);
        }));
    }
    /// <summary>
    /// Task.Run unwraps the inner task, so the returned task completes with the interop result
    /// rather than with the task object.
    /// </summary>
    private static Task<TResult> ExecuteAsync<TResult>(IJSRuntime runtime, string name, params object[] parameters)
    {
        return Task.Run(() =>
        {
            return runtime.InvokeAsync<TResult>(name, parameters).AsTask();
        });
    }
    /// <summary>
    /// Uses the same blocking pattern as the IJSRuntime ExecuteSync, built on ExecuteAsync.
    /// </summary>
    private static TResult _ExecuteSync<TResult>(IJSRuntime runtime, string name, params object[] parameters)
    {
        return AsyncContext.Run(() => ExecuteAsync<TResult>(runtime, name, parameters));
    }

    /// <summary>
    /// With preRender, the work runs to completion and completed is invoked on the calling thread
    /// before returning. Otherwise the method returns at once, and the task, callback and token go
    /// to the RunAsync extension on a thread-pool thread.
    /// </summary>
    public static void RunAsync<T>(Func<Task<T>> func, Action<T> completed, CancellationToken? token = null, bool preRender = false)
    {
        if (preRender)
        {
            completed.Invoke(RunSync(func));
            return;
        }

        _ = Task.Run(() =>
        {
            func.Invoke().RunAsync(r =>
            {
                completed.Invoke(r);
            }, token);
        }).ConfigureAwait(false);
    }
    public static void RunAsync(Func<Task> func, Action completed, CancellationToken? token = null, bool preRender = false)
    {
        if (preRender)
        {
            // Task.Run starts func immediately. RunSync then blocks until that task finishes,
            // rethrowing its exception, before completed runs.
            RunSync(Task.Run(() => func()));
            completed.Invoke(); ;
            return;
        }

        _ = Task.Run(() =>
        {
            func.Invoke().RunAsync(() =>
            {
                completed.Invoke();
            }, token);
        }).ConfigureAwait(false);
    }
    /// <summary>
    /// Blocks until the task from invokeAsync completes and returns its result; exceptions
    /// propagate to the caller.
    /// </summary>
    public static TResult RunSync<TResult>(Func<Task<TResult>> invokeAsync)
    {
        return AsyncContext.Run(invokeAsync);
    }
    /// <summary>
    /// The caller has already started the task; this only waits for it.
    /// </summary>
    private static void RunSync(Task invokeAsync)
    {
        AsyncContext.Run(() => invokeAsync);
    }
}
