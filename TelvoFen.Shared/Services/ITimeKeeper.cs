namespace TelvoFen.Shared.Services;

/// <summary>
/// Interface used for measuring the time it takes an operation taking a specified 
/// amount of the client/devices' own time, an ability we need in order to compensate 
/// for time and processing speed differences between client/devices.
/// </summary>
/// <typeparam name="T">The type of auxiliary data you want to be able to store 
/// together with the measured time</typeparam>
public interface ITimeKeeper<T>
{
    /// <summary>
    /// Registers the time when an operation is started.
    /// </summary>
    /// <param name="id">An identifier for the operation to be timed.</param>
    public void Register(string id);

    /// <summary>
    /// Stores the data entry for the specified operation ID.
    /// </summary>
    /// <param name="id">An identifier for the operation.</param>
    /// <param name="data">The data to be stored.</param>
    public void SetData(string id, T data);

    /// <summary>
    /// Stores an expected time and returns the time it took to run an operation since the preceding Register call. 
    /// This method is intended to be called at the end of the timed operation.
    /// </summary>
    /// <param name="id">An identifier for the operation.</param>
    /// <returns>The time elapsed since a previous Register call with the same identifier.</returns>
    public double GetAndClear(string id);

    /// <summary>
    /// Retrieves the data stored for the specified operation ID.
    /// </summary>
    /// <param name="id">An identifier for the operation.</param>
    /// <returns>The data stored for the specified operation ID, or null if no data is found.</returns>
    public T GetData(string id);
}
