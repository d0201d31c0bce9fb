using System;

namespace Zalvazo.CustomArgs
{
    /// <summary>
    /// The argument of an event that carries no data.
    /// </summary>
    public class NoArgs : EventArgs
    {
    }
}
