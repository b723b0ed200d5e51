/*
 * Measures elapsed seconds per string id. Register starts or restarts a timer with an empty data
 * slot, SetData and GetData attach and read a value, and GetAndClear returns the seconds since
 * Register and then forgets the id. SetData ignores unknown ids, and for them GetAndClear returns
 * 0 and GetData returns default(T).
 */
using TelvoFen.Shared.Services;
using System;
using System.Collections.Generic;

namespace SharedUI.Services;

public class TimeKeeper<T> : ITimeKeeper<T>
{
    private Dictionary<string, DataTimeKeeper<T>> TimerTracker { get; set; } = new Dictionary<string, DataTimeKeeper<T>>();
    public void Register(string id)
    {
        TimerTracker[id] = new DataTimeKeeper<T>(DateTime.Now);
    }
    public void SetData(string id, T data)
    {
        if (TimerTracker.TryGetValue(id, out DataTimeKeeper<T> value))
            value.Data = data;

    }
    public double GetAndClear(string id)
    {
        if (!(TimerTracker.TryGetValue(id, out DataTimeKeeper<T> value)))
            return 0;

        TimerTracker.Remove(id);
        return (DateTime.Now - value.StartDate).TotalSeconds;
    }
    public T GetData(string id)
    {
        if (!(TimerTracker.TryGetValue(id, out DataTimeKeeper<T> value)))
            return default(T);

        return value.Data;
    }

}

public class DataTimeKeeper<T>
{
    public DataTimeKeeper(DateTime dateTime)
    {
        StartDate = dateTime;
    }

    public T Data { get; set; }
    public DateTime StartDate { get; set; }
}
