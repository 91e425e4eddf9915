/*
 * Delegate whose EventAgrType argument tells handlers whether a name was saved or cancelled.
 */
namespace DalbeBex.Common;

public delegate void NameEventHandler(object sender, EventAgrType type);
