/*
 * A serializable tree node: a string payload plus an ordered list of children. It exposes
 * IList<Node>, so a node can be enumerated, indexed and filled like a list. Every list member
 * forwards to the private childs list. The data and childs fields are the two serialized members.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Bravora.UI.Common.Scripts.Handbook
{
    [DataContract]
    public class Node : IList<Node>
    {
        [DataMember(IsRequired = false, Name = "Data")]
        protected string data;

        /// <summary>
        /// Left out of serialization because the protected field data is already serialized under
        /// the name Data.
        /// </summary>
        [IgnoreDataMember]
        public string Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Children keep insertion order, and List&lt;T&gt; lets duplicates and nulls in.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Childs")]
        private List<Node> childs = new List<Node>();

        public Node(string Data = "")
        {
            this.data = Data;
        }

        #region IEnumerator<Node> implementation

        public IEnumerator<Node> GetEnumerator()
        {
            return childs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(Node item)
        {
            childs.Add(item);
        }

        public void Clear()
        {
            childs.Clear();
        }

        public bool Contains(Node item)
        {
            return childs.Contains(item);
        }

        public void CopyTo(Node[] array, int arrayIndex)
        {
            childs.CopyTo(array, arrayIndex);
        }

        public bool Remove(Node item)
        {
            return childs.Remove(item);
        }

        public int Count
        {
            get { return childs.Count; }
        }

        public bool IsReadOnly
        {
            // The children can always be changed; no member guards against edits.
            get { return false; }
        }

        public int IndexOf(Node item)
        {
            return childs.IndexOf(item);
        }

        public void Insert(int index, Node item)
        {
            childs.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            childs.RemoveAt(index);
        }

        /// <summary>
        /// Indexes the children, not the payload. An out-of-range index throws from List&lt;T&gt;.
        /// </summary>
        public Node this[int index]
        {
            get { return childs[index]; }
            set { childs[index] = value; }
        }

        #endregion
    }
}
