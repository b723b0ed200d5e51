/*
 * Thin static wrappers over TelvoFen.Components.Utils.TimerUtils. Both Invoke overloads pass
 * ExecuteMode.Retry and return the core call's string, and Stop forwards the name unchanged.
 */
namespace SharedUI.Extensions
{
  public class TimerUtils
  {
    public static string Invoke(TimeSpan timeSpan, Action callback, string name = default)
    {
      // The name defaults to null when omitted.
      return TelvoFen.Components.Utils.TimerUtils.InvokeSimple(timeSpan, callback, name, TelvoFen.Components.Utils.TimerUtils.ExecuteMode.Retry);
    }

    public static string Invoke<TParam>(TimeSpan timeSpan, Action<TParam> callback, string name, TParam parameters)
    {
      return TelvoFen.Components.Utils.TimerUtils.Invoke(timeSpan, callback, name, parameters, TelvoFen.Components.Utils.TimerUtils.ExecuteMode.Retry);
    }

    public static void Stop(string name)
    {
      TelvoFen.Components.Utils.TimerUtils.Stop(name);
    }
  }
}
