using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace DalbeBex.Controls.Behaviors;

/// <summary>
/// A behavior that sets itself up once its element is attached and loaded, and cleans up when the
/// element unloads or the behavior is detached, so handlers never outlive the element's visual tree.
/// </summary>
public abstract class BehaviorBase<T> : Behavior<T> where T : FrameworkElement
{
    private bool _isSetup;
    private bool _isHookedUp;
    private System.WeakReference _weakTarget;

    protected virtual void OnSetup() { }
    protected virtual void OnCleanup() { }

    protected override void OnAttached()
    {
        base.OnAttached();
        HookupBehavior();
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        UnHookupBehavior();
    }

    private void HookupBehavior()
    {
        if (_isHookedUp) return;
        _weakTarget = new System.WeakReference(AssociatedObject);
        _isHookedUp = true;
        AssociatedObject.Unloaded += OnTargetUnloaded;
        AssociatedObject.Loaded += OnTargetLoaded;
        SetupBehavior();
    }

    private void UnHookupBehavior()
    {
        if (!_isHookedUp) return;
        _isHookedUp = false;
        var target = AssociatedObject ?? (T)_weakTarget?.Target;
        if (target != null)
        {
            target.Unloaded -= OnTargetUnloaded;
            target.Loaded -= OnTargetLoaded;
        }
        CleanupBehavior();
    }

    private void OnTargetLoaded(object sender, RoutedEventArgs e) => SetupBehavior();

    private void OnTargetUnloaded(object sender, RoutedEventArgs e) => CleanupBehavior();

    private void SetupBehavior()
    {
        if (_isSetup) return;
        _isSetup = true;
        OnSetup();
    }

    private void CleanupBehavior()
    {
        if (!_isSetup) return;
        _isSetup = false;
        OnCleanup();
    }
}
