/*
 * Event arguments carrying a single value of any type in message.
 */
using System;

public class GenericEventArgs<T> : EventArgs
{
    public T message;

    public GenericEventArgs(T msg)
    {
        message = msg;
    }
}
