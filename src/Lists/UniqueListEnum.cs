/*
 * Enumerates a UniqueList by index starting at -1. MoveNext checks the list's live Count, and
 * Current reads through ElementAt, so changes to the list during enumeration show up rather than
 * being detected.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace GallaVia.Lists
{
    public class UniqueListEnum<T> : IEnumerator<T>
         where T : IComparable<T>
    {
        #region Instance properties and fields
        private UniqueList<T> list;
        private int index = -1;



        #endregion Instance properties and fields

        #region Constructor


        public UniqueListEnum(UniqueList<T> list)
        {
            this.list = list;
        }
        #endregion Constructor

        #region Public Methods

        public bool MoveNext()
        {
            return (++index < list.Count);
        }

        public void Reset()
        {
            index = -1;
        }

        public void Dispose()
        {

        }
        #endregion Public Methods


        #region IEnumarator Required
        /// <summary>
        /// Before the first MoveNext, or after it returns false, the index is out of range and
        /// ElementAt throws.
        /// </summary>
        public T Current { get => list.ElementAt(index); }
        object IEnumerator.Current { get => list.ElementAt(index); }
        #endregion IEnumarator Required
    }
}
