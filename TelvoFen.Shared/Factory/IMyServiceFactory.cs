/*
 * Declares a generic factory that creates an instance of any reference type.
 */
namespace TelvoFen.Shared.Factory;

public interface IMyServiceFactory
{
    T Create<T>() where T : class;
}
