// Stand-in for Android.App.Activity (Mono.Android): a screen started from an Intent.
// Launch plays the system starting the activity the intent names; StartActivity records each intent it is given.
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App;

public class Activity : Context
{
    public Window Window { get; } = new();

    public virtual Intent? Intent { get; set; }

    public bool IsFinishing { get; private set; }

    /// <summary>The intents this activity has started, in order.</summary>
    public List<Intent> StartedActivities { get; } = new();

    protected virtual void OnCreate(Bundle? savedInstanceState)
    {
    }

    public virtual void Finish()
    {
        IsFinishing = true;
    }

    public override void StartActivity(Intent intent)
    {
        StartedActivities.Add(intent);
        base.StartActivity(intent);
    }

    /// <summary>Creates the activity the intent names, hands it the intent and runs its OnCreate, as the system does.</summary>
    public static Activity Launch(Intent intent)
    {
        var activity = (Activity)Activator.CreateInstance(intent.Type)!;
        activity.Intent = intent;
        activity.OnCreate(null);
        return activity;
    }
}
