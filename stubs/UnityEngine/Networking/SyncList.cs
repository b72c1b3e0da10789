// Stand-in for UNET's SyncList<T>/SyncListBool (engine not available here): a list kept on the server; replication is not rebuilt.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class SyncList<T>
    {
        List<T> items = new List<T>();

        public T this[int i]
        {
            get { return items[i]; }
            set { items[i] = value; }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public void Add(T item)
        {
            items.Add(item);
        }
    }

    public class SyncListBool : SyncList<bool>
    {
    }
}
