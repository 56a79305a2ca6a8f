namespace Aim
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// This class is used, when implementers want to fire an ItemChanged event with information
    /// on the kind of change.
    /// </summary>
    [Serializable]
    public class InfoEventArgs : HandledEventArgs, IInfoEventArgs
    {
        public InfoEventArgs()
            : this(null)
        {
        }

        public InfoEventArgs(string info)
        {
            this.Info = info;
        }

        public string Info { get; set; }
    }
}
