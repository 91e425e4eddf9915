/*
 * Delegate for handlers that receive only the sender and no event data.
 */
namespace DalbeBex.Common;

public delegate void SimpleEventHandler(object sender);
