/*
 * Event arguments carrying Data to a handler and a Result field it can set.
 */
using System;

namespace DalbeBex.MVVM
{
    public class ViewCallbackEventArgs : EventArgs
    {
        public object? Data;
        public object? Result;
        public ViewCallbackEventArgs(object? data)
        {
            Data = data;
        }        
    }
}
