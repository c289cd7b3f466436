/*
 * A binding list that lets clients edit items but not remove or add them, copies added and removed
 * items into OriginalList whenever that list already holds items, and runs Find and FindAll over
 * the underlying List<T> of items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace LormeMex.Databinding
{
    public class DataBoundList<T> : SortableFilteringBindingList<T>
    {
        internal DataBoundList()
            : base()
        {
            AllowRemove = false; // disable remove for now
            AllowEdit = true; // allow changes within tracks
            AllowNew = false; // not adding new tracks client-side for now

            ListChanged += new ListChangedEventHandler(DataBoundTrackList_ListChanged);
            // ListChanged is silenced from the start, so the handler only mirrors additions after
            // RaiseListChangedEvents is turned back on.
            RaiseListChangedEvents = false;
        }
        private void DataBoundTrackList_ListChanged(object sender,
                                                    ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
                if (OriginalList.Count > 0)
                    OriginalList.Add(this[e.NewIndex]);
        }

        public T Find(Predicate<T> match)
        {
            T track = ((List<T>)this.Items).Find(match);
            
            return track;
        }

        public List<T> FindAll(Predicate<T> match)
        {
            List<T> tracks = ((List<T>)this.Items).FindAll(match);

            return tracks;
        }

        protected override void RemoveItem(int index)
        {
            if (OriginalList.Count > 0)
                OriginalList.Remove(this[index]);
            base.RemoveItem(index);
        }
    }
}
