namespace DalbeBex.Webservice
{
    /// <summary>
    /// to update UI from other thread (streams)
    /// "If your operation finishes very quickly,
    /// it may be simpler to safely execute it synchronously
    /// by calling Dispatcher.Invoke instead. This blocks the worker 
    /// thread until the dispatched action completes:"
    /// https://stackoverflow.com/a/29831238/4751881
    /// </summary>    
    public delegate void UpdateUIDelegate<T, D>(T ui, D value);
}
