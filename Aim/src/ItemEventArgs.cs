/*
 * Event data that carries one item of type T, set once by the constructor.
 */
namespace Aim
{
    [System.Serializable]
    public class ItemEventArgs<T> : InfoEventArgs
    {
        public ItemEventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; private set; }
    }
}
