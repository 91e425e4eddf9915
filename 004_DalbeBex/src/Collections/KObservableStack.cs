namespace DalbeBex.Collections
{
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.ComponentModel;

  /// <summary>
  /// Stack that raises CollectionChanged on Push, Pop and Clear. These methods hide
  /// Stack&lt;T&gt;'s rather than override them, so calls made through a Stack&lt;T&gt; reference
  /// raise no events.
  /// </summary>
  public class KObservableStack<T> : Stack<T>, INotifyCollectionChanged, INotifyPropertyChanged
  {
    #region Constructors
    public KObservableStack() : base()
    {
    }

    /// <summary>
    /// Pushes in enumeration order, so the last item of the collection ends up on top, as with
    /// Stack&lt;T&gt;(IEnumerable).
    /// </summary>
    public KObservableStack(IEnumerable<T> collection) : base()
    {
      foreach (var item in collection)
        base.Push(item);
    }

    public KObservableStack(List<T> list) : base()
    {
      // Same order as above: the list's last element ends up on top.
      foreach (var item in list)
      {
        base.Push(item);
      }
    }
    #endregion

    #region Methods
    public virtual new void Clear()
    {
      base.Clear();
      this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public virtual new T Pop()
    {
      // An empty stack throws InvalidOperationException here, before any event is raised.
      T item = base.Pop();
      // The event carries the item but no index.
      this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
      return item;
    }

    public virtual new void Push(T item)
    {
      base.Push(item);
      this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
    }

    /// <summary>
    /// Occurs when the collection changes, either by adding or removing an item.
    /// </summary>
    /// <remarks>
    /// see <seealso cref="INotifyCollectionChanged"/>
    /// </remarks>
    public virtual event NotifyCollectionChangedEventHandler CollectionChanged;


    /// <summary>
    /// Raises a CollectionChanged event (see <see cref="INotifyCollectionChanged"/>)
    /// </summary>
    /// <param name="e">Arguments of the event being raised.</param>
    protected virtual void OnCollectionChanged( NotifyCollectionChangedEventArgs e )
    {
      this.RaiseCollectionChanged( e );
    }
    #endregion

    #region INotifyPropertyChanged Members

    /// <summary>Event raised when a property changes.</summary>
    /// <remarks>see <seealso cref="INotifyPropertyChanged"/></remarks>
    protected virtual event PropertyChangedEventHandler PropertyChanged;

    /// <summary>Raises the PropertyChanged event</summary>
    /// <param name="e">Arguments of the event being raised.</param>
    protected virtual void OnPropertyChanged( PropertyChangedEventArgs e )
    {
      this.RaisePropertyChanged( e );
    }

    #endregion

    #region Privates
    private void RaiseCollectionChanged( NotifyCollectionChangedEventArgs e )
    {
      if ( this.CollectionChanged != null )
      {
        this.CollectionChanged( this, e );
      }
    }

    private void RaisePropertyChanged( PropertyChangedEventArgs e )
    {
      if ( this.PropertyChanged != null )
      {
        this.PropertyChanged( this, e );
      }
    }

    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
      add
      {
        this.PropertyChanged += value;
      }
      remove
      {
        this.PropertyChanged -= value;
      }
    }
    #endregion
  }
}
