using System;
using System.Collections.Generic;
using System.Linq;

namespace GallaVia.Lists
{
    /// <summary>
    /// Deals with enumeration of the <see cref="OrderedList{T}"/> class.
    /// </summary>
    /// <typeparam name="T">Type of the items being held in the list.</typeparam>
    public class OrderedListEnum<T> : IEnumerator<T>
        where T : IComparable<T>
    {
        #region Instance properties and fields

        /// <summary>
        /// Backup of the list being enumerated.
        /// </summary>
        private readonly OrderedList<T> list;

        /// <summary>
        /// Current index.
        /// </summary>
        private int index = -1;

        #endregion Instance properties and fields


        #region Constructor

        
        /// <summary>
        /// Sets up the backup to the list being enumerated.
        /// </summary>
        /// <param name="list">List being enumerated.</param>
        public OrderedListEnum(OrderedList<T> list)
        {
            // Keeps a reference to the list itself, not a snapshot. Items added or removed during
            // enumeration change what later MoveNext calls see, and nothing detects it. Current
            // uses the list indexer, so reading it before the first MoveNext (index -1) or after
            // MoveNext returned false throws.
            this.list = list;
        }
        #endregion Constructor


        #region Public Methods

        /// <summary>
        /// Advances enumerator to the next element of the list.
        /// </summary>
        /// <returns><see langword="true"/>, if the enumerator was successfully advanced to the next element; <see langword="false"/> if the enumerator has passed the end of the collection.</returns>
        public bool MoveNext() => (++index < list.Count);


        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        public void Reset() => index = -1;


        /// <summary>
        /// Disposes unused variables.
        /// </summary>
        public void Dispose() { }

        #endregion Public Methods


        #region IEnumarator Required

        /// <summary>
        /// Gets the element in the collection at the current position of the enumerator.
        /// </summary>
        public T Current => list[index];

        /// <summary>
        /// Gets the element in the collection at the current position of the enumerator.
        /// </summary>
        object System.Collections.IEnumerator.Current => list[index];

        #endregion IEnumarator Required
    }
}
